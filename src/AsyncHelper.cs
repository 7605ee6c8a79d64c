using System;
using System.Threading;

namespace MS.Services
{
	/// <summary>
	/// Invokes a delegate asynchronously without having to write callback methods strictly for ending the
	/// asynchronous operation being performed.  Also, the "called" method need not be aware of callback 
	/// conventions.
	/// </summary>
	/// <remarks>This class is augments the functionality of BeginInvoke/EndInvoke without requiring users to write
	/// pairs of methods for each delegated method call.  Note that fire-and-forget semantics are only favorable for
	/// users that must simply cause some action to execute without needing a return value or the ability to track the 
	/// operation progress.  For complete control of the execution context of a delegated call, one should use the Begin/End
	/// pairing available on the delegate.
	/// </remarks>
	internal class AsyncHelper
	{
		/// <summary>
		/// Contains the invocation state of a delegate
		/// Used explicitly by FireAndForget.
		/// </summary>
		private class TargetInfo
		{
			/// <summary>
			/// Delegate and its arguments travel together as the single state object a WaitCallback
			/// accepts.
			/// </summary>
			internal readonly Delegate Target;
			internal readonly object[] Args;

			internal TargetInfo(Delegate d, object[] args)
			{
				this.Target = d;
				this.Args = args;
			}
		}

		/// <summary>
		/// Called by the WaitCallback delegate to create a shim even the delegate.
		/// </summary>
		private static WaitCallback dynamicInvokeShim = new WaitCallback(DynamicInvokeShim);


		/// <summary>
		/// Fires and forgets about the delegated method--we don't care when it completes or if it is successful.
		/// </summary>
		/// <param name="d"></param>
		public static void FireAndForget(Delegate d, params object[] args)
		{
			// Runs on a pool thread; exceptions from the target are swallowed there, so callers
			// never learn of failure or completion.
			ThreadPool.QueueUserWorkItem(dynamicInvokeShim, new TargetInfo(d,args));
		}

		/// <summary>
		/// Called by the shim even to invoke the target and then dispose of the WaitHandle
		/// </summary>
		/// <param name="o"></param>
		private static void DynamicInvokeShim(object o)
		{
			// Any exception, including a bad cast of the state object, is discarded so a pool
			// thread never terminates the process.
			try
			{
				TargetInfo targetInfo = (TargetInfo)o;
				targetInfo.Target.DynamicInvoke(targetInfo.Args);
			}
			catch 
			{ 
				// erase the error because FireAndForget guarantees nothing. 
			}
		}
	}
}

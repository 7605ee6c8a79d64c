using System;
using System.Data.Common;

using MS.Services.Configuration;
using System.Xml.Xsl;
using System.Messaging;

namespace MS.Services.Executors {
	/// <summary>
	/// Executor abstraction.
	/// </summary>
	/// <remarks>Exectutors can execute the atoms. Different types of executors have different behaviors on how to execute the atoms sql.</remarks>
	public abstract class BaseExecutor : IExecutor, IDisposable {

		protected BaseExecutor() { }

		#region IDisposable Members

		/// <summary>
		/// The finalizer passes false so that subclasses touch only unmanaged state from
		/// Dispose(bool) during finalization.
		/// </summary>
		~BaseExecutor() {
			Dispose(false);
		}


		public void Dispose() {
			// Dispose(true) lets subclasses release managed resources. After that, the finalizer
			// is suppressed so cleanup does not run twice.
			Dispose(true);
			// To please the Visual Studio's code analysis tool
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing) {
		}

		#endregion

		#region IExecutor Members

		/// <summary>
		/// Abstract Method that actually executes the atom.
		/// </summary>
		/// <param name="atom">Atom to be executed.</param>
		/// <param name="context"></param>
		/// <param name="generator">Generator for the output.</param>
		public abstract void Execute(AtomData atom, IBriteZaContext context, IGenerator generator);

		private string currentAtom;

		/// <summary>
		/// Gets or sets the name of the current atom.
		/// </summary>
		/// <value>The name of the current atom.</value>
		public string CurrentAtom {
			get { return currentAtom; }
			set { currentAtom = value; }
		}

		private string currentCache;

		/// <summary>
		/// Gets or sets the name of the current cache.
		/// </summary>
		/// <value>The name of the current cache.</value>
		public string CurrentCache {
			get { return currentCache; }
			set { currentCache = value; }
		}

		private string currentService;

		/// <summary>
		/// Holds the name of the current service, in the same way as CurrentAtom and CurrentCache.
		/// </summary>
		public string CurrentService {
			get { return currentService; }
			set { currentService = value; }
		}

		#endregion
	}
}

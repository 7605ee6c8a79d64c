using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

using MS.Services.Configuration;
using MS.Services.Configuration.Executors;

namespace MS.Services.Executors
{
	/// <summary>
	/// Summary description for NullExecutor.
	/// </summary>
	[ConfigurationElementType(typeof(NullExecutorData))]
	public class NullExecutor : BaseExecutor
	{
		/// <summary>
		/// The executor constructor
		/// </summary>
		/// <param name="executorData">From configuration</param>
		public NullExecutor(NullExecutorData executorData)
		{
			
		}

		/// <summary>
		/// Executes a method with no result
		/// </summary>
		/// <param name="atom">The atom's Configuration</param>
		/// <param name="context">The context for this execution</param>
		/// <param name="generator">The generator to be used</param>
		public override void Execute(AtomData atom, IBriteZaContext context, IGenerator generator)
		{
			
		}
	}
}

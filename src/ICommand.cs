using System.Collections;

namespace MS.Services.AssemblyExecutorInterface
{
	/// <summary>
	/// A caller's command run by the AssemblyExecutor; it reads and writes the execution parameters in place.
	/// </summary>
	public interface ICommand
	{
		void Execute(Hashtable parameters);
	}
}

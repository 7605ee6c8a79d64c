using System.Collections;
using MS.Services.AssemblyExecutorInterface;

namespace Plugins
{
	/// <summary>
	/// A caller's command for the AssemblyExecutor: result = 2 * value.
	/// </summary>
	public class DoubleCommand : ICommand
	{
		public void Execute(Hashtable parameters)
		{
			parameters["result"] = (2 * int.Parse((string)parameters["value"])).ToString();
		}
	}
}

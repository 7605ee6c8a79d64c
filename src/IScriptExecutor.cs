/*
 * Script-based execution of an atom, writing output through the given generator.
 */
using MS.Services.Configuration;

namespace MS.Services
{
	public interface IScriptExecutor
	{
		void Execute(AtomData atom, IBriteZaContext context, IGenerator generator);
	}
}

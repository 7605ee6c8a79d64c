/*
 * Runs an atom's work for a request, writing results through the supplied generator, and tracks
 * current atom, service and cache.
 */
using MS.Services.Configuration;

namespace MS.Services
{
	/// <summary>
	/// Summary description for IExecutor.
	/// </summary>
	public interface IExecutor
	{
		string CurrentAtom{get;set;}
		string CurrentService{get;set;}
		string CurrentCache{get;set;}
		void Execute(AtomData atom, IBriteZaContext context, IGenerator generator);
	}
}

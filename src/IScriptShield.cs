/*
 * Script hook that protects a request using string parameters and context.
 */
using System.Collections.Specialized;
using System.Web;


namespace MS.Services
{
	public interface IScriptShield
	{
		void Protect(System.Collections.Specialized.StringDictionary parameters, IBriteZaContext context);		
	}
}

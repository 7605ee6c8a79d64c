/*
 * Contract for writers of service definition documents: the service configuration is set first,
 * then Write renders output for a context.
 */
using System.Collections.Specialized;
using MS.Services.Configuration;

namespace MS.Services
{
	/// <summary>
	/// Summary description for IDefinitionGenerator.
	/// </summary>
	public interface IDefinitionGenerator
	{		
		void Write(IBriteZaContext context, NameValueCollection parameters, string configFileName);
		ServiceProviderData ServiceProviderData{set;}
		string MimeType{get;}
	}
}

using System;
using MS.Services.Configuration;
namespace MS.Services
{
	public interface IMSServiceProvider
	{
		string DefaultServiceName{get;}
		bool EnableCompression{get;}
		/// <summary>
		/// Only used by SOAP services.
		/// </summary>
		string TargetNamespace{get;} //only used by soap services

		/// <summary>
		/// Write-only; sets the atom and service for the next Execute call.
		/// </summary>
		string Atom{set;}
		string Service{set;}
		string CacheManagerName{get;}
		bool UseBasicAuthentication{get;}
		string SymmetricEncryptionName{get;}

		string CredentialInfoProvider{get;}
		string CredentialInfoProviderDatabase{get;}

		void Execute(IBriteZaContext context);
		IDefinitionGenerator GetDefinitionGenerator(string definitionGeneratorName);
		void Login(IBriteZaContext context);
		void WriteTicket(IBriteZaContext context, string ticket);
		void WriteException(IBriteZaContext context, Exception ex);
		void Log(IBriteZaContext context);

	}
}

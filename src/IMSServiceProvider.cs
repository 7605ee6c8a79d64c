/*
 * Lists what a request handler needs from a service provider: configuration getters, write-only
 * Service and Atom selectors, and calls that execute an atom, write a ticket or an error, log, and
 * log in. In ServiceProvider, Service must be set before Atom, and both before Execute.
 */
using System;

namespace MS.Services
{
	public interface IMSServiceProvider
	{
		string CredentialInfoProvider {
			get;
		}
		string CredentialInfoProviderDatabase {
			get;
		}
		string DefaultServiceName {
			get;
		}
		string SymmetricEncryptionName {
			get;
		}
		bool EnableCompression {
			get;
		}
		bool UseBasicAuthentication {
			get;
		}
		string TargetNamespace {
			get;
		}
		string CacheManagerName {
			get;
		}
		string Atom {
			set;
		}
		string Service {
			set;
		}
		void Execute (IBriteZaContext context);
		void WriteTicket (IBriteZaContext context, string ticket);
		void WriteException (IBriteZaContext context, Exception ex);

		void Log (IBriteZaContext context);
		void Login (IBriteZaContext context);
		void LogException (IBriteZaContext context, Exception ex);
		IDefinitionGenerator GetDefinitionGenerator (string definitionGeneratorName);
	}
}

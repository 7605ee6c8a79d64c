/*
 * Builds a ServiceProvider from the configuration source that ConfigurationSourceFactory.Create
 * returns, either the configured default or one chosen by name. Each call reads the source again
 * and makes a new provider factory.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services
{
	/// <summary/>
	public static class BriteZaFactory
	{
		/// <summary/>
		public static ServiceProvider CreateServiceProvider()
		{
			IConfigurationSource source = ConfigurationSourceFactory.Create();
			BriteZaProviderFactory factory = new BriteZaProviderFactory(source);

			return factory.CreateDefault();
		}

		/// <summary/>
		public static ServiceProvider CreateServiceProvider(string name)
		{
			IConfigurationSource source = ConfigurationSourceFactory.Create();
			BriteZaProviderFactory factory = new BriteZaProviderFactory(source);

			return factory.Create(name);
		}
	}
}

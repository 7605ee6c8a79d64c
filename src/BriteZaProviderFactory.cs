/*
 * Creates ServiceProvider objects by configuration name, relying on the Enterprise Library factory
 * base and the configuration source passed to the public constructor.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace MS.Services
{
	public class BriteZaProviderFactory : LocatorNameTypeFactoryBase<ServiceProvider>
	{
		protected BriteZaProviderFactory()
		{
		}

		public BriteZaProviderFactory( IConfigurationSource configurationSource ) :
			base ( configurationSource )
		{
		}

	}
}

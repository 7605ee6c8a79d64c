/*
 * Builds a ServiceProvider from the BriteZa settings read out of the given configuration source,
 * then makes it known to the object builder before returning it. CreateObject does the build and
 * passes the new instance to RegisterObject, which records it in the context's locator under the
 * requested name and in its lifetime container.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;

namespace MS.Services
{
    public class BriteZaCustomFactory : ICustomFactory
    {
        #region ICustomFactory Members

        /// <summary>
        /// Builds one ServiceProvider from the BriteZa configuration section and registers it
        /// with the build context.
        /// </summary>
        public object CreateObject(IBuilderContext context, string name, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            BriteZaConfigurationView config = new BriteZaConfigurationView(configurationSource);
            ServiceProvider provider = new ServiceProvider(config.BriteZaSettings);

            RegisterObject(context, name, provider);

            return provider;
        }

        /// <summary>
        /// The locator key pairs the ServiceProvider type with the name, so a later lookup needs
        /// both. Either container may be absent, and each step runs only when its container is
        /// present.
        /// </summary>
        private static void RegisterObject(IBuilderContext context, string name, ServiceProvider createdObject)
        {
            if (context.Locator != null)
            {
                context.Locator.Add(new NamedTypeBuildKey(typeof(ServiceProvider), name), createdObject);
            }

            if (context.Lifetime != null)
            {
                context.Lifetime.Add(createdObject);
            }
        }        
        #endregion

        
    }
}

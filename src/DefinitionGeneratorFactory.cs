/*
 * Creates the named definition generator for a service provider. It looks up the generator's
 * configuration entry, instantiates the configured type with that entry as the only constructor
 * argument, and attaches the provider to the new object.
 */
using System;
using MS.Services.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services
{
	public class DefinitionGeneratorFactory
	{
	
		public static IDefinitionGenerator CreateDefinitionGenerator(ServiceProviderData serviceProviderData, string definitionGeneratorName)
		{
			if (serviceProviderData == null)
				throw new ServiceNotFoundException("", null);

			// A name that is null, empty or not configured for this provider is reported against
			// the provider's name.
			if (String.IsNullOrEmpty(definitionGeneratorName) || !serviceProviderData.DefinitionGenerators.Contains(definitionGeneratorName))
				throw new DefinitionGeneratorNotFoundException(serviceProviderData.Name, definitionGeneratorName, null);

			DefinitionGeneratorData generatorData = serviceProviderData.DefinitionGenerators.Get(definitionGeneratorName);
			// Activator needs a constructor accepting the generator data. A created object that
			// does not implement IDefinitionGenerator becomes null through the as cast and is
			// reported below as not found.
			IDefinitionGenerator definitionGenerator = Activator.CreateInstance(generatorData.Type, new object[] { generatorData }) as IDefinitionGenerator;
		
			if (definitionGenerator == null)
				throw new DefinitionGeneratorNotFoundException(serviceProviderData.Name, definitionGeneratorName, null);

            definitionGenerator.ServiceProviderData = serviceProviderData;
            return definitionGenerator;
		}
	}
}

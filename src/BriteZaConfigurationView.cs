/*
 * Reads the BriteZa configuration section from an injected configuration source and finds the
 * executor and generator settings for named services and atoms. Each missing entry becomes a
 * ConfigurationErrorsException carrying a formatted resource message. The string overload of
 * GetExecutorDataForAtom looks up the service, then the atom, then hands off to the AtomData
 * overload, so errors surface in that order.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using MS.Services.Configuration;
using MS.Services.Properties;
using System.Configuration;

namespace MS.Services
{
	public class BriteZaConfigurationView
    {
        private IConfigurationSource configurationSource;

        public BriteZaConfigurationView(IConfigurationSource configurationSource)
        {
            this.configurationSource = configurationSource;
        }

        public BriteZaSettings BriteZaSettings
        {
            // The section is fetched from the source on every access and never cached; the cast
            // assumes the section under SectionName is a BriteZaSettings.
            get { return (BriteZaSettings)configurationSource.GetSection(BriteZaSettings.SectionName); }
        }

        public GeneratorData GetGeneratorDataForAtom(AtomData atom, string generatorName)
        {
            // Checked first, so an unknown generator name produces an error that names both the
            // atom and the generator.
            if (!atom.Generators.Contains(generatorName))
                throw new ConfigurationErrorsException(String.Format(Resources.CannotInstantiateGenerator, atom.Name, generatorName));

            return (GeneratorData)atom.Generators.Get(generatorName);
        }

        public ExecutorData GetExecutorDataForAtom(string serviceName, string atomName)
        {
            ServiceProviderData provider = BriteZaSettings.Services.Get(serviceName);

            // A null provider means no service of that name is configured; the check comes before
            // Atoms is touched, so the error names the service.
            if (provider == null)
                throw new ConfigurationErrorsException(String.Format(Resources.CannotInstantiateService, serviceName));
            if (!provider.Atoms.Contains(atomName))
                throw new ConfigurationErrorsException(String.Format(Resources.CannotInstantiateAtom, atomName, serviceName));

            return GetExecutorDataForAtom(provider.Atoms.Get(atomName));
        }

        public ExecutorData GetExecutorDataForAtom(AtomData atom)
        {
            ExecutorData executorData = atom.ExecutorData;
            if (executorData == null)
                throw new ConfigurationErrorsException(String.Format(Resources.CannotInstantiateExecutor, atom.Name));

            return executorData;
        }
    }
}

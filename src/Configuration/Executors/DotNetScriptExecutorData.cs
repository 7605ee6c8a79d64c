/*
 * Holds the settings for a script executor as three required properties, code, language and
 * references, each kept in the base element's property bag under its key constant. The Assembler
 * attribute names DotNetScriptExecutorAssembler, whose Assemble casts the configuration back to
 * this type and passes the whole object to the DotNetScriptExecutor constructor.
 */
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;

namespace MS.Services.Configuration.Executors
{
    [Assembler(typeof(DotNetScriptExecutorAssembler))]
    public class DotNetScriptExecutorData : ExecutorData, IDotNetCodeData
    {
        /// <summary>
        /// These keys must match the names in the ConfigurationProperty attributes below, because
        /// the indexers read and write by the same string.
        /// </summary>
        const string codeProperty = "code";
        const string languageProperty = "language";
        const string referencesProperty = "references";

        public DotNetScriptExecutorData()
        {
        }

        public DotNetScriptExecutorData(string name)
            : base(name, typeof(MS.Services.Executors.DotNetScriptExecutor))
        {
        }

        [ConfigurationProperty(codeProperty, IsRequired = true)]
        public string Code
        {
            get { return (string)this[codeProperty]; }
            set { this[codeProperty] = value; }
        }

        [ConfigurationProperty(languageProperty, IsRequired = true)]
        public LanguageEnum Language
        {
            get { return (LanguageEnum)this[languageProperty]; }
            set { this[languageProperty] = value; }
        }

        [ConfigurationProperty(referencesProperty, IsRequired = true)]
        public string References
        {
            get { return (string)this[referencesProperty]; }
            set { this[referencesProperty] = value; }
        }
    }

    public class DotNetScriptExecutorAssembler : IAssembler<IExecutor, ExecutorData>
    {
        public IExecutor Assemble(IBuilderContext context, ExecutorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            // A direct cast, so configuration of any other ExecutorData type throws
            // InvalidCastException instead of yielding null.
            DotNetScriptExecutorData data = (DotNetScriptExecutorData)objectConfiguration;

            return new MS.Services.Executors.DotNetScriptExecutor(data);
        }
    }
}

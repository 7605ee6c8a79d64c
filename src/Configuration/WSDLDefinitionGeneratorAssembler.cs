using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.DefinitionGenerators;

namespace MS.Services.Configuration
{
    /// <summary>
    /// Assembler to create the WSDLDefinitionGenerator -> converts from WSDLDefinitionGeneratorData to WSDLDefinitionGenerator
    /// </summary>
    public class WSDLDefinitionGeneratorAssembler : IAssembler<IDefinitionGenerator, DefinitionGeneratorData>
    {
        /// <summary>
        /// Called by the configuration builder; the cast requires a WSDLDefinitionGeneratorData
        /// element.
        /// </summary>
        public IDefinitionGenerator Assemble(IBuilderContext context, DefinitionGeneratorData objectConfiguration,
            IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            WSDLDefinitionGeneratorData data = (WSDLDefinitionGeneratorData)objectConfiguration;

            // Each call builds a new generator, which takes its MIME type from data.
            return new WSDLDefinitionGenerator(data);
        }
    }
}

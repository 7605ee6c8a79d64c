/*
 * Builds the ASDL definition generator from configuration. The Assembler attribute on
 * ASDLDefinitionGeneratorData ties that data type to Assemble, which casts the data and passes it
 * to the generator's constructor.
 */
using MS.Services.DefinitionGenerators;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services.Configuration
{
	public class ASDLDefinitionGeneratorAssembler: IAssembler<IDefinitionGenerator, DefinitionGeneratorData>
	{
		public IDefinitionGenerator Assemble(IBuilderContext context, DefinitionGeneratorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
			ASDLDefinitionGeneratorData data = (ASDLDefinitionGeneratorData)objectConfiguration;
			return new ASDLDefinitionGenerator(data);
		}
	}
} // end namespace

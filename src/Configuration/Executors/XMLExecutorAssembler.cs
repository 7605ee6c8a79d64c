/*
 * Builds a new XMLExecutor from its configuration element whenever the library assembles an
 * executor of that kind.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;
using MS.Services.Executors;

namespace MS.Services.Configuration.Executors
{
	/// <summary>
	/// Assembler to create the XMLExecutor -> converts from XMLExecutorData to XMLExecutor
	/// </summary>
    public class XMLExecutorAssembler : IAssembler<IExecutor, ExecutorData>
	{
        public IExecutor Assemble(IBuilderContext context, ExecutorData objectConfiguration,
            IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
            // Elements reach this assembler through the attribute on XMLExecutorData. Any other
            // ExecutorData type fails this cast with InvalidCastException.
            XMLExecutorData data = (XMLExecutorData)objectConfiguration;

            return new XMLExecutor(data);
		}
	}
}

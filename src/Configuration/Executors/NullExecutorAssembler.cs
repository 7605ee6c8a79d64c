/*
 * Builds a NullExecutor for null executor configuration; the context, configuration element and
 * source are not read, and the executor receives null.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;

namespace MS.Services.Configuration.Executors
{
    public class NullExecutorAssembler : IAssembler<IExecutor, ExecutorData>
    {
        #region IAssembler<IExecutor,ExecutorData> Members

        public IExecutor Assemble(IBuilderContext context, ExecutorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            return new MS.Services.Executors.NullExecutor(null);
        }

        #endregion
    }
}

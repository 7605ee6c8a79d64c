/*
 * Turns IronPython executor configuration into an executor by passing the configuration element to
 * the executor's constructor.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.ObjectBuilder2;

namespace MS.Services.Configuration.Executors
{
    public class IronPythonExecutorAssembler : IAssembler<IExecutor, ExecutorData>
    {
        #region IAssembler<IExecutor,ExecutorData> Members

        public IExecutor Assemble(IBuilderContext context, ExecutorData objectConfiguration, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            // An ExecutorData of any other type fails this cast with an InvalidCastException.
            IronPythonExecutorData data = (IronPythonExecutorData)objectConfiguration;

            return new MS.Services.Executors.IronPythonExecutor(data);
        }

        #endregion        
    }
}

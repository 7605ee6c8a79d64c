/*
 * Configuration element for the null executor; it has no settings of its own and only ties the
 * element to NullExecutorAssembler and the NullExecutor type.
 */
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder2;

namespace MS.Services.Configuration.Executors
{
    [Assembler(typeof(NullExecutorAssembler))]
    public class NullExecutorData : ExecutorData
    {
        public NullExecutorData() 
        {
        }

        public NullExecutorData(string name)
            : base(name, typeof(MS.Services.Executors.NullExecutor))
        {
        }
    }
}

/*
 * Base configuration element for executors: a name plus the executor type, which the
 * type-instantiation assembler creates as an IExecutor. Subclasses add their own attributes and
 * assembler.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using System;

namespace MS.Services.Configuration {


    [Assembler(typeof(TypeInstantiationAssembler<IExecutor, ExecutorData>))]
    public class ExecutorData : NameTypeConfigurationElement
    {
        public ExecutorData()
        {
        }
        
        protected ExecutorData(string name, Type type)
            : base(name, type)
        {
        }
    }
}

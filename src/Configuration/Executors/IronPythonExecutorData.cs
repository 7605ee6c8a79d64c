/*
 * Configuration element for an IronPython executor, tied by its attribute to the assembler that
 * builds the executor, and holding the script text in a required "code" attribute.
 */
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.ObjectBuilder2;

namespace MS.Services.Configuration.Executors
{
    [Assembler(typeof(IronPythonExecutorAssembler))]
    public class IronPythonExecutorData : ExecutorData
    {
        const string codeProperty = "code";

        public IronPythonExecutorData() 
        {
        }

        /// <summary>
        /// Names the element and records IronPythonExecutor as the type it configures.
        /// </summary>
        public IronPythonExecutorData(string name)
            : base(name, typeof(MS.Services.Executors.IronPythonExecutor))
        {
        }
        
        [ConfigurationProperty(codeProperty, IsRequired = true)]
        public string Code
        {
          get { return (string)base[codeProperty]; }
          set { base[codeProperty] = value; }
        }
    }
}

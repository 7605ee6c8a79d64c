using System;
using System.Text;
using System.Web;
using MS.Services.Configuration;
using MS.Services.Executors;
using System.Reflection;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services.Validators
{
    /// <summary>
    /// Validates a value with a compiled .Net script.
    /// </summary>
    [ConfigurationElementType(typeof(Configuration.DotNetScriptValidatorData))]
    public class DotNetScriptValidator : BaseValidator
    {
        #region Members
        string code;
        string name;
        LanguageEnum language;
        string references;        

        DotNetScriptValidatorData data;
        #endregion

        #region .ctors
        /// <summary>
        /// Creates a .Net script validator.
        /// </summary>
        /// <param name="validatorData">The configuration used by this validator.</param>
        public DotNetScriptValidator( ValidatorData validatorData )
        {
            // The configuration must be DotNetScriptValidatorData; any other type leaves data null
            // and the constructor throws.
            data = validatorData as DotNetScriptValidatorData;
            name = data.Name;
            code = data.Code;
            language = data.Language;
            references = data.References;
        }        
        #endregion


        #region Helpers

        /// <summary>
        /// Compiles the configured script and creates its Handler type. The key only labels the
        /// error; it is not used for lookup and the cache name is not used.
        /// </summary>
        public IScriptValidator GetScriptValidator(string serviceName, string atomName, string parameterName, string cacheName)
        {
            string key = string.Format("ValidatorScript:{0}.{1}.{2}.{3}", serviceName, atomName, parameterName, name);
            Assembly assembly = Compilers.Compiler.Compile(serviceName, atomName, data);

            // The compiled assembly must contain a type named Handler at the top level with a
            // public parameterless constructor.
            Type type = assembly.GetType("Handler");
            IScriptValidator validator = type == null ? null : Activator.CreateInstance(type) as IScriptValidator;
            // A missing Handler or an instance of the wrong type is rejected here so the failure
            // names the script instead of throwing a null reference later.
            if (validator == null)
            {
                throw new CompilerCompileException(key, "Validator does not implement 'IScriptValidator'!", null );
            }

            return validator;
        }
        #endregion

        #region IValidator Members
        /// <summary>
        /// Validate against script expression.
        /// </summary>
        /// <param name="parameterData">Parameter config data used within atom script.</param>
        /// <param name="data">The string value to check.</param>
        /// <param name="cacheName">The current cache name for this session.</param>
        /// <returns>True if the value checks out, otherwise throws an exception.</returns>
        public override bool Validate( ParameterData parameterData, 
            string data, string serviceName, string atomName, string cacheName )
        {
            // A new validator instance is built on every call, so Handler must not rely on state
            // kept between validations.
            return GetScriptValidator(serviceName, atomName, parameterData.Name, cacheName).Validate(parameterData, data);
        }

        public override string GetClientSyncCode(ParameterData parameterData)
        {
            return "";
        }

        public override string GetClientAsyncCode(ParameterData parameterData)
        {
            return "";
        }

        public override string GetHelpHTML()
        {
            StringBuilder helpMessage = new StringBuilder();
            helpMessage.Append("<b>Name: </b>");
            helpMessage.Append(data.Name);
            helpMessage.Append(" -&gt; .Net Validator.");
            helpMessage.Append("<br>");
            return helpMessage.ToString();		
        }
        #endregion
    }
}

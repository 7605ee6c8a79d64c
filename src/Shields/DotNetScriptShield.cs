/*
 * Protects an atom by running compiled .NET script code. Protect turns the parameter pairs into a
 * dictionary, has Compiler build an assembly from the configuration element, creates that
 * assembly's Handler type, and calls its Protect with the values and the request context. Any
 * failure while compiling, loading or running the script is wrapped in a ShieldException naming
 * the shield and atom.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using MS.Services.Compilers;
using MS.Services.Configuration;
using MS.Services.Configuration.Shields;
using MS.Services.Properties;

namespace MS.Services.Shields
{
    [ConfigurationElementType(typeof(DotNetScriptShieldData))]
    public class DotNetScriptShield : BaseShield
    {

        #region Fields
        private string code;
        private string name;
        private LanguageEnum language;
        private string references;

        private DotNetScriptShieldData data;
        #endregion

        #region Constructors

        public DotNetScriptShield(ShieldData shieldData)
        {
            data = shieldData as DotNetScriptShieldData;
            name = data.Name;
            code = data.Code;
            language = data.Language;
            references = data.References;

        }

        public override NamedElementCollection<ShieldParameterData> Parameters
        {
            get
            {
                return data.Parameters;
            }
        }
        #endregion

        #region Methods

        public override void Protect(string[][] parameters, string serviceName, string atomName,
            string shieldName, string cacheName, IBriteZaContext context)
        {
            // Each inner array is a name and value pair at indexes 0 and 1. StringDictionary keys
            // are case-insensitive and Add throws ArgumentException on a repeated key, so "Id" and
            // "id" together fail. That failure happens before the try and is not wrapped.
            StringDictionary values = new StringDictionary();

            for (int i = 0; i < parameters.Length; i++)
            {
                values.Add(parameters[i][0], parameters[i][1]);
            }
            try
            {
                IScriptShield shield = GetScriptShield(serviceName, atomName, shieldName, cacheName);
                shield.Protect(values, context);
            }
            catch (Exception ex)
            {
                throw new ShieldException(string.Format(Resources.ShieldException, shieldName, atomName), ex);
            }
        }

        private IScriptShield GetScriptShield(string serviceName, string atomName, string shieldName, string cacheName)
        {
            Assembly assembly = Compiler.Compile(serviceName, atomName, data);

            // The script must define a type named exactly Handler in no namespace. If none exists,
            // GetType returns null and CreateInstance throws. If the type does not implement
            // IScriptShield, the as-cast yields null and the call in Protect throws. Both cases
            // reach the catch above and surface as ShieldException.
            Type type = assembly.GetType("Handler");
            return Activator.CreateInstance(type) as IScriptShield;
        }

        #endregion
    }
}

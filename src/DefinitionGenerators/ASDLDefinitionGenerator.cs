/*
 * Writes an ActionScript proxy class for one configured service as raw text through a
 * JSONTextWriter over the generator's StreamWriter. GenerateASDL builds the service URL, emits
 * usage comments, the class header and a constructor, then walks the service's atoms. An atom
 * named User becomes a fixed Login method, one named Exception gets no method, and each other atom
 * becomes a method through ASDLMethod. Three helpers build that method's signature, client-side
 * checks and request argument object, and each selects the same parameters in collection order:
 * inputs whose MapTo type is Empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using MS.Services.Configuration;
using MS.Services.Generators.JSONClasses;

namespace MS.Services.DefinitionGenerators
{
    /// <summary>
    /// ASDLDefinitionGenerator generates Actionscript 3.0 Proxy file.
    /// </summary>
    [ConfigurationElementType(typeof(ASDLDefinitionGeneratorData))]
    public class ASDLDefinitionGenerator : BaseDefinitionGenerator
    {
        #region Constructors
        public ASDLDefinitionGenerator(DefinitionGeneratorData data)
            : base(data)
        {
        }
        #endregion

        #region BaseDefinitionGenerator Overrides

        /// <summary>
        /// This method gets service name, and generates proxy class 
        /// for that service.
        /// </summary>
        /// <param name="context">BriteZaContext</param>
        /// <param name="parameters">NameValueCollection with specified parameters</param>
        /// <param name="configFileName">Configuration File Name</param>
        public override void Write(IBriteZaContext context, NameValueCollection parameters, string configFileName)
        {
            base.Write(context, parameters, configFileName);

            // write Actionscript proxy file here.
            using (JSONTextWriter writer = new JSONTextWriter(this.StreamWriter))
            {
                // GenerateASDL flushes and closes the writer itself, so the using block disposes a
                // writer that is already closed.
                GenerateASDL(this.ServiceProviderData, writer);
            }

        }

        internal static void GenerateASDL(ServiceProviderData spd, JSONTextWriter writer)
        {

            string mainUrl = string.Format("{0}://{1}{2}:{3}{4}/",
                          spd.Protocol,
                          spd.Computer,
                          (spd.Domain.Length == 0) ? "" : "." + spd.Domain,
                          spd.Port,
                          spd.Path);


            // Everything before the package declaration is ActionScript // comment text that tells
            // the user to fetch MS.zip from the service URL and shows how to declare a proxy
            // variable.
            writer.WriteRaw("//To use this file in your Flex application, also include the zip file below;\r\n");
            writer.WriteRaw(string.Format("//{0}MS.zip;\r\n\r\n", mainUrl));


            writer.WriteRaw("//Then you can declare a variable like one below, in your code.\r\n");
            writer.WriteRaw("//import MS.*;\r\n");
            writer.WriteRaw(string.Format("//public var proxy{0} : MS.Proxy_{0} = new MS.Proxy_{0}(progressManager);\r\n\r\n", spd.Name));

            // Opens package MS and class Proxy_<Name> extending MSServiceBase; both braces are
            // closed by the final WriteRaw after the atom loop.
            writer.WriteRaw("package MS\r\n{\r\n\tpublic class Proxy_" + spd.Name + " extends MSServiceBase\r\n\t{\r\n");

            if (!string.IsNullOrEmpty(spd.Description))
            {
                writer.WriteRaw("\r\n\t\t/* Service: ");
                writer.WriteRaw(spd.Description);
                writer.WriteRaw(" */\r\n\r\n");
            }



            // Doubled braces are literal braces in string.Format; the generated constructor passes
            // the service URL, service name and progress manager to the base class.
            writer.WriteRaw(string.Format("\t\tpublic function Proxy_{0}(progressManager : ProgressManager) {{\r\n\t\t\tvar url : String = '{1}';\r\n\t\t\tvar serviceName : String = '{0}';\r\n\t\t\tsuper(url, serviceName, progressManager);\r\n\t\t}}\r\n\r\n"
                 , spd.Name, mainUrl));

            foreach (AtomData data in spd.Atoms)
            {

                if (!string.IsNullOrEmpty(data.Description))
                {
                    writer.WriteRaw("\t\t/* Method: ");
                    writer.WriteRaw(data.Description);
                    writer.WriteRaw(" */\r\n");
                }

                // The name checks are exact and case-sensitive. The User atom gets the fixed Login
                // method whatever its parameters, and an atom named Exception gets no method,
                // although its description comment is still written above.
                if (data.Name == "User")
                {
                    ASDLUserMethod(mainUrl, data, writer);
                }
                else if (data.Name != "Exception")
                {
                    ASDLMethod(mainUrl, data, writer);
                }

            }

            // Closes the class and package, then flushes and closes the writer, so nothing can be
            // written to it afterwards.
            writer.WriteRaw("\r\n\t}\r\n}\r\n");
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// baseURL and data are not read; the generated Login always takes Name and Password
        /// strings and forwards them to the base _Login.
        /// </summary>
        private static void ASDLUserMethod(string baseURL, AtomData data, JSONTextWriter writer)
        {
            writer.WriteRaw("\t\tpublic function Login(Name : String, Password : String) : void {\r\n");
            writer.WriteRaw("\t\t\tsuper._Login(Name, Password);\r\n\t\t}\r\n\r\n");
        }

        /// <summary>
        /// Produces public function Op(asyncResult : Function, a : int, ..., asyncState : Object =
        /// null) : void, followed by the checks and a super.GetUrl(asyncResult, 'Op', args,
        /// asyncState) call; asyncResult is always first and asyncState always last with a null
        /// default.
        /// </summary>
        private static void ASDLMethod(string baseURL, AtomData data, JSONTextWriter writer)
        {
            string atomName = data.Name;
            writer.WriteRaw(string.Format("\t\tpublic function {0}(asyncResult : Function", atomName));
            GetASDLParameterList(data.Parameters).ForEach(
                delegate(string parameterText)
                {
                    writer.WriteRaw(", " + parameterText);
                }
                );
            writer.WriteRaw(", asyncState : Object = null) : void {\r\n");
            writer.WriteRaw(GetASDLValidationCode(data.Parameters));

            string collection = GetASDLAsyncCallParameters(data);

            writer.WriteRaw(string.Format("\t\t\tsuper.GetUrl(asyncResult, '{0}', {1}, asyncState);\r\n\t\t}}\r\n\r\n", atomName, collection));


        }

        /// <summary>
        /// Builds the argument object literal for GetUrl, mapping each selected parameter name to
        /// the variable of the same name. Inputs a and b give {'a' : a, 'b' : b} spread over lines;
        /// with none selected the result is the literal null.
        /// </summary>
        private static string GetASDLAsyncCallParameters(AtomData data)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            bool isFirst = true;
            for (int i = 0; i < data.Parameters.Count; i++)
            {
                ParameterData parameter = data.Parameters.Get(i);
                if (parameter.Direction == ParameterDirection.Input &&
                    parameter.MapTo.Type == ParameterMapToType.Empty)
                {
                    if (!isFirst)
                    {
                        sb.Append(',');
                    }
                    if (isFirst)
                    {
                        isFirst = false;
                    }
                    sb.AppendFormat("\r\n\t\t\t\t'{0}' : {0}", parameter.Name);
                }
            }
            string result = sb.ToString();
            if (string.IsNullOrEmpty(result))
            {
                result = "null";
            }
            else
            {
                result = "{" + result + "\r\n\t\t\t}";
            }
            return result;
        }

        /// <summary>
        /// Returns ActionScript statements that end the call early by passing {'Errors':[...]} to
        /// asyncResult. Per parameter, the order is a null check if it is non-nullable, a length
        /// check against Size for String and Char, then each configured validator's client code.
        /// The result is an empty string if nothing was generated, otherwise it ends with a blank
        /// line before the GetUrl call.
        /// </summary>
        private static string GetASDLValidationCode(NamedElementCollection<ParameterData> parameters)
        {
            System.Text.StringBuilder code = new System.Text.StringBuilder();
            int count = parameters.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    ParameterData parameter = parameters.Get(i);

                    if (parameter.Direction == ParameterDirection.Input &&
                        parameter.MapTo.Type == ParameterMapToType.Empty)
                    {
                        string parameterName = parameter.Name;
                        if (!parameter.IsNullable)
                        {
                            // A non-nullable input holding null or undefined reports "NUL name";
                            // 0, false and "" are values.
                            code.Append(string.Format("\r\n\t\t\tif({0}==null){{asyncResult({{'Errors':['NUL {0}']}});return;}}", parameterName));
                        }

                        if (parameter.Type == ParameterTypeType.String ||
                            parameter.Type == ParameterTypeType.Char)
                        {
                            // A string or char argument longer than Size reports "SIZ name"; null
                            // has no length to check.
                            code.Append(string.Format("\r\n\t\t\tif({0}!=null&&{0}.length>{1}){{asyncResult( {{'Errors':['SIZ {0}']}});return;}}", parameterName, parameter.Size));
                        }

                        foreach (ValidatorData vd in parameter.Validators)
                        {
                            // Each validator is built by ValidatorFactory from the parameter and
                            // the validator name; a validator that returns null or empty code adds
                            // nothing.
                            IValidator v = ValidatorFactory.CreateValidator(parameter, vd.Name);

                            string validatorCode = v.GetClientAsyncCode(parameter);

                            if (!string.IsNullOrEmpty(validatorCode))
                            {
                                code.Append("\r\n\t\t\t");
                                code.Append(validatorCode);
                            }
                        }
                    }

                }
            }

            string result = code.ToString();
            if (result.Length > 0)
            {
                return result + "\r\n\r\n";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns 'name : Type' strings in collection order for the same parameters the other
        /// helpers select, so the signature, checks and GetUrl arguments line up.
        /// </summary>
        private static List<string> GetASDLParameterList(NamedElementCollection<ParameterData> parameters)
        {
            List<string> resultList = new List<string>();
            int count = parameters.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    ParameterData parameter = parameters.Get(i);
                    if (parameter.Direction == ParameterDirection.Input &&
                        parameter.MapTo.Type == ParameterMapToType.Empty)
                    {
                        resultList.Add(parameter.Name + " : " + ToASType(parameter.Type));
                    }
                }
            }
            return resultList;
        }

        /// <summary>
        /// Maps a parameter type to its ActionScript signature type: Byte to uint, Int16 and Int32
        /// to int, Int64 and the fractional types to Number; Char, TimeStamp and Binary become
        /// String, and any unlisted type becomes Object.
        /// </summary>
        private static string ToASType(ParameterTypeType type)
        {
            switch (type)
            {
                case ParameterTypeType.String:
                    return "String";
                case ParameterTypeType.Byte:
                    return "uint";
                case ParameterTypeType.Int16:
                case ParameterTypeType.Int32:
                    return "int";
                case ParameterTypeType.Int64:
                case ParameterTypeType.Float:
                case ParameterTypeType.Double:
                case ParameterTypeType.Decimal:
                    return "Number";
                case ParameterTypeType.DateTime:
                    return "Date";
                case ParameterTypeType.Boolean:
                    return "Boolean";
                case ParameterTypeType.Char:
                case ParameterTypeType.TimeStamp:
                case ParameterTypeType.Binary:
                    return "String";
            }
            return "Object";
        }

        #endregion
    }

}

/*
 * Emits a JSDL document: a JSON-shaped JavaScript object holding one client function per eligible
 * service atom. Write decides from the SYNC and ASYNC request parameters which kinds of function
 * to emit. It lets the base class run first, then wraps StreamWriter in a JSONTextWriter and calls
 * GenerateJSDL. GenerateJSDL walks the atoms, and JSDLMethod builds each function body from the
 * helper builders: the argument list, parameter checks with validator client code, and the query
 * string pJr, which is passed to X(...).c together with the URL and the HTTP method.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using MS.Services;
using MS.Services.Configuration;
using MS.Services.Generators.JSONClasses;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace MS.Services.DefinitionGenerators
{
    [ConfigurationElementType(typeof(JSDLDefinitionGeneratorData))]
    public class JSDLDefinitionGenerator : BaseDefinitionGenerator
    {
        public JSDLDefinitionGenerator(DefinitionGeneratorData data)
            : base(data)
        {
        }
        public override void Write(IBriteZaContext context, NameValueCollection parameters, string configFileName)
        {
            // A flag that is absent or equal to "1" turns that kind on, and any other value turns
            // it off; for example ASYNC=0 with no SYNC emits only the synchronous functions.
            string sAsync = parameters["ASYNC"];
            string sSync = parameters["SYNC"];

            bool async = sAsync == null || sAsync == "1";
            bool sync = sSync == null || sSync == "1";

            // Base processing runs first, and the JSDL text follows on StreamWriter.
            base.Write(context, parameters, configFileName);
            using (JSONTextWriter writer = new JSONTextWriter(StreamWriter))
            {
                GenerateJSDL(this.ServiceProviderData, writer, async, sync);
            }
        }

        public static void GenerateJSDL(ServiceProviderData data, JSONTextWriter writer, bool async, bool sync)
        {
            // For Path "/svc" and ServiceName "Orders", baseURL is "/svc/Orders.", and an atom
            // "Get" later gets the URL "/svc/Orders.Get.json".
            string baseURL = String.Format("{0}/{1}.", data.Path, data.ServiceName);
            writer.WriteStartDocument("JSDL", false);
            // Writes the shared members that every generated function reads through this:
            // NotifyFunc for async callbacks, and UseCache with Cache, which pick the cache handed
            // to X.
            writer.WriteRaw("NotifyFunc:null,UseCache:true,Cache:null,");
            foreach (AtomData atom in data.Atoms)
            {
                // Atoms named Exception and atoms without a JSON generator are skipped, so every
                // atom that reaches JSDLMethod has the JSON generator data it casts there.
                if (atom.Name != "Exception" && atom.Generators.Contains(Helper.ExtensionHelper.Extensions["JSON"]))
                {
                    JSDLMethod(baseURL, atom, writer, async, sync);
                }
            }
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }

        static void JSDLMethod(string baseURL, AtomData data, JSONTextWriter writer, bool async, bool sync)
        {
            string url = baseURL + data.Name + ".json";
            List<string> list = GetJSDLParameterList(data.Parameters);
            string parameterList = GetJSDLFunctionParameterList(list);
            // Lets the async signature append asyncResult: ["a","b"] gives "a,b, asyncResult", and
            // no parameters give just "asyncResult".
            string commaParameterList = (parameterList.Length > 0) ? (parameterList + ", ") : "";
            string requestParameters = GetJSDLRequestParameters(list, data.Parameters);
            JSONGeneratorData jsonData = data.Generators.Get(Helper.ExtensionHelper.Extensions["JSON"]) as JSONGeneratorData;
            // The configured request method, upper-cased (for example GET), becomes the method
            // argument of the generated c call.
            string method = jsonData.RequestMethod.ToString().ToUpper();
            if (requestParameters.Length == 0){
                requestParameters = "''";
            }

            if (sync)
            {
                string requiredParameters = GetJSDLSyncParameters(data.Parameters);
                // The sync function runs the checks, builds pJr and calls c with null callback
                // arguments. It returns the result if it is an object, and otherwise an error
                // object holding FAIL.
                writer.WriteFunction(data.Name, string.Format("function({0}){{{3}{2}var o=(new X((this.UseCache)?this.Cache:null)).c(\"{1}\",\"{4}\",pJr,null,null); if('object'==typeof o)return o; else return {{'Errors':['FAIL']}};}}",
                    parameterList, url, requestParameters, requiredParameters,method));
                writer.WriteRaw("\r\n");
            }

            if (async)
            {
                string requiredParametersAsync = GetJSDLAsyncParameters(data.Parameters);
                // The async variant, named with an Async suffix, takes asyncResult as its last
                // argument and passes it and NotifyFunc to c instead of returning a value.
                writer.WriteFunction(data.Name + "Async", string.Format("function({0}asyncResult){{{3}{2}(new X((this.UseCache)?this.Cache:null)).c(\"{1}\",\"{4}\",pJr,asyncResult,this.NotifyFunc);}}",
                    commaParameterList, url, requestParameters, requiredParametersAsync,method));
                writer.WriteRaw("\r\n");
            }
        }

        /// <summary>
        /// Collects, in collection order, the names of input parameters whose MapTo type is Empty;
        /// only these become function arguments on the client.
        /// </summary>
        private static List<string> GetJSDLParameterList(NamedElementCollection<ParameterData> parameters)
        {
            List<string> list = new List<string>();

            int c = parameters.Count;
            if (c > 0)
            {
                for (int i = 0; i < c; i++)
                {
                    ParameterData p = parameters.Get(i);
                    if (p.Direction == ParameterDirection.Input && p.MapTo.Type == ParameterMapToType.Empty)
                    {
                        list.Add(p.Name);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Builds the JavaScript checks for the async function, each of which reports an error
        /// through asyncResult and returns. It adds a null check for non-nullable parameters, a
        /// length check against Size for the Double and Char types, and then any client code each
        /// validator supplies.
        /// </summary>
        static string GetJSDLAsyncParameters(NamedElementCollection<ParameterData> parameters)
        {
            StringBuilder sb = new StringBuilder();

            int c = parameters.Count;
            if (c > 0)
            {
                for (int i = 0; i < c; i++)
                {
                    ParameterData p = parameters.Get(i);
                    if (p.Direction == ParameterDirection.Input && p.MapTo.Type == ParameterMapToType.Empty)
                    {
                        string name = p.Name;
                        if (!p.IsNullable)
                        {
                            sb.Append(String.Format("if({0}==null){{asyncResult({{'Errors':['NUL {0}']}});return;}}", name));
                        }
                        if (p.Type == ParameterTypeType.Double || p.Type == ParameterTypeType.Char)
                        {
                            sb.Append(String.Format("if({0}!=null&&{0}.length>{1}){{asyncResult( {{'Errors':['SIZ {0}']}});return;}}", name, p.Size));
                        }

                        foreach (ValidatorData vd in p.Validators)
                        {
                            IValidator v = ValidatorFactory.CreateValidator(p, vd.Name);
                            string clientValidator = v.GetClientAsyncCode(p);
                            if (!String.IsNullOrEmpty(clientValidator))
                            {
                                sb.Append(clientValidator);
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Makes the same checks as the async builder, but each failure returns the error object; a
        /// Char parameter qty of size 5 yields "if(qty!=null&amp;&amp;qty.length&gt;5) return
        /// {'Errors':['SIZ qty']};".
        /// </summary>
        static string GetJSDLSyncParameters(NamedElementCollection<ParameterData> parameters)
        {
            StringBuilder sb = new StringBuilder();

            int c = parameters.Count;
            if (c > 0)
            {
                for (int i = 0; i < c; i++)
                {
                    ParameterData p = parameters.Get(i);
                    if (p.Direction == ParameterDirection.Input && p.MapTo.Type == ParameterMapToType.Empty)
                    {
                        string name = p.Name;
                        if (!p.IsNullable)
                        {
                            sb.Append(String.Format("if({0}==null) return {{'Errors':['NUL {0}']}};", name));
                        }
                        if (p.Type == ParameterTypeType.Double || p.Type == ParameterTypeType.Char)
                        {
                            sb.Append(String.Format("if({0}!=null&&{0}.length>{1}) return {{'Errors':['SIZ {0}']}};", name, p.Size));
                        }

                        foreach (ValidatorData vd in p.Validators)
                        {
                            // A validator is created on each call from the parameter and the
                            // validator name, and empty client code is left out.
                            IValidator v = ValidatorFactory.CreateValidator(p, vd.Name);
                            string clientValidator = v.GetClientSyncCode(p);
                            if (!String.IsNullOrEmpty(clientValidator))
                            {
                                sb.Append(clientValidator);
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Joins the names with commas and no spaces; an empty list gives an empty string.
        /// </summary>
        static string GetJSDLFunctionParameterList(List<string> list)
        {
            int c = list.Count;
            if (c < 1)
            {
                return "";
            }

            StringBuilder sb = new StringBuilder(c - 1);
            sb.Append(list[0]);

            if (c > 1)
            {
                for (int i = 1; i < c; i++)
                {
                    sb.Append(",");
                    sb.Append(list[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds one assignment per name that copies it from Parameters, e.g.
        /// "x=Parameters["x"];".
        /// </summary>
        static string GetJSDLResponseParameters(List<string> list)
        {
            int c = list.Count;
            if (c < 1)
            {
                return "";
            }

            StringBuilder sb = new StringBuilder(c - 1);
            sb.AppendFormat("{0}=Parameters[\"{0}\"];", list[0]);

            if (c > 1)
            {
                for (int i = 1; i < c; i++)
                {
                    sb.AppendFormat("{0}=Parameters[\"{0}\"];", list[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds JavaScript that sets pJr to the query string. Each name is pushed as
        /// name=escape(encodeURI(value)), and the parts are joined with &amp;; with no parameters
        /// pJr is the empty string.
        /// </summary>
        private static string GetJSDLRequestParameters(List<string> list, NamedElementCollection<ParameterData> parameters)
        {
            int c = list.Count;
            StringBuilder sb = new StringBuilder();
            if (c > 0)
            {
                sb.Append("var aJr=[];");

                // Nullable parameters get an if(name!=null) guard, so a null optional argument is
                // left out of the query.
                if (parameters.Get(list[0]).IsNullable)
                {
                    sb.AppendFormat("if({0}!=null)", list[0]);
                }
                sb.AppendFormat("aJr.push(\"{0}=\"+escape(encodeURI({0})));", list[0]);

                if (c > 1)
                {
                    for (int i = 1; i < c; i++)
                    {
                        if (parameters.Get(list[i]).IsNullable)
                        {
                            sb.AppendFormat("if({0}!=null)", list[i]);
                        }
                        sb.AppendFormat("aJr.push(\"{0}=\"+escape(encodeURI({0})));", list[i]);
                    }
                }
                sb.Append("var pJr=aJr.join(\"&\");");
            }
            else
            {
                sb.Append("var pJr=\"\";");
            }
            return sb.ToString();
        }
        /// <summary>
        /// Returns the names of parameters whose direction is anything but Input.
        /// </summary>
        static List<string> GetJSDLOutputParameters(NamedElementCollection<ParameterData> parameters)
        {
            List<string> list = new List<string>();

            int c = parameters.Count;
            if (c > 0)
            {
                foreach (ParameterData p in parameters)
                {
                    if (p.Direction != ParameterDirection.Input)
                    {
                        list.Add(p.Name);
                    }
                }
            }
            return list;
        }


    }
}

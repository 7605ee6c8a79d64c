/*
 * Generates a WSDL document for one configured service provider by writing XML element by element
 * through an XmlWriter. Write lets the base class run first, then wraps the inherited StreamWriter
 * in an XmlTextWriter. GenerateWSDL declares the namespace prefixes on the root and then writes
 * the schema types, messages, port type, binding and service in that order. Each section walks the
 * same atom list and skips atoms that are not web services. An atom gets a response element, an
 * output message and output operation parts only when it is not one-way or has output parameters,
 * which keeps the sections consistent with each other.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using MS.Services.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System.IO;
using System.Xml;
using System.Web;
using System.Web.Caching;
using System.Collections.Specialized;
using SR = MS.Services.Properties.Resources;

namespace MS.Services.DefinitionGenerators
{
    /// <summary>
    /// WSDL definition generator.
    /// </summary>
    /// <remarks>This class implements specific functionalities of the WSDLDefinitionGenerator
    /// generator. This class generates the .wsdl file for the definition generator.</remarks>
    [ConfigurationElementType(typeof(WSDLDefinitionGeneratorData))]
	public class WSDLDefinitionGenerator : BaseDefinitionGenerator
	{
		public WSDLDefinitionGenerator(DefinitionGeneratorData data) : base(data) { }

		public override void Write(IBriteZaContext context, NameValueCollection parameters, string configFileName)
        {
			// Runs before the XML writer is created on the StreamWriter property that this class
			// inherits.
			base.Write(context, parameters, configFileName);

			using (XmlTextWriter writer = new XmlTextWriter(StreamWriter))
				GenerateWSDL(this.ServiceProviderData, writer);
        }

        /// <summary>
        /// Public and static, so any XmlWriter can receive the document. The method ends the
        /// document, flushes and closes the writer, so a caller cannot write anything more to it
        /// afterwards.
        /// </summary>
        public static void GenerateWSDL(ServiceProviderData data, XmlWriter writer)
        {
            writer.WriteStartDocument(false);
            // The prefixes used later in the document (wsdl, s, soap and tns) are declared on this
            // root element by the attribute writes that follow.
            writer.WriteStartElement("wsdl:definitions");
            writer.WriteAttributeString("xmlns:http", "http://schemas.xmlsoap.org/wsdl/http/");
            writer.WriteAttributeString("xmlns:soap", "http://schemas.xmlsoap.org/wsdl/soap/");
            writer.WriteAttributeString("xmlns:soap12", "http://schemas.xmlsoap.org/wsdl/soap12/");
            writer.WriteAttributeString("xmlns:s", "http://www.w3.org/2001/XMLSchema");
            writer.WriteAttributeString("xmlns:s1", "http://microsoft.com/wsdl/types/");
            writer.WriteAttributeString("xmlns:soapenc", "http://schemas.xmlsoap.org/soap/encoding/");
            // tns is bound to the provider's TargetNamespace, the same value written as
            // targetNamespace below and on the schema, so tns:Name references resolve to the
            // elements that WSDLTypes writes.
            writer.WriteAttributeString("xmlns:tns", data.TargetNamespace);
            writer.WriteAttributeString("xmlns:tm", "http://microsoft.com/wsdl/mime/textMatching/");
            writer.WriteAttributeString("xmlns:mime", "http://schemas.xmlsoap.org/wsdl/mime/");

            writer.WriteAttributeString("targetNamespace", data.TargetNamespace);
            writer.WriteAttributeString("xmlns:wsdl", "http://schemas.xmlsoap.org/wsdl/");

            // Each section refers to names defined by an earlier one: messages name schema
            // elements, port type operations name messages, the binding names the port type, and
            // the service port names the binding.
            WSDLTypes(data, writer);

            WSDLMessage(data, writer);

            WSDLPortType(data, writer);

            WSDLBinding(data, writer);

            WSDLService(data, writer);

            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Writes one schema holding a request element for each web-service atom and, when there is
        /// a reply, a matching Response element. The two final end calls close s:schema and then
        /// wsdl:types.
        /// </summary>
        private static void WSDLTypes(ServiceProviderData data, XmlWriter writer)
        {
            writer.WriteStartElement("wsdl:types");
            writer.WriteStartElement("s:schema");
            writer.WriteAttributeString("elementFormDefault", "qualified");
            writer.WriteAttributeString("attributeFormDefault", "qualified");
            writer.WriteAttributeString("targetNamespace", data.TargetNamespace);

            writer.WriteStartElement("s:import");
            writer.WriteAttributeString("namespace", "http://www.w3.org/2001/XMLSchema");
            writer.WriteEndElement();

            foreach (AtomData atom in data.Atoms)
            {
                if (!atom.IsWebService) continue;

                PrepareWSDLRequest(atom, writer);

                // This is the same condition used in WSDLMessage, WSDLPortType and WSDLBinding, so
                // a Response element exists exactly when a SoapOut message refers to it.
                if (!atom.OneWay || atom.HasOutputParameters())
                    PrepareWSDLResponse(atom, writer);
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Emits an element named after the atom with an anonymous complexType. With no input
        /// parameters the complexType stays empty; otherwise a sequence lists those parameters in
        /// collection order.
        /// </summary>
        private static void PrepareWSDLRequest(AtomData atom, XmlWriter writer)
        {
            writer.WriteStartElement("s:element");
            writer.WriteAttributeString("name", atom.Name);
            writer.WriteStartElement("s:complexType");

            if (atom.HasInputParameters())
            {
                writer.WriteStartElement("s:sequence");

                for (int i = 0; i < atom.Parameters.Count; i++)
                {
                    ParameterData parameter = atom.Parameters.Get(i);

                    // Only Input and InputOutput parameters belong in the request; Output and
                    // Return parameters go into the response.
                    if (!(parameter.Direction == ParameterDirection.Input || parameter.Direction == ParameterDirection.InputOutput))
                        continue;

                    // A parameter whose MapTo is set to a non-Empty type is left out of the
                    // schema. Unmapped parameters are exposed as required, single-occurrence
                    // elements.
                    if ((parameter.MapTo == null) || (parameter.MapTo.Type == ParameterMapToType.Empty))
                    {
                        writer.WriteStartElement("s:element");
                        writer.WriteAttributeString("minOccurs", "1");
                        writer.WriteAttributeString("maxOccurs", "1");
                        writer.WriteAttributeString("name", parameter.Name);
                        writer.WriteAttributeString("type", GetXSDType(parameter.Type));
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }

            // Closes the complexType and then the outer element; the sequence was closed above,
            // and only when it had been opened.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Builds the element named atom name plus Response. It lists output, input-output and
        /// return parameters, then adds an optional Result element when the atom is two-way and
        /// returns a data set.
        /// </summary>
        private static void PrepareWSDLResponse(AtomData atom, XmlWriter writer)
        {
            writer.WriteStartElement("s:element");
            writer.WriteAttributeString("name", atom.Name + "Response");

            writer.WriteStartElement("s:complexType");

            if (!atom.OneWay || atom.HasOutputParameters())
            {
                writer.WriteStartElement("s:sequence");

                foreach (ParameterData parameter in atom.Parameters)
                {
                    if (!(parameter.Direction == ParameterDirection.Output || parameter.Direction == ParameterDirection.InputOutput || parameter.Direction == ParameterDirection.Return))
                        continue;

                    if ((parameter.MapTo == null) || (parameter.MapTo.Type == ParameterMapToType.Empty))
                    {
                        writer.WriteStartElement("s:element");
                        writer.WriteAttributeString("minOccurs", "1");
                        writer.WriteAttributeString("maxOccurs", "1");
                        writer.WriteAttributeString("name", parameter.Name);
                        writer.WriteAttributeString("type", GetXSDType(parameter.Type));
                        writer.WriteEndElement();
                    }
                }

                // Only two-way atoms get a Result element; a one-way atom with output parameters
                // lists just those parameters.
                if (!atom.OneWay)
                {
                    if (atom.ReturnDataSet)
                    {
                        // The web service generator's own settings choose the data set format.
                        // When no such generator is configured, or the configured one is of
                        // another type so the as cast yields null, DiffGram is used.
                        WebServiceGeneratorData webServiceGeneratorData = atom.Generators.Get(SR.WebServiceGenerator) as WebServiceGeneratorData;
                        WebServiceDataSetType dataSetType;
                        if (webServiceGeneratorData == null)
                            dataSetType = WebServiceDataSetType.DiffGram;
                        else
                            dataSetType = webServiceGeneratorData.DataSetType;

                        writer.WriteStartElement("s:element");
                        writer.WriteAttributeString("minOccurs", "0");
                        writer.WriteAttributeString("maxOccurs", "1");
                        writer.WriteAttributeString("name", atom.Name + "Result");

                        writer.WriteStartElement("s:complexType");

                        // DiffGram form is a sequence holding a reference to s:schema followed by
                        // any content.
                        if (dataSetType == WebServiceDataSetType.DiffGram)
                        {
                            writer.WriteStartElement("s:sequence");
                            writer.WriteStartElement("s:element");
                            writer.WriteAttributeString("ref", "s:schema");
                            writer.WriteEndElement();
                            writer.WriteStartElement("s:any");
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                        else
                        {
                            // Other formats mark the complexType as mixed and allow any content
                            // with no schema reference. The attribute is written before the
                            // sequence because attributes can only follow the start tag.
                            writer.WriteAttributeString("mixed", "true");
                            writer.WriteStartElement("s:sequence");
                            writer.WriteStartElement("s:any");
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                        // Closes the Result complexType and then the Result element.
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                }
                // Closes the sequence opened for the response parameters.
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Maps each parameter type to an XML Schema built-in type under the s prefix; for example,
        /// Int16 gives s:short and Byte gives s:unsignedByte. Char and any value not listed fall
        /// back to s:string.
        /// </summary>
        private static string GetXSDType(ParameterTypeType type)
        {
            switch (type)
            {
                case ParameterTypeType.Boolean:
                    return "s:boolean";
                case ParameterTypeType.Binary:
                    return "s:base64Binary";
                case ParameterTypeType.Byte:
                    return "s:unsignedByte";
                case ParameterTypeType.Char:
                    return "s:string";
                case ParameterTypeType.DateTime:
                    return "s:dateTime";
                case ParameterTypeType.Decimal:
                    return "s:decimal";
                case ParameterTypeType.Double:
                    return "s:double";
                case ParameterTypeType.Float:
                    return "s:float";
                case ParameterTypeType.Int16:
                    return "s:short";
                case ParameterTypeType.Int32:
                    return "s:int";
                case ParameterTypeType.Int64:
                    return "s:long";
                case ParameterTypeType.String:
                    return "s:string";
                default:
                    return "s:string";
            }
        }

        /// <summary>
        /// Every web-service atom gets a SoapIn message whose single part points at the request
        /// element. SoapOut points at the Response element and uses the same condition that decided
        /// whether that element was written.
        /// </summary>
        private static void WSDLMessage(ServiceProviderData data, XmlWriter writer)
        {
            foreach (AtomData atom in data.Atoms)
            {
                if (!atom.IsWebService) continue;

                writer.WriteStartElement("wsdl:message");
                writer.WriteAttributeString("name", atom.Name + "SoapIn");

                writer.WriteStartElement("wsdl:part");
                writer.WriteAttributeString("name", "parameters");
                writer.WriteAttributeString("element", "tns:" + atom.Name);
                writer.WriteEndElement();
                writer.WriteEndElement();

                if (!atom.OneWay || atom.HasOutputParameters())
                {
                    writer.WriteStartElement("wsdl:message");
                    writer.WriteAttributeString("name", atom.Name + "SoapOut");
                    writer.WriteStartElement("wsdl:part");
                    writer.WriteAttributeString("name", "parameters");
                    writer.WriteAttributeString("element", "tns:" + atom.Name + "Response");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes one port type named after the service with the suffix Soap, holding an operation
        /// for each web-service atom. The output is omitted for one-way atoms without output
        /// parameters, which leaves that operation input-only.
        /// </summary>
        private static void WSDLPortType(ServiceProviderData data, XmlWriter writer)
        {
            writer.WriteStartElement("wsdl:portType");
            writer.WriteAttributeString("name", data.ServiceName + "Soap");

            foreach (AtomData atom in data.Atoms)
            {
                if (!atom.IsWebService) continue;

                writer.WriteStartElement("wsdl:operation");
                writer.WriteAttributeString("name", atom.Name);

                writer.WriteStartElement("wsdl:input");
                writer.WriteAttributeString("message", "tns:" + atom.Name + "SoapIn");
                writer.WriteEndElement();

                if (!atom.OneWay || atom.HasOutputParameters())
                {
                    writer.WriteStartElement("wsdl:output");
                    writer.WriteAttributeString("message", "tns:" + atom.Name + "SoapOut");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private static void WSDLBinding(ServiceProviderData data, XmlWriter writer)
        {
            writer.WriteStartElement("wsdl:binding");
            writer.WriteAttributeString("name", data.ServiceName + "Soap");
            // The type attribute refers to the port type written by WSDLPortType, which carries
            // the same name.
            writer.WriteAttributeString("type", "tns:" + data.ServiceName + "Soap");

            // Declares document style over the SOAP HTTP transport; each operation below repeats
            // document style and uses literal bodies.
            writer.WriteStartElement("soap:binding");
            writer.WriteAttributeString("transport", "http://schemas.xmlsoap.org/soap/http");
            writer.WriteAttributeString("style", "document");
            writer.WriteEndElement();

            foreach (AtomData atom in data.Atoms)
            {
                if (!atom.IsWebService) continue;

                writer.WriteStartElement("wsdl:operation");
                writer.WriteAttributeString("name", atom.Name);

                // Documentation is written only for a non-empty description; a null or empty
                // description skips it.
                if (atom.Description != null && atom.Description.Length > 0)
                {
                    writer.WriteStartElement("documentation");
                    writer.WriteAttributeString("xmlns", "http://schemas.xmlsoap.org/wsdl/");
                    writer.WriteString(atom.Description);
                    writer.WriteEndElement();
                }

                writer.WriteStartElement("soap:operation");
                // The soapAction is the bare atom name, with no namespace prefix added.
                writer.WriteAttributeString("soapAction", atom.Name);
                writer.WriteAttributeString("style", "document");
                writer.WriteEndElement();

                writer.WriteStartElement("wsdl:input");
                writer.WriteStartElement("soap:body");
                writer.WriteAttributeString("use", "literal");
                writer.WriteEndElement();
                writer.WriteEndElement();

                if (!atom.OneWay || atom.HasOutputParameters())
                {
                    writer.WriteStartElement("wsdl:output");
                    writer.WriteStartElement("soap:body");
                    writer.WriteAttributeString("use", "literal");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the single service with one port pointing at the binding; its documentation
        /// element is always written and always empty.
        /// </summary>
        private static void WSDLService(ServiceProviderData data, XmlWriter writer)
        {
            writer.WriteStartElement("wsdl:service");
            writer.WriteAttributeString("name", data.ServiceName);

            writer.WriteStartElement("documentation");
            writer.WriteAttributeString("xmlns", "http://schemas.xmlsoap.org/wsdl/");
            writer.WriteEndElement();

            writer.WriteStartElement("wsdl:port");
            writer.WriteAttributeString("name", data.ServiceName + "Soap");
            writer.WriteAttributeString("binding", "tns:" + data.ServiceName + "Soap");
            writer.WriteStartElement("soap:address");
            // The location is built as protocol, computer, an optional dot plus domain, a colon
            // and port, then Path, a slash, the service name and .ws. Path is placed directly
            // after the port with no separator added, so any leading slash must come from Path
            // itself. Example: Computer A, Domain B, Port 80, Path /p and ServiceName S give a
            // host of A.B and a location ending in :80/p/S.ws; with an empty Domain the host is
            // just A.
            writer.WriteAttributeString("location", string.Format("{0}://{1}{2}:{3}{4}/{5}.ws",
                                            data.Protocol,
                                            data.Computer,
                                            (data.Domain.Length > 0) ? ("." + (data.Domain)) : "",
                                            data.Port,
                                            data.Path,
                                            data.ServiceName));
            // Closes soap:address and then wsdl:port.
            writer.WriteEndElement();
            writer.WriteEndElement();

            // Closes wsdl:service, the last section before GenerateWSDL ends the document.
            writer.WriteEndElement();
        }
	}
}

/*
 * Declares an internal class whose only constructor takes an XmlTextReader.
 */
using System.Web;
using System.Xml;

namespace MS.Services.Generators.XMLRPCClasses
{
	internal class XMLRPCRequestBuilder {
        public XMLRPCRequestBuilder(XmlTextReader reader) {
        }
	}
}

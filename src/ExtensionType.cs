/*
 * Output extensions a request can name; each XmlEnum attribute fixes the member's serialized XML
 * text to its own name.
 */
using System;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace MS.Services
{
	[Serializable]
	public enum ExtensionType
	{
		[XmlEnum("JSON")]
		JSON,

		[XmlEnum("WS")]
		WS,		
		
		[XmlEnum("XLS")]
		XLS,
		
		[XmlEnum("RSS")]
		RSS,
				
		[XmlEnum("TXT")]
		TXT,
		
		[XmlEnum("HELP")]
		HELP,

		[XmlEnum("WSDL")]
		WSDL,
		
		[XmlEnum("JSDL")]
		JSDL,

		[XmlEnum("DL")]
		DL
				
	}
}

/*
 * Tests that read products through the XML executor as JSON and as REST XML, with the category
 * from the query inserted into its XPath, and that check how an unknown atom is answered in both
 * formats.
 */
using System.Net;
using System.Net.Http;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
	public class FirstJobsTests
	{
		[Fact]
		public void XmlExecutorAnswersAsJsonWithTheQueryFillingTheXPath()
		{
			string json = Host.Get("Demo.ProductsXml.json?category=fruit");
			// Each matching XML node becomes a row with a single field named XML that holds the
			// node's markup as text.
			Assert.StartsWith("{\"DataSet\":{\"Tables\":[{\"Fields\":[\"XML\"]", json);
			Assert.Contains("Apple", json);
			Assert.Contains("Pear", json);
			Assert.DoesNotContain("Baguette", json);
			Assert.Contains("\"Parameters\":{\"category\":\"fruit\"}", json);
		}

		[Fact]
		public void XmlExecutorAnswersAsRestXml()
		{
			XElement result = XElement.Parse(Host.Get("Demo.ProductsXml.rest?category=bread"));
			Assert.Equal("ProductsXml", (string)result.Attribute("Atom"));
			// In REST the same fragment is the XML attribute of Row, so it arrives escaped and is
			// read back as a string.
			string row = (string)result.Element("DataSet").Element("Table").Element("Rows").Element("Row").Attribute("XML");
			Assert.Contains("<Name>Baguette</Name>", row);
			Assert.DoesNotContain("Apple", row);
		}

		[Fact]
		public void UnknownAtomIsAnsweredThroughTheExceptionAtom()
		{
			// An unknown atom is answered by the Exception atom. REST names that atom and gives
			// the error string and the message, while JSON gives only the message under Errors.
			XElement result = XElement.Parse(Host.Get("Demo.Nothing.rest"));
			Assert.Equal("Exception", (string)result.Attribute("Atom"));
			Assert.Equal("Atom Not Found", (string)result.Element("Error").Element("ErrorString"));
			Assert.Contains("'Nothing'", (string)result.Element("Error").Element("Message"));

			string json = Host.Get("Demo.Nothing.json");
			Assert.Equal("{\"ObjectName\":\"result\",\"Errors\":[\"The atom 'Nothing' was not found in the service 'Demo'.\"]}", json);
		}
	}
}

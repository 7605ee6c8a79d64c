/*
 * Tests that request the Products and Catalog atoms in each output format and check the shape of
 * each answer: JSON, REST, RSS, text, Excel, SOAP, XML-RPC and a custom CSV generator. SOAP and
 * XML-RPC calls are posted as hand-built XML through the two helpers. Two tests drive the JSON and
 * XML-RPC writers directly, and the last ones check how errors, an unknown service and PUT are
 * answered.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using MS.Services.Generators.JSONClasses;
using MS.Services.Generators.XMLRPCClasses;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each format of the Products and Catalog atoms (GetProducts: the rows of a category and their count as OUT total).
	/// </summary>
	public class FormatsTests
	{
		/// <summary>
		/// The SOAP 1.1 envelope namespace, used both to build requests and to find the Fault
		/// element in answers.
		/// </summary>
		const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";

		static HttpResponseMessage SoapCall(string action, string body)
		{
			// The SOAPAction header goes to Host.Send as a name/value pair and is quoted, as SOAP
			// 1.1 writes it.
			return Host.Send(HttpMethod.Post, "Demo.ws", "<?xml version=\"1.0\"?><soap:Envelope xmlns:soap=\"" + Soap + "\"><soap:Body>" + body + "</soap:Body></soap:Envelope>",
				"text/xml", "SOAPAction", "\"" + action + "\"");
		}

		static XElement XmlRpcCall(string method, params string[] values)
		{
			// Each value becomes a string parameter in the order given, and the service maps them
			// to the atom's parameters by position. Values go in without XML escaping, so they
			// must not contain markup characters.
			string parameters = string.Concat(values.Select(v => "<param><value><string>" + v + "</string></value></param>"));
			return XElement.Parse(Host.Text(Host.Send(HttpMethod.Post, "Demo.xmlrpc",
				"<?xml version=\"1.0\"?><methodCall><methodName>" + method + "</methodName><params>" + parameters + "</params></methodCall>", "text/xml")));
		}

		[Fact]
		public void JsonWritesRecordsOrMappedObjects()
		{
			// In the Records form, id is a JSON number while price stays a string.
			Assert.Equal("{\"DataSet\":{\"Tables\":[{\"Fields\":[\"id\",\"name\",\"price\"],\"Records\":[[1,\"Apple\",\"1.20\"],[2,\"Pear\",\"0.90\"],[3,\"Plum\",\"2.50\"]]}]},\"Parameters\":{\"category\":\"fruit\",\"total\":\"3\"},\"ObjectName\":\"result\"}",
				Host.Get("Demo.Products.json?category=fruit"));
			// The mapped Items form of Catalog writes every value as a string, including id.
			Assert.StartsWith("{\"DataSet\":{\"Tables\":[{\"Items\":[{\"id\":\"4\",\"name\":\"Baguette\",\"price\":\"2.10\"},{\"id\":\"5\"", Host.Get("Demo.Catalog.json?category=bread"));
			Assert.Contains("\"Records\":[[\"a\\u003eb\",\"none\"]]", Host.Get("Demo.Echo.json?first=a%3Eb"));
		}

		[Fact]
		public void JsonNumbersAndBooleansAreJsonLiteralsInAnyCulture()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// The de-DE culture writes 1.5 as "1,5". Switching to it checks that numbers are
			// written with the invariant decimal point.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				var text = new StringWriter();
				var json = new JSONTextWriter(text);
				json.WriteStartDocument("", false);
				json.WriteStartArray("a");
				json.WriteValue(1.5);
				// JSONUtility.GetValue(true) gives the literal true, which is written raw into the
				// array without quotes.
				json.WriteRawElement(JSONUtility.GetValue(true));
				json.WriteEndArray();
				json.WriteProperty("d", 2.5);
				json.WriteEndDocument();
				Assert.Equal("{\"a\":[1.5,true],\"d\":2.5}", text.ToString());
			}
			finally
			{
				// The culture is restored in finally, so later code on this thread is not left in
				// de-DE when an assertion fails.
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void RestWritesRowsAndOutputParametersOrTheirXsltTransform()
		{
			XElement result = XElement.Parse(Host.Get("Demo.Products.rest?category=fruit"));
			// REST writes one Row per record, with each column as an attribute, and writes OUT
			// parameters under ReturnedParameters.
			Assert.Equal(new[] { "Apple", "Pear", "Plum" }, result.Descendants("Row").Select(r => (string)r.Attribute("name")));
			Assert.Equal("3", (string)result.Element("ReturnedParameters").Element("total"));

			// Catalog's REST answer goes through an XSLT transform, so it arrives as an HTML page
			// instead of XML.
			HttpResponseMessage page = Host.Send(HttpMethod.Get, "Demo.Catalog.rest?category=bread");
			Assert.Equal("text/html", page.Content.Headers.ContentType.MediaType);
			Assert.Equal("<html><body><h1>Catalog</h1><ul><li>Baguette (2.10)</li><li>Rye (3.40)</li></ul></body></html>", Host.Text(page));
		}

		[Fact]
		public void RssWritesAnItemForEachRowThroughTheFieldMappings()
		{
			XElement channel = XElement.Parse(Host.Get("Demo.Products.rss?category=bread")).Element("channel");
			Assert.Equal("Demo products", (string)channel.Element("title"));
			var items = channel.Elements("item").ToList();
			Assert.Equal(new[] { "Baguette", "Rye" }, items.Select(i => (string)i.Element("title")));
			// The item link is built from the row's id, here 5 for Rye. The description joins name
			// and price with no separator, giving "Rye3.40".
			Assert.Equal("http://127.0.0.1:8080/product/5", (string)items[1].Element("link"));
			Assert.Equal("Rye3.40", (string)items[1].Element("description"));
		}

		[Fact]
		public void TextUsesTheConfiguredSeparators()
		{
			// Traced from the expected text: "#" opens the table, each row starts with "|" and
			// each field with ";", and "=" starts the parameters, written as name and value pairs
			// in the same way.
			Assert.Equal("#|;id;name;price|;4;Baguette;2.10|;5;Rye;3.40=|;category;bread|;total;2", Host.Get("Demo.Products.txt?category=bread"));
		}

		[Fact]
		public void ExcelWritesSpreadsheetMlWithContentDisposition()
		{
			HttpResponseMessage response = Host.Send(HttpMethod.Get, "Demo.Products.xls?category=bread");
			// The file name is the atom name plus .xls, and inline lets a browser show the sheet
			// instead of saving it.
			Assert.Equal("inline; filename=Products.xls", response.Content.Headers.ContentDisposition.ToString());
			XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
			XElement book = XElement.Parse(Host.Text(response));
			// Cell values are the text of the SpreadsheetML Data elements, so the test checks the
			// row values and not the sheet layout.
			var cells = book.Descendants(ss + "Data").Select(d => d.Value).ToList();
			Assert.Contains("Baguette", cells);
			Assert.Contains("Rye", cells);
		}

		[Fact]
		public void WebServiceAnswersASoapCallInBothDataSetForms()
		{
			XNamespace m = "http://127.0.0.1/Demo/";
			XElement diffgram = XElement.Parse(Host.Text(SoapCall("Products", "<Products xmlns=\"http://127.0.0.1/Demo/\"><category>bread</category></Products>")));
			// Products answers with a diffgram DataSet. Its OUT parameter total is a separate
			// element of ProductsResponse.
			XElement response = diffgram.Descendants(m + "ProductsResponse").Single();
			Assert.Equal("2", (string)response.Element(m + "total"));
			Assert.NotNull(response.Descendants(XName.Get("diffgram", "urn:schemas-microsoft-com:xml-diffgram-v1")).SingleOrDefault());
			Assert.Equal(new[] { "Baguette", "Rye" }, response.Descendants(m + "name").Select(n => n.Value));

			XElement plain = XElement.Parse(Host.Text(SoapCall("Catalog", "<Catalog xmlns=\"http://127.0.0.1/Demo/\"><category>fruit</category></Catalog>")));
			XElement result = plain.Descendants(m + "CatalogResult").Single();
			// Catalog answers with a plain DataSet whose only child is NewDataSet, holding one
			// Table element per row: three for fruit.
			Assert.Equal("NewDataSet", result.Elements().Single().Name.LocalName);
			Assert.Equal(3, result.Descendants(m + "Table").Count());

			// The request declares an internal entity in a DTD. The service answers with an XML
			// Parse Error page instead of expanding &c; into bread.
			HttpResponseMessage declared = Host.Send(HttpMethod.Post, "Demo.ws", "<?xml version=\"1.0\"?><!DOCTYPE e [<!ENTITY c \"bread\">]><soap:Envelope xmlns:soap=\"" + Soap
				+ "\"><soap:Body><Products xmlns=\"http://127.0.0.1/Demo/\"><category>&c;</category></Products></soap:Body></soap:Envelope>", "text/xml", "SOAPAction", "\"Products\"");
			Assert.Contains("<h1>XML Parse Error</h1>", Host.Text(declared));
		}

		[Fact]
		public void XmlRpcMapsValuesInOrderAndWritesTheIntTypeAndOutputParameters()
		{
			XElement echo = XmlRpcCall("Echo", "one", "two");
			Assert.Equal(new[] { "one", "two" }, echo.Descendants("member").First(e => (string)e.Element("name") == "Records").Descendants("string").Select(s => s.Value));

			XElement products = XmlRpcCall("Products", "bread");
			Assert.Equal(new[] { "4", "5" }, products.Descendants("int").Select(i => i.Value));
			XElement root = products.Element("params").Element("param").Element("value").Elements().Single();
			Assert.Equal("struct", root.Name.LocalName);
			// The reply's root struct has DataSet first and Parameters second. The Parameters
			// member holds a struct whose only member is total.
			Assert.Equal(new[] { "DataSet", "Parameters" }, root.Elements("member").Select(m => (string)m.Element("name")));
			Assert.Equal(new[] { "Parameters", "total" }, root.Elements("member").Last().Descendants("name").Select(n => n.Value));
			// Catalog writes the same ids as i4, while Products writes int.
			Assert.Equal(new[] { "4", "5" }, XmlRpcCall("Catalog", "bread").Descendants("i4").Select(i => i.Value));
		}

		[Fact]
		public void XmlRpcWritesBooleansAsOneOrZeroAndAnyArray()
		{
			var text = new StringWriter();
			var rpc = new XMLRPCTextWriter(new XmlTextWriter(text));
			// A boolean is written as 1 or 0. An array of long is written as string values inside
			// array/data.
			rpc.WriteSimpleObject(true);
			rpc.WriteSimpleObject(new long[] { 7 });
			rpc.Flush();
			Assert.Equal("<boolean>1</boolean><array><data><value><string>7</string></value></data></array>", text.ToString());
		}

		[Fact]
		public void CustomGeneratorIsReadAsCustomGeneratorDataWithItsOwnAttributes()
		{
			HttpResponseMessage response = Host.Send(HttpMethod.Get, "Demo.Products.csv?category=bread");
			Assert.Equal("text/csv", response.Content.Headers.ContentType.MediaType);
			// The \r characters are removed so the comparison holds whether the generator ends
			// lines with CRLF or LF.
			Assert.Equal("4,Baguette,2.10\n5,Rye,3.40\n", Host.Text(response).Replace("\r", ""));
		}

		[Fact]
		public void ErrorsAreAnsweredInEachFormatThroughTheExceptionAtom()
		{
			const string missing = "The parameter 'category' is not valid: The parameter can not be null.";
			// The same missing-parameter error is written in each format: in JSON under Errors, in
			// REST with error code E119, in RSS as an item description, in text after "|;" and in
			// Excel somewhere in the sheet.
			Assert.Equal("{\"ObjectName\":\"result\",\"Errors\":[\"" + missing + "\"]}", Host.Get("Demo.Products.json"));
			XElement rest = XElement.Parse(Host.Get("Demo.Products.rest"));
			Assert.Equal("E119", (string)rest.Element("Error").Element("ErrorCode"));
			Assert.Equal(missing, (string)XElement.Parse(Host.Get("Demo.Products.rss")).Descendants("item").Single().Element("description"));
			Assert.Equal("|;" + missing, Host.Get("Demo.Products.txt"));
			Assert.Contains(missing, Host.Get("Demo.Products.xls"));
			// The custom CSV generator writes an error as the row "error,message". Trim removes
			// the line ending.
			Assert.Equal("error,The atom 'Nothing' was not found in the service 'Demo'.", Host.Get("Demo.Nothing.csv").Trim());

			// SOAP reports an unknown atom as a Fault whose faultstring is the error string.
			// XML-RPC reports it as a fault holding the message.
			XElement fault = XElement.Parse(Host.Text(SoapCall("Nothing", "<Nothing/>"))).Descendants(XName.Get("Fault", Soap)).Single();
			Assert.Equal("Atom Not Found", (string)fault.Element("faultstring"));
			XElement rpcFault = XmlRpcCall("Nothing").Element("fault");
			Assert.Contains("The atom 'Nothing' was not found", rpcFault.Descendants("string").Single().Value);
		}

		[Fact]
		public void UnknownServiceGetsTheHtmlErrorPageAndPutGets405()
		{
			// When the service itself is unknown, no Exception atom can answer, so an HTML page is
			// sent with the error in the reason phrase.
			HttpResponseMessage page = Host.Send(HttpMethod.Get, "Nobody.Products.json");
			Assert.Equal("text/html", page.Content.Headers.ContentType.MediaType);
			Assert.Equal("Service Not Found", page.ReasonPhrase);
			Assert.Contains("The service &#39;Nobody&#39; was not found.", Host.Text(page));

			HttpResponseMessage put = Host.Send(HttpMethod.Put, "Demo.Products.json", "x");
			Assert.Equal(HttpStatusCode.MethodNotAllowed, put.StatusCode);
		}
	}
}

using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using MS.Services.Configuration;
using MS.Services.Validators;
using Xunit;

namespace Tests
{
	/// <summary>
	/// SERVICE.dl?LANG=X answered by the service's definition generator X.
	/// </summary>
	public class DescriptionTests
	{
		[Fact]
		public void WsdlDescribesTheWebServiceAtomsAtTheServiceAddress()
		{
			XNamespace wsdl = "http://schemas.xmlsoap.org/wsdl/", soap = "http://schemas.xmlsoap.org/wsdl/soap/";
			XElement definitions = XElement.Parse(Host.Get("Demo.dl?LANG=WSDL"));
			// The names of the operations in the WSDL binding. Echo must be absent, so atoms that
			// are not offered as web-service calls get no operation.
			var operations = definitions.Element(wsdl + "binding").Elements(wsdl + "operation").Select(o => (string)o.Attribute("name")).ToList();
			Assert.Contains("Products", operations);
			Assert.Contains("Catalog", operations);
			Assert.DoesNotContain("Echo", operations);
			Assert.Equal("http://127.0.0.1:8080/Demo.ws", (string)definitions.Descendants(soap + "address").Single().Attribute("location"));
			XNamespace s = "http://www.w3.org/2001/XMLSchema";
			// The schema element for the Products request must hold exactly one child element, its
			// category parameter; Single throws if there are more.
			XElement products = definitions.Descendants(s + "element").First(e => (string)e.Attribute("name") == "Products");
			Assert.Equal("category", (string)products.Descendants(s + "element").Single().Attribute("name"));
		}

		[Fact]
		public void JsdlWritesSyncAndAsyncCallsForTheJsonAtoms()
		{
			string proxy = Host.Get("Demo.dl?LANG=JSDL");
			// The proxy is a JavaScript object literal. It opens with NotifyFunc, UseCache and
			// Cache, followed by a synchronous function for each JSON atom, named after the atom
			// and taking its parameters.
			Assert.StartsWith("{NotifyFunc:null,UseCache:true,Cache:null,\"Products\":function(category){", proxy);
			// The Async variant takes the atom's parameters plus an asyncResult callback.
			Assert.Contains("\"EchoAsync\":function(first,second, asyncResult){", proxy);
			Assert.Contains("\"/Demo.Catalog.json\",\"POST\"", proxy);
			// The Exception atom gets no function in the proxy.
			Assert.DoesNotContain("\"Exception\"", proxy);
			// Validator checks run in the order range maximum, range minimum, then regular
			// expression. Each returns an Errors array whose text starts with MAX, MIN or REG and
			// the parameter name.
			Assert.Contains("\"Checked\":function(n,code,color,shade,product){if(n>10) return {'Errors':['MAX n']};if(n<1) return {'Errors':['MIN n']};"
				+ "if(!(new RegExp('^[A-Z]{3}$','g')).test(code)) return {'Errors':['REG code']};", proxy);
		}

		[Fact]
		public void AsdlWritesTheActionScriptProxy()
		{
			string proxy = Host.Get("Demo.dl?LANG=ASDL");
			Assert.Contains("public class Proxy_Demo extends MSServiceBase", proxy);
			Assert.Contains("var url : String = 'http://127.0.0.1:8080/';", proxy);
			Assert.Contains("public function Echo(asyncResult : Function, first : String, second : String, asyncState : Object = null) : void {", proxy);
			// In ActionScript, a failed check calls asyncResult with the error and returns. The
			// null check (NUL) comes before the length check (SIZ, more than 20 characters).
			Assert.Contains("if(category==null){asyncResult({'Errors':['NUL category']});return;}", proxy);
			Assert.Contains("if(category!=null&&category.length>20){asyncResult( {'Errors':['SIZ category']});return;}", proxy);
			// Login is written with Name and Password only, without the asyncResult parameter the
			// atom functions take.
			Assert.Contains("public function Login(Name : String, Password : String) : void {", proxy);
		}

		[Fact]
		public void HelpDescribesTheServiceAndOneAtom()
		{
			string service = Host.Get("Demo.dl?LANG=HELP");
			Assert.Contains("<title>Help for: Demo</title>", service);
			Assert.Contains("<a href=\"Demo.dl?LANG=WSDL\">WSDL</a>", service);
			Assert.Contains("XSLT</a></b><font color=\"#000000\">: The service page: {service}, its atoms and their parameters (text/html)", service);
			string atom = Host.Get("Demo.dl?LANG=HELP&ATOM=Products");
			Assert.Contains("<title>Help for: Demo.Products</title>", atom);
			Assert.Contains("Products of a category, from the GetProducts procedure", atom);
			string validators = Host.Get("Demo.dl?LANG=HELP&ATOM=Checked");
			// The help page HTML-escapes "->" as "-&gt;". The range validator lists its bounds 1
			// and 10, and the XML validator only its kind.
			Assert.Contains("<b>Name: </b>range -&gt; &nbsp;&nbsp;<b>Minimum value:</b> 1&nbsp;&nbsp;<b>Maximum value:</b> 10", validators);
			Assert.Contains("<b>Name: </b>catalog -&gt; XML Validator.", validators);
		}

		[Fact]
		public void ClientChecksKeepTheRegularExpressionAsConfigured()
		{
			var validator = new RegExpValidator(new RegExpValidatorData("digits") { RegExp = @"^\d+$", RegExpOptions = RegexOptions.None });
			// The expected text is a verbatim string, so it holds two backslashes. The configured
			// ^\d+$ comes out as '^\\d+$' inside the single-quoted JavaScript string, which
			// JavaScript reads back as ^\d+$. The 'g' flag is added even though RegexOptions is
			// None.
			Assert.Equal(@"if(!(new RegExp('^\\d+$','g')).test(code)) return {'Errors':['REG code']};", validator.GetClientSyncCode(new ParameterData("code")));
		}

		[Fact]
		public void XsltTransformsTheConfigurationWithTheQueryAsParameters()
		{
			// The query's atom=Echo is passed to the stylesheet as a parameter, so the page lists
			// only the Echo atom and its parameters.
			HttpResponseMessage response = Host.Send(HttpMethod.Get, "Demo.dl?LANG=XSLT&atom=Echo");
			Assert.Equal("text/html", response.Content.Headers.ContentType.MediaType);
			Assert.Equal("<html><body><h1>Demo: Demo service</h1><ul><li>Echo (first, second)</li></ul></body></html>", Host.Text(response));
		}

		[Fact]
		public void MissingOrUnknownLanguageAnswersDefinitionGeneratorNotFound()
		{
			// With no LANG at all, the failure is reported in the HTTP reason phrase.
			HttpResponseMessage missing = Host.Send(HttpMethod.Get, "Demo.dl");
			Assert.Equal("Definition Generator Not Found", missing.ReasonPhrase);
			// The lower-case "pdf" is reported as 'PDF', so the language is upper-cased before the
			// lookup. The apostrophes are HTML-encoded as &#39;.
			Assert.Contains("The service &#39;Demo&#39; has no definition generator &#39;PDF&#39;.", Host.Get("Demo.dl?LANG=pdf"));
		}
	}
}

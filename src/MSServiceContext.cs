using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web;
using System.Xml;

using MS.Services.Compression;
using MS.Services.Properties;

using YB.EnterpriseLibrary.XSLTManager;

namespace MS.Services
{
	/// <summary>
	/// BriteZa HttpContext
	/// </summary>
	public class MSServiceContext : IBriteZaContext
	{
		/// <summary>
		/// Authentication info from an IAuthorizationInfo object
		/// </summary>
		public IAuthorizationInfo AuthorizationInfo
		{
			get { return authorizationInfo; }
		}

		/// <summary>
		/// Public interface to the ContextParameters object
		/// </summary>
		public IParameters Parameters
		{
			get { return parameters; }
		}

		/// <summary>
		/// Public interface to the IMSServiceProvider object
		/// </summary>
		public IMSServiceProvider ServiceProvider
		{
			get { return serviceProvider; }
		}

		/// <summary>
		/// The extension from the HTTP Request
		/// </summary>
		public string Extension
		{
			get { return extension; }
		}

		/// <summary>
		/// The Service Name from the HTTP Request
		/// </summary>
		public string ServiceName
		{
			get { return serviceName; }
		}

		/// <summary>
		/// The Atom Name from the HTTP Request
		/// </summary>
		public string AtomName
		{
			get { return fileName; }
		}

		/// <summary>
		/// The Encoding to be used in the input and output streams
		/// </summary>
		public Encoding Encoding
		{
			// Request and response share the request's content encoding.
			get { return httpContext.Request.ContentEncoding; }
		}

		/// <summary>
		/// A stream used as base for all writers
		/// </summary>
		public Stream BaseStream
		{
			get { return stream; }
			set { stream = value; }
		}

		/// <summary>
		/// The cacheManagerName property.
		/// </summary>
		public string CacheName
		{
			get { return serviceProvider.CacheManagerName; }
		}

		/// <summary>
		/// Splits the path into service, atom and extension. "/app/Orders.GetList.XML" gives
		/// service "Orders", atom "GetList", extension "XML". "/app/GetList.XML" uses the default
		/// service, and "/app/Orders.DL" asks for the Orders definition.
		/// </summary>
		public MSServiceContext(HttpContext context)
		{
			this.httpContext = context;
			encoding = context.Request.ContentEncoding;
			stream = httpContext.Response.OutputStream;

			// Buffering is needed because the error paths later clear both headers and body.
			context.Response.BufferOutput = true; // Buffer the response

			#region Set RequestMethod
			switch (context.Request.HttpMethod.ToUpper())
			{
				case "GET":
					this.requestMethod = RequestMethod.Get;
					break;
				case "POST":
					this.requestMethod = RequestMethod.Post;
					break;
				default:
					// Response.End aborts the thread, so the rest of the constructor does not run.
					Error(405, "Method Not Allowed", "Request Method not supported!");
					context.Response.Flush();
					context.Response.End();
					return;
			}
			#endregion

			string rawURL = context.Request.Path;
			int lastSlash = rawURL.LastIndexOf('/');
			if (lastSlash >= 0)
			{
				fileName = rawURL.Substring(lastSlash + 1);
				lastSlash = fileName.LastIndexOf(".");
				// A last segment with no dot leaves fileName empty, and the setup block below is
				// skipped.
				if (lastSlash >= 0)
				{
					extension = fileName.Substring(lastSlash + 1);
					fileName = fileName.Substring(0, lastSlash);
				}
				else fileName = "";
			}
			// Only a path with both a name and an extension gets a service provider.
			if (fileName.Length > 0 && extension.Length > 0)
			{
				dl = false;
				extension = extension.ToUpper();

				if (extension == "DL")
				{
					serviceName = fileName;
					dl = true;
				}
				else
				{
					// The index must be greater than 0, so a leading dot never yields an empty
					// service name.
					lastSlash = fileName.IndexOf(".");
					if (lastSlash > 0)
					{
						serviceName = fileName.Substring(0, lastSlash);
						fileName = fileName.Substring(lastSlash + 1);
					}
					else serviceName = null;

					login = (fileName.ToUpper() == Resources.UserAtom.ToUpper());
				}

				serviceProvider = BriteZaFactory.CreateServiceProvider();

				// The compression filter has to be in place before anything is written.
				if (serviceProvider.EnableCompression)
				{
					HandleCompression();
				}

				#region Handling of SOAP and XML-RPC exceptional cases
				/*
				this is an exceptional case of using default service in SOAP
				there's no way to specify the service within the request, so use the default service instead of the Atom
				and parse the atom from the SOAP Action
				 */
				if (extension == Resources.WebServiceExtension)
				{
					if (serviceName == null)
						serviceName = fileName;
					// SOAP carries the atom in the SOAPAction header, so the path's name becomes
					// the service.
					fileName = GetSoapAction();
					if (fileName == Resources.UserAtom) login = true;

					httpContext.Response.ContentType = "text/xml";

					return;
				}

				/*
				another exceptional case: XMLRPC
				also, we have to attach the XmlReader to the input stream
				*/
				if (extension == Resources.XMLRPCExtension)
				{
					if (requestMethod == RequestMethod.Post)
					{
						// The reader stays positioned after methodName, and PrepareParameters
						// continues from there to read the values. This happens only for POST.
						XmlRpcReader = XmlReader.Create(context.Request.InputStream);
						if (serviceName == null)
							serviceName = fileName;
						fileName = GetXMLRPCAction();
						if (fileName == Resources.UserAtom) login = true;
					}

					httpContext.Response.ContentType = "text/xml";

					return;
				}
				#endregion

				// Only non-SOAP, non-XML-RPC requests reach this default.
				if (serviceName == null) serviceName = serviceProvider.DefaultServiceName;
			}
		}

		/// <summary>
		/// Sets the content type of the response
		/// </summary>
		public string ContentType
		{
			set { httpContext.Response.ContentType = value; }
		}

		/// <summary>
		/// An ASP.NET API done easier
		/// </summary>
		/// <param name="minutes">The amount of minutes the browser can cache the file</param>
		public void ClientExpires(int minutes)
		{
			NoCache(minutes);
		}

		/// <summary>
		/// adding a persistent value in the ContextParameters
		/// </summary>
		/// <param name="name">Name of the Value</param>
		/// <param name="value">Value of the Value</param>
		public void AddPersistentValue(string name, string value)
		{
			httpContext.Response.Cookies.Add(CreateCookie(name, value));
		}

		/// <summary>
		/// adding an environment value in the ContextParameters
		/// </summary>
		/// <param name="name">Name of the Value</param>
		/// <param name="value">Value of the Value</param>
		public void AddEnvironmentValue(string name, string value)
		{
			httpContext.Response.AppendHeader(name, value);
		}

		/// <summary>
		/// The process to be executed
		/// </summary>
		public void Process()
		{
			try
			{
				// 0- is it a "LOGOUT" request?
				if (login && httpContext.Request["LOGOUT"] != null)
				{
					//remove the cookie
					NoCache(0);
					HttpCookie cookie = CreateCookie(Resources.CookieName, "");
					cookie.Expires = DateTime.Now.AddDays(-1.0);
					httpContext.Response.Cookies.Add(cookie);
					return;
				}

				serviceProvider.Service = serviceName;

				#region Return the service WSDL or MSD
				// A definition request is answered before any parameters are read or any
				// authentication is done. A missing language becomes "".
				if (dl)
				{
					string language = httpContext.Request.QueryString[Resources.DefinitionLanguageType];
					if (language == null) language = "";
					language = language.ToUpper();
					IDefinitionGenerator generator = serviceProvider.GetDefinitionGenerator(language);

					httpContext.Response.ContentType = generator.MimeType;
					generator.Write(this, httpContext.Request.QueryString, httpContext.Server.MapPath("~/web.config"));

					return;
				}
				#endregion

				// Parameters must exist before the ticket and the credentials are read from them.
				PrepareParameters();

				#region Processing the request
				try
				{
					/* new! Will try to open the file as an XLS */
					if (extension == "XLS")
						httpContext.Response.AppendHeader("Content-Disposition", "inline; filename=" + fileName + ".xls");

					// Search the ticket
					string ticket = SeekTicket(parameters, Resources.CookieName);
					// This may add a new machine id cookie to the response.
					string machineId = GetMachineId();
					string authorization = httpContext.Request.Headers["Authorization"];

					// Check if the login is necessary
					if (login)
					{
						string userName = null, passwd = null;

						// get username and password from content or query string
						if (requestMethod == RequestMethod.Post && extension == Resources.XMLRPCExtension)
						{
							userName = parameters.ParameterCollection["P0"];
							passwd = parameters.ParameterCollection["P1"];
						}
						else
						{
							userName = parameters.ParameterCollection["NAME"];
							passwd = parameters.ParameterCollection["PASSWORD"];
						}
														
						// When credentials are missing, the Basic Authorization header is used.
						// Without that header the client gets a 401.
						if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(passwd))
						{
							if (!string.IsNullOrEmpty(authorization))
							{
								// Use HTTP authentication information
								string[] authInfo = GetHttpAuthorizationInfo(authorization);
								userName = authInfo[0];
								passwd = authInfo[1];
							}
							else
							{
								// Request credential
								throw new AuthorizationRequiredException(401, null);
							}
						}
                    
						// After a login only the ticket is returned, and the requested atom is not
						// executed.
						serviceProvider.Atom = Resources.UserAtom;
						authorizationInfo = new AuthorizationInfo(this, userName, passwd, machineId);
						serviceProvider.Login(this);
						
						ticket = authorizationInfo.GetTicket();
						NoCache(0);
						httpContext.Response.Cookies.Add(CreateCookie(Resources.CookieName, ticket));
						this.serviceProvider.WriteTicket(this, ticket);
						return;
					}
					else // try first with ticket to avoid database connection pool
						if (ticket.Length > 0 || string.IsNullOrEmpty(authorization))
					{
						authorizationInfo = new AuthorizationInfo(this, ticket, machineId);
					}
					else
					{
						// request is authenticated with an http header, so use it
						string[] authInfo = GetHttpAuthorizationInfo(authorization);
						authorizationInfo = new AuthorizationInfo(this, authInfo[0], authInfo[1], machineId);
						serviceProvider.Login(this);
						ticket = authorizationInfo.GetTicket();
						httpContext.Response.Cookies.Add(CreateCookie(Resources.CookieName, ticket));
					}

					if (authorizationInfo.Authorized)
					{
						// User credentials are added only when authorized, but MachineId is always
						// added.
						parameters.CredentialCollection.Add(CredentialValue.UserName.ToString(), authorizationInfo.UserName);
						parameters.CredentialCollection.Add(CredentialValue.Password.ToString(), authorizationInfo.Password);
						foreach (System.Collections.DictionaryEntry de in authorizationInfo.CredentialData)
						{
							parameters.CredentialCollection.Add((string)de.Key, (string)de.Value);
						}
					}
					parameters.CredentialCollection.Add("MachineId", authorizationInfo.MachineId);

					serviceProvider.Atom = fileName;
					serviceProvider.Execute(this);
				}
				catch(Exception ex)
				{
					/* no compression now */
					try { httpContext.Response.Filter = null; }
					catch { }
					httpContext.Response.Clear();
					httpContext.Response.ClearHeaders();
					NoCache(0);

					// A 401 also expires the ticket cookie and sets the status. The provider still
					// writes the error body.
					if (ex is BriteZaException && (ex as BriteZaException).Status == 401)
					{
						NotAuthorized();
					}

					serviceProvider.WriteException(this, ex);
					httpContext.Response.Flush();
				}
				#endregion
			}
			catch (BriteZaException msex)
			{
				try { httpContext.Response.Filter = null; }
				catch { }
				// This catches failures from logout, the definition request, parameter preparation
				// and the inner error handler.
				if (msex.Status == 401 && msex.Id == Resources.AuthorizationRequiredExceptionID)
				{
					NotAuthorized();
				}
				else Error(msex.Status, msex.StatusText, msex.Message);
			}
			catch (Exception ex)
			{
				Error(500, "General Server Error", ex.Message);
			}
			finally
			{
				// The response always ends here, including after an error.
				httpContext.Response.End();
			}
		}
		/// <summary>
		/// Anavailable 401 error
		/// </summary>
		private void NotAuthorized()
		{
			// The Basic challenge header is sent only when the provider enables basic
			// authentication.
			httpContext.Response.Clear();
			httpContext.Response.ClearHeaders();
			NoCache(0);
			//remove the cookie
			HttpCookie cookie = CreateCookie(Resources.CookieName, "");				
			cookie.Expires = DateTime.Now.AddDays(-1.0);
			httpContext.Response.Cookies.Add(cookie);						
			httpContext.Response.StatusCode = 401;
			if(serviceProvider.UseBasicAuthentication)
				httpContext.Response.AppendHeader("WWW-Authenticate", "Basic realm=\"User Credentials\"");
		}
		/// <summary>
		/// Seek for a ticket in the ContextParameters
		/// </summary>
		/// <returns>the ticket found</returns>
		private string SeekTicket(IParameters parameters, string name)
		{
			// Lookup order is request parameters, then cookies, then server variables. Empty
			// values skip to the next source. The result is never null.
			string ticket = parameters.ParameterCollection[name];
			if ((ticket == null) || (ticket.Length == 0))
			{
				ticket = parameters.PersistentCollection[name];
				if ((ticket == null || (ticket.Length == 0)))
				{
					ticket = parameters.EnvironmentCollection[name];
					if (ticket == null)
					{
						return "";
					}
				}
			}
			return ticket;
		}

		/// <summary>
		/// Gets machine Id (Browser) from cookie or generates a new one
		/// </summary>
		/// <returns></returns>
		private string GetMachineId()
		{
			//retrieve cookie
			HttpCookie machineIdCookie = httpContext.Request.Cookies[Resources.MachineKeyCookieName];
			string machineId;
			if ((machineIdCookie != null) && (!string.IsNullOrEmpty(machineIdCookie.Value)))
			{
				//cookie found
				machineId = machineIdCookie.Value;
			}
			else
			{
				// Generate MachineId
				machineId = System.Guid.NewGuid().ToString("N");
				//add cookie to response
				machineIdCookie = CreateCookie(Resources.MachineKeyCookieName, machineId);
				//expires in 10 years time?
				machineIdCookie.Expires = DateTime.Now.AddYears(10);
				httpContext.Response.Cookies.Add(machineIdCookie);
			}
			return machineId;
		}

		/// <summary>
		/// Writes the HTTP error to the response
		/// </summary>
		/// <param name="statusCode">Short error description</param>
		/// <param name="statusDescription">Longer error description</param>
		/// <param name="message">The error message. Be nice!</param>
		private void Error(int statusCode, string statusDescription, string message)
		{
			HttpResponse response = httpContext.Response;
			// Failures while removing the filter are ignored. Both the description and the message
			// are HTML-encoded.
			try { response.Filter = null; }
			catch { }
			response.Clear();
			response.ClearHeaders();
			NoCache(0);
			response.StatusCode = statusCode;
			response.StatusDescription = statusDescription;
			response.AppendHeader("Connection", "close");
			response.ContentType = "text/html";
			response.Write(String.Format(Resources.ContextErrorMessageHTML, "Error!", HttpUtility.HtmlEncode(statusDescription), HttpUtility.HtmlEncode(message)));
		}

		/// <summary>
		/// Handles response compression
		/// </summary>
		private void HandleCompression()
		{
			string acceptEncoding = httpContext.Request.Headers["Accept-Encoding"];
			if(acceptEncoding != null)
			{
				HttpCompressingFilter compressingFilter = null;
                acceptEncoding = acceptEncoding.ToLower();
				// gzip wins when both encodings are listed. The filter wraps whatever filter is
				// already set.
				if(acceptEncoding.IndexOf("gzip") >= 0)
				{
					compressingFilter = new GZipFilter(httpContext.Response.Filter);
				} else if(acceptEncoding.IndexOf("deflate") >= 0)
				{
					compressingFilter = new DeflateFilter(httpContext.Response.Filter, CompressionLevels.Normal);
				}
				if(compressingFilter != null)
				{
					httpContext.Response.Filter = compressingFilter;
					httpContext.Response.AppendHeader("Content-Encoding", compressingFilter.NameOfContentEncoding);
				}
			}
		}

		private void NoCache(int expires)
		{
			// Adding the version header
			httpContext.Response.AppendHeader("X-BriteZa", "1.0");

			// XLS responses are always private and already expired, whatever value is passed.
			if (extension == "XLS") // NO CACHE IF IS XLS
			{
				httpContext.Response.Cache.SetCacheability(HttpCacheability.Private);
				httpContext.Response.Cache.SetExpires(DateTime.Now.AddSeconds(-1));
				return;
			}

			// Zero or less disables caching. For example, 5 lets the browser keep the response
			// privately for five minutes.
			if (expires < 1)
			{
				httpContext.Response.Cache.SetExpires(DateTime.Now.AddMinutes(-1));
				httpContext.Response.Cache.SetCacheability(HttpCacheability.NoCache);
				httpContext.Response.Cache.SetAllowResponseInBrowserHistory(true);
			}
			else
			{
				httpContext.Response.Cache.SetExpires(DateTime.Now.AddMinutes(expires));
				httpContext.Response.Cache.SetCacheability(HttpCacheability.Private);
			}
		}

		/// <summary>
		/// Gets username, password from HTTP Authorization header
		/// </summary>
		/// <param name="text">from Authorization header</param>
		/// <returns>string[] {UserName, Password}</returns>
		private string[] GetHttpAuthorizationInfo(string text)
		{
			// Expects exactly "Basic <base64>". The decoded UTF-8 text is split at the first
			// colon, so "user:pa:ss" gives {"user", "pa:ss"}.
			string[] result = text.Split(' ');
			if(result.Length == 2 && result[0] == "Basic")
			{
				try
				{
					string credentials = Encoding.UTF8.GetString( Convert.FromBase64String(result[1]) );
					if(credentials != null)
					{
						string[] parts = credentials.Split(new char[] {':'}, 2);
						if(parts.Length == 2) return new string[] {parts[0], parts[1]};
						else throw new InvalidTicketException("Basic-Auth", null);
					}
				}catch(Exception ex)
				{
					// This also rewraps the exception thrown just above, and any decoding failure.
					throw new InvalidTicketException("Basic - Auth2:", ex);
				}
			}
			throw new InvalidTicketException("Basic-Auth3", null);
		}

		/// <summary>
		/// Gets the SOAP Action without quotes
		/// </summary>
		/// <returns>The action if exists, otherwise the file name</returns>
		private string GetSoapAction()
		{
			string soapAction = httpContext.Request.Headers["SOAPAction"];
			if (soapAction == null) soapAction = "";
			if (soapAction.Length > 0)
			{
				// Quotes are removed only when they surround the value. A missing or empty header
				// falls back to the file name.
				if (soapAction[0] == '"' && soapAction[soapAction.Length-1] == '"')
					return soapAction.Substring(1, soapAction.Length - 2);
				else
					return soapAction;
			}
			return fileName;
		}

		/// <summary>
		/// Read the method name from an XMLRPC POST request
		/// </summary>
		/// <returns>XMLRPC Method Name </returns>
		private string GetXMLRPCAction()
		{
			// This advances the shared request reader and returns null when there is no
			// methodName.
			while (XmlRpcReader.Read())
			{
				if (XmlRpcReader.IsStartElement("methodName"))
				{
					return XmlRpcReader.ReadString();
				}
			}
			return null;
		}
			
		/// <summary>
		/// Creates an HTTP Cookie
		/// </summary>
		/// <param name="name">The cookie name</param>
		/// <param name="value">the cookie value</param>
		/// <returns>the HttpCookie object</returns>
		private HttpCookie CreateCookie(string name, string value)
		{
			return new HttpCookie(name, value);
		}

		/// <summary>
		/// Prepares a NameValueCollection object with all the parameters sent
		/// </summary>
		private void PrepareParameters()
		{
			NameValueCollection items = new NameValueCollection();

			// Parse the parameters depending on the protocol
			if (requestMethod == RequestMethod.Get) // HTTP Get
				items.Add(httpContext.Request.QueryString);
			else if (extension == Resources.XMLRPCExtension)
			{
				if (fileName == null)
					throw new XMLRPCInvalidMethodNameException("NULL", null);

				//XML-RPC
				//note: XML-RPC always has a POST method call,
				//therefore the reader has already been/is attached to the input stream
				int index = 0;
				// The text of the first element inside each value becomes P0, P1, ... in document
				// order.
				while (XmlRpcReader.Read())
				{
					if (XmlRpcReader.IsStartElement("value"))
					{
						while (XmlRpcReader.Read())
							if (XmlRpcReader.IsStartElement()) break;
						items.Add(
							"P" + index.ToString(),
							XmlRpcReader.ReadString()
							);
						index++;
					}
				}
			}
			else // HTTP Post
			{
				string contentType = httpContext.Request.ContentType;
				bool soapRequest = false;
				if (contentType != null)
				{
					// Either text/xml or application/soap+xml is parsed as SOAP.
					soapRequest = (contentType != null && contentType.IndexOf("text/xml") >= 0);
					if (!soapRequest && contentType.IndexOf("application/soap+xml") >= 0)
					{
						soapRequest = true;
					}
				}
				if (soapRequest)
					ParseSOAPParameters(items);
				else
					ProcessItems(items, (requestMethod == RequestMethod.Post) ? httpContext.Request.Form : httpContext.Request.QueryString);
			}

			//Cookies
			HttpCookieCollection cookies = httpContext.Request.Cookies;
			int numCookies = cookies.Count;
			NameValueCollection persistentItems = new NameValueCollection(numCookies);
			for (int i = 0; i < numCookies; i++)
			{
				HttpCookie cookie = cookies[i];
				// A cookie with subkeys contributes only its first value.
				if (cookie.HasKeys)
					persistentItems.Add(cookie.Name, cookie.Values[0]);
				else
					persistentItems.Add(cookie.Name, cookie.Value);
			}

			//Environment
			NameValueCollection environmentItems = httpContext.Request.ServerVariables;

			parameters = new ContextParameters(items, environmentItems, persistentItems);
		}

		/// <summary>
		/// Parses the SOAP parameters
		/// </summary>
		/// <param name="items">The NameValueCollection of parameters to fill</param>
		private void ParseSOAPParameters(NameValueCollection items)
		{
			XmlTextReader reader = new XmlTextReader(httpContext.Request.InputStream);
			// With no resolver, no external resources are fetched.
			reader.XmlResolver = null;
			// A SOAP message carries no document type declaration, so one is refused.
			reader.DtdProcessing = DtdProcessing.Prohibit;
			string prefix = "";

			try
			{
				while (reader.Read())
				{
					/* Resolve namespace prefix */
					if (reader.NamespaceURI == "http://schemas.xmlsoap.org/soap/envelope/")
					{
						prefix = reader.Prefix;
					}

					/* Search for Body tags */
					if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Body" && prefix == reader.Prefix)
					{
						/* move to next tag inside body */
						while (reader.Read())
						{
							// The atom element is matched case-insensitively. From it to the end
							// of the document, each text node is paired with the latest element
							// name.
							if (reader.NodeType == XmlNodeType.Element && reader.LocalName.ToUpper() == fileName.ToUpper())
							{
								/* move to next tag to read the parameters */
								string paramName = "", paramValue = "";
								while (reader.Read())
								{
									if (reader.NodeType == XmlNodeType.Element)
									{
										paramName = reader.LocalName;
									}
									if (reader.NodeType == XmlNodeType.Text)
									{
										paramValue = reader.Value;
										items.Add(paramName, paramValue);
									}
								}
								if (reader.EOF) break;
							}
						}
						if (reader.EOF) break;
					}
				}
			}
			catch (Exception ex)
			{
				// Every parse failure is reported at position 0,0.
				throw new XmlParseException(ex.Message, 0, 0, ex);
			}
		}

		/// <summary>
		/// Process an individual item. The data comes already unescaped
		/// </summary>
		/// <param name="items">The NameValueCollection of parameters to fill</param>
		/// <param name="coll">The origin NameValueCollection</param>
		private void ProcessItems(NameValueCollection items, NameValueCollection coll)
		{
			// A repeated key yields its values joined by commas, e.g. a=1&a=2 gives "1,2".
			for (int x = 0; x < coll.Count; x++)
			{
				items.Add(
					coll.GetKey(x),
					coll.Get(x)
					);
			}
		}

		/// <summary>
		/// The imported HTTP Context
		/// </summary>
		HttpContext httpContext;

		/// <summary>
		/// The Authorization information
		/// </summary>
		IAuthorizationInfo authorizationInfo;

		/// <summary>
		/// The ServiceProvider manager
		/// </summary>
		IMSServiceProvider serviceProvider;

		/// <summary>
		/// A name which came from the query string (fake folder) indicating the service name
		/// </summary>
		string serviceName;

		/// <summary>
		/// The filename ("X" in http://server/application/SERVICE.X?a=b&n=m)
		/// </summary>
		string fileName;

		/// <summary>
		/// The extension ("X" in http://server/application/SERVICE.X?a=b&n=m)
		/// </summary>
		string extension;

		/// <summary>
		/// True if the user wants to download the service's WSDL or MSD description
		/// </summary>
		bool dl;

		/// <summary>
		/// True if has to log in
		/// </summary>
		bool login;

		/// <summary>
		/// The request Method used
		/// </summary>
		RequestMethod requestMethod;

		/// <summary>
		/// The ContextParameters object
		/// </summary>
		ContextParameters parameters;

		/// <summary>
		/// Encoding for input and output streams
		/// </summary>
		Encoding encoding;

		/// <summary>
		/// Stream used
		/// </summary>
		Stream stream;

		/// <summary>
		/// XML-RPC Custom reader
		/// </summary>
		XmlReader XmlRpcReader = null;

	}
}

/*
 * Runs one service request from a saved ExecutionState, which is parsed from XML, read from a file
 * or passed in. The state supplies the service, atom, extension and three name-value lists, and
 * ParseState copies them into a ContextParameters and sets up credentials. Credentials come either
 * from a given plaintext string, which is encrypted into a ticket, or from a ticket found among
 * the parameters, which is decrypted. Process runs the atom through the service provider, or the
 * HELP definition generator for the DL extension, into a memory stream and leaves the UTF-8 text
 * in Output; failures become a plain-text status block. Expiry, persistent-value,
 * environment-value and content-type calls are accepted and ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;

namespace MS.Services
{
	/// <summary/>
	public class ExecutionContext : IBriteZaContext
	{
		/// <summary>
		/// Created anew in each constructor from the default configuration; Process sets its
		/// Service and Atom before running.
		/// </summary>
		IMSServiceProvider iServiceProvider;

		private IAuthorizationInfo iAuthorizationInfo;

    
    private string serviceName;
		private string atomName;
		private string extension;

    /// <summary>
    /// True when the extension is DL, which makes Process write the HELP definition instead of
    /// running the atom.
    /// </summary>
    private bool dl;
		/// <summary>
		/// True when the atom name is USER in any letter case; Process then reports an error
		/// instead of executing.
		/// </summary>
		private bool login;

		private ContextParameters parameters;
    
    private Stream stream;

		private ExecutionState state;
		private string output;

		/// <summary>
		/// Plaintext credentials accepted by ParseState, or empty when no usable ticket and
		/// credentials were found.
		/// </summary>
		private string credentialData;

		/// <summary/>
		public ExecutionContext(string xml, string credentialData)
		{
			iServiceProvider = BriteZaFactory.CreateServiceProvider();
			output = "";

			// Starts empty; ParseState replaces it only when both a ticket and credentials are
			// present.
			this.credentialData = "";

			XmlSerializer serializer = new XmlSerializer(typeof(ExecutionState));
			// ParseState reads the state's Atom, Extension and three lists without null checks, so
			// the XML must provide them.
			state = (ExecutionState)serializer.Deserialize(XmlReader.Create(new StringReader(xml)));

			ParseState(credentialData);
		}

		/// <summary/>
		public ExecutionContext(ExecutionState state, string credentialData)
		{
			iServiceProvider = BriteZaFactory.CreateServiceProvider();
			output = "";

			this.credentialData = "";

			this.state = state;
			
			ParseState(credentialData);
		}

		/// <summary/>
		public string Output
		{
			get { return output; }
		}

		/// <summary/>
		public string CredentialData
		{
			get { return credentialData; }
			// Setting re-runs ParseState with the given text, which rebuilds the parameters from
			// the state and encrypts a new ticket; a null value makes it look for a ticket among
			// the parameters instead.
			set { ParseState(value); }
		}

		/// <summary/>
		public string Xml
		{
			set
			{
				XmlSerializer serializer = new XmlSerializer(typeof(ExecutionState));
				state = (ExecutionState)serializer.Deserialize(XmlReader.Create(new StringReader(value)));
				// Passing null makes ParseState take credentials from a ticket among the new
				// state's parameters rather than keep the previous credentials.
				ParseState(null);
			}
		}

		/// <summary/>
    public string FileName
    {
      set
      {
        XmlSerializer serializer = new XmlSerializer(typeof(ExecutionState));
        // The file is closed as soon as deserialization finishes, before ParseState runs.
        using (FileStream fileStream = new FileStream(value, FileMode.Open))
          state = (ExecutionState)serializer.Deserialize(fileStream);
				ParseState(null);
      }
    }

    //
    // Properties -----------------------------------------------------
    //

		/// <summary/>
		public IAuthorizationInfo AuthorizationInfo
		{
			get { return iAuthorizationInfo; }
		}

    /// <summary/>
    public IParameters Parameters
    {
			get { return parameters; }
    }

    /// <summary/>
    public IMSServiceProvider ServiceProvider
    {
			get { return iServiceProvider; }
    }

		/// <summary/>
		public string Extension
		{
			get { return extension; }
		}

    /// <summary/>
    public string ServiceName
    {
			get { return serviceName; }
    }

    /// <summary/>
    public string AtomName
    {
			get { return atomName; }
    }

    /// <summary/>
    public Encoding Encoding
    {
			// Fixed to UTF-8, matching how Process decodes the output and how Error encodes its
			// message.
			get { return Encoding.UTF8; }
    }

    /// <summary/>
    public Stream BaseStream
    {
      get { return stream; }
      set { stream = value; }
    }

		/// <summary/>
		public string CacheName
		{
			get { return iServiceProvider.CacheManagerName; }
		}

		/// <summary/>
		public string ContentType
		{
			set { }
		}

		//
    // Exposed Methods -----------------------------------------------
    //

		/// <summary/>
		public void ClientExpires(int minutes) 
		{}
		
		/// <summary/>
		public void AddPersistentValue(string name, string value)
		{}

		/// <summary/>
		public void AddEnvironmentValue(string name, string value)
		{}

		/// <summary/>
    public void Process()
    {
      // Make sure our output is sane
      // We are opening and closing the stream here and we are assuming a base Stream is just filled with raw data. 
			this.stream = new MemoryStream();
			// originalStream keeps the first memory stream for disposal even if Error later
			// replaces this.stream with a new one holding the error text.
			using (Stream originalStream = this.stream)
			{
        output = "";

        try
        {
          this.iServiceProvider.Service = this.ServiceName;

          // The DL extension writes the HELP definition for the request parameters instead of
          // running an atom.
          if(this.dl) 
					{
            this.iServiceProvider.GetDefinitionGenerator("HELP").Write(this, this.parameters.ParameterCollection, null);
          } 
					else 
					{
						try
						{
							// If this the login page don't try login. Return help for user service. 
							if (this.login)
							{
								// A USER atom is turned into an error report rather than executed.
								this.Error(new Exception("Login not allowed in this context!"));
							}
							else
							{
								this.iServiceProvider.Atom = this.AtomName;
								this.iServiceProvider.Execute(this);
							}
						}
						catch (Exception executionEx)
						{
							// Execution errors are reported here, so the outer catch mainly sees
							// failures from setting the service or writing the definition.
							this.Error(executionEx);
						}
    			}
				}
				catch(Exception ex) 
				{
					this.Error(ex);
				}
      
				// Closing does not prevent reading: MemoryStream.ToArray still returns the bytes
				// after Close.
				this.stream.Close();

        byte[] bytes = ((MemoryStream)this.stream).ToArray();
        // Output holds either what the atom or generator wrote or, after a failure, only the error
        // block, because Error discards the earlier stream.
        output = Encoding.UTF8.GetString(bytes);
			}
		}        

    private void ParseState(string credentialData)
    {
			serviceName = state.Service;
			atomName = state.Atom;
			// The extension text is upper-cased below, so the DL check ignores case.
			extension = state.Extension.ToString();

			// Parameters

			parameters = new ContextParameters(new NameValueCollection(), new NameValueCollection(), new NameValueCollection());

			// Each target is cleared and refilled from the state's list; a name listed twice ends
			// up as one NameValueCollection key with two values.
			FillDictionary(state.ParameterCollection, parameters.ParameterCollection);
			FillDictionary(state.PersistentCollection, parameters.PersistentCollection);
			FillDictionary(state.EnvironmentCollection, parameters.EnvironmentCollection);

      this.dl = false;

			// Extension

			extension = extension.ToUpper();
      switch (extension)
	    {
        case "DL":
					this.dl = true;
					break;

        default:
          break;
			}

			// Compared upper-cased, so user, User and USER all mark a login request.
			login = atomName.ToUpper() == "USER";

			// Ticket

			string machineKeyCookie = parameters.PersistentCollection[Properties.Resources.MachineKeyCookieName];
			string ticketValue;

			// With no plaintext given, a ticket is looked up by the cookie name and decrypted;
			// with plaintext given, it is encrypted to form the ticket. Either way a success
			// leaves both a ticket and credentials.
			if (credentialData == null)
			{
				ticketValue = SeekTicket(parameters, Properties.Resources.CookieName);

				if (!string.IsNullOrEmpty(ticketValue))
					credentialData = Cryptographer.DecryptSymmetric(iServiceProvider.SymmetricEncryptionName, ticketValue);
				else 
					credentialData = null;
			}
			else
			{
				ticketValue = Cryptographer.EncryptSymmetric(iServiceProvider.SymmetricEncryptionName, credentialData);
			}

			// Both must be non-empty; otherwise the authorization info is dropped and the
			// credential entries are cleared.
			if (!string.IsNullOrEmpty(ticketValue) && !string.IsNullOrEmpty(credentialData))
			{
				this.credentialData = credentialData;
				iAuthorizationInfo = new ExecutionAuthorizationInfo(credentialData, ticketValue, machineKeyCookie);

				// The credential collection gets the user name, the password, each extra pair from
				// the authorization info, then MachineId, in that order.
				parameters.CredentialCollection.Add(CredentialValue.UserName.ToString(), iAuthorizationInfo.UserName);
				parameters.CredentialCollection.Add(CredentialValue.Password.ToString(), iAuthorizationInfo.Password);

				foreach (DictionaryEntry entry in iAuthorizationInfo.CredentialData)
					parameters.CredentialCollection.Add((string)entry.Key, (string)entry.Value);

				parameters.CredentialCollection.Add("MachineId", iAuthorizationInfo.MachineId);
			}
			else 
			{
				iAuthorizationInfo = null;
				this.credentialData = "";

				parameters.CredentialCollection.Clear();
			}
    }

		/// <summary>
		/// Clears the target first, so a later ParseState never mixes old and new values.
		/// </summary>
		private void FillDictionary(List<NameValueType> items, NameValueCollection coll)
		{
			coll.Clear();

			foreach (NameValueType kvt in items)
			{
				coll.Add(kvt.Name, kvt.Value);
			}
		}

		private void FillDictionary(List<NameValueType> items, StringDictionary coll)
		{
			coll.Clear();

			foreach (NameValueType kvt in items)
			{
				coll.Add(kvt.Name, kvt.Value);
			}
		}

		/// <summary>
		/// Returns the first non-empty value for the name from parameters, then persistent values,
		/// then environment values, or empty when none has it. For example, an empty parameter
		/// value and a persistent value abc give abc.
		/// </summary>
		private string SeekTicket(IParameters parameters, string name)
		{
			string result = parameters.ParameterCollection[name];
		
			if (result == null || result.Length == 0)
			{
				result = parameters.PersistentCollection[name];

				if (result == null || result.Length == 0)
				{
					result = parameters.EnvironmentCollection[name];

					if(result == null)
						return "";
				}
			}
		
			return result;
		}

    /// <summary>
    /// Closes the current stream and replaces it with a new MemoryStream holding only a status
    /// block, so anything written before the failure is lost. The block gives the status, the
    /// status text, the error id, and every message down the InnerException chain.
    /// </summary>
    private void Error(Exception ex)
    {
    	stream.Close();

    	BriteZaException mse = ex as BriteZaException;

      string status;
      string statusText;
      string id;

      if (mse != null)
      {
        status = mse.Status.ToString();
        statusText = mse.StatusText;
        id = mse.Id;
      }
      else
      {
        // An exception that is not an BriteZaException reports status 500 with a fixed id.
        status = "500";
        statusText = "NotBriteZaException";
        id = "FF:FF:FF";
      }

			StringBuilder sb = new StringBuilder();
			Exception inner = ex;

			// Each message is prefixed with a line break, so the first one starts on the line
			// after its label.
			sb.Append("\r\n" + inner.Message);

			while (inner.InnerException != null)
			{
				inner = inner.InnerException;
				sb.Append("\r\n" + inner.Message);
			}

      stream = new MemoryStream();

			byte[] buffer = Encoding.UTF8.GetBytes(string.Format("Status: {0} {1}\r\nError Id: {2}\r\nMessage: {3}", status, statusText, id, sb.ToString()));
      stream.Write(buffer, 0, buffer.Length);
    }    

    private string[] GetHttpAuthorizationInfo(string text)
    {
      string[] list = text.Split(' ');
			
      if(list.Length == 2 && list[0] == "Basic")
			{
				try
				{
					string credentials = Encoding.UTF8.GetString(Convert.FromBase64String(list[1]));

					if(credentials != null)
					{
						string[] cred = credentials.Split(':');

						if (cred.Length == 2)
						{
							return new string[] { cred[0], cred[1] };
						}
						else
						{
							throw new InvalidTicketException("Basic-Auth", null);
						}
					}
				}
				catch (Exception ex)
				{
					throw new InvalidTicketException("Basic - Auth2:", ex);
				}
      }

			throw new InvalidTicketException("Basic-Auth3", null);
    }    
	}
}

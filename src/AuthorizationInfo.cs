/*
 * Keeps one caller's authorization state and turns it to and from an encrypted ticket. An instance
 * is built either from an existing ticket or from a username and password. The ticket constructor
 * decrypts the ticket with the symmetric provider named by context.ServiceProvider and has
 * ParseTicket read a newline-separated layout: a timestamp, the username, the password, the
 * credential data, then any roles. GetTicket writes that same layout back out. Before writing, it
 * refreshes the credential data from a provider that is loaded by reflection and cached, then
 * encrypts the text and marks the instance authorized.
 */
#region Using Directives

using System;
using System.Text;
using System.Collections.Specialized;

using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Security.Cryptography;

#endregion


namespace MS.Services
{
	/// <summary>
	/// Holds the authorization state of a caller and builds its ticket.
	/// </summary>
	public class AuthorizationInfo : IAuthorizationInfo
	{
		#region Member Variables
		/// <summary>
		/// Ticket fields are split on newline, credential entries on carriage return, and each
		/// entry at its first '='. Usernames, passwords and roles must therefore not contain a
		/// newline, or the fields after them shift when the ticket is parsed.
		/// </summary>
		private const char seperator = '\n';
        private const char credentialSeperator = '\r';
        private const char credentialFieldSeperator = '=';


		private readonly IBriteZaContext context;

		private string ticket;
		private string username;
		private string password;
		private string[] roles;
		private readonly string machineId;
		private bool authorized;
        private DateTime lastAccessed;
        private StringDictionary credentialData;
		#endregion


        #region Internal Properties

        /// <summary>
        /// Reads the setting as "assembly, type", with the assembly first. For "MyAsm,
        /// MyNs.Provider" the comma is at index 5, so the assembly is "MyAsm" and the type is
        /// "MyNs.Provider". It returns null when the setting is empty or has no comma. A created
        /// provider is cached under "Credential:" plus the setting, in the cache named by
        /// context.CacheName, so it is created once per setting.
        /// </summary>
        private IMSCredentialInfoProvider CredentialInfoProvider
        {
            get
            {
                if (string.IsNullOrEmpty(context.ServiceProvider.CredentialInfoProvider))
                {
                    return null;
                }

                IMSCredentialInfoProvider provider = null;

                ICacheManager cache = CacheFactory.GetCacheManager(context.CacheName);

                string key = string.Format("Credential:{0}", context.ServiceProvider.CredentialInfoProvider);
                if (!cache.Contains(key))
                {
                    int index = context.ServiceProvider.CredentialInfoProvider.IndexOf(',');
                    if (index < 0)
                    {
                        return null;
                    }

                    string assemblyNameData = context.ServiceProvider.CredentialInfoProvider.Substring(0, index);
                    // Skips both the comma and the single character after it, so the setting needs
                    // exactly one space after the comma.
                    string typeNameData = context.ServiceProvider.CredentialInfoProvider.Substring(index + 2);

                    System.Runtime.Remoting.ObjectHandle oh = Activator.CreateInstance(typeNameData, assemblyNameData);

                    if (oh != null)
                    {
                        provider = oh.Unwrap() as IMSCredentialInfoProvider;

                        cache.Add(key, provider);
                    }

                    return provider;
                }

                return cache[key] as IMSCredentialInfoProvider;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// The ticket must not be null. A non-empty ticket either fully parses, leaving Authorized
        /// true, or throws.
        /// </summary>
        public AuthorizationInfo(IBriteZaContext context, string ticket, string machineId)
		{
			// set up variables
			this.ticket = ticket;
			this.context = context;
			this.machineId = machineId;
			this.authorized = false;

			// if there is a ticket, lets parse it and see if it can buy us something

			if (ticket.Length > 0)
			{
				try
				{
                    string ticketText = null;

                    // In a comma-separated ticket only the first non-empty piece is decrypted and
                    // the rest are ignored. For ",,", every piece is empty, so Auth1 is thrown.
                    if (ticket.IndexOf(',') >= 0)
                    {
                        string[] tickets = ticket.Split(',');

                        for (int i = 0; i < tickets.Length; i++)
                        {
                            if (tickets[i].Length > 0)
                            {
                                ticketText = Cryptographer.DecryptSymmetric(context.ServiceProvider.SymmetricEncryptionName, tickets[i]);
                                break;
                            }
                        }

                        if (ticketText == null)
                        {
                            throw new InvalidTicketException("Auth1", null);
                        }

                    }
                    else
                    {
                        ticketText = Cryptographer.DecryptSymmetric(context.ServiceProvider.SymmetricEncryptionName, ticket);
                    }

					// parse this and set out other variables
					ParseTicket(ticketText);
					this.authorized = true;
				}
				catch (Exception e)
				{
					// Every failure, including Auth1, Auth2, decryption errors and duplicate
					// credential keys, surfaces as Auth3 with the original exception kept as the
					// inner exception.
					throw new InvalidTicketException("Auth3", e);
				}
			}
			else
			{
				// An empty ticket gives an anonymous caller. CredentialData stays null here, while
				// a parsed ticket always gets a dictionary.
				this.lastAccessed = new DateTime(0);

				this.username = "";
				this.password = "";
				this.roles = new string [0];
				this.authorized = false;
                this.credentialData = null;
			}
		}



		/// <summary>
		/// CredentialData is not set here and stays null until SetCredentialData or GetTicket runs.
		/// Authorized stays false until GetTicket is called.
		/// </summary>
		public AuthorizationInfo(IBriteZaContext context, string username, string password, string machineId)
        {
            // set up variables
            lastAccessed = new DateTime(1969, 5, 14);

            ticket = "";

            roles = new string[0];

            this.context = context;

            this.username = username;

            this.password = password;

            this.machineId = machineId;

            this.authorized = false;
        }

		/// <summary>
		/// Needs at least four fields. For "T\nbob\npw\nk=v\nadmin\nuser", the username is "bob",
		/// the password is "pw", the credential text is "k=v" and the roles are "admin" and "user".
		/// Field 0 is never read back.
		/// </summary>
		private void ParseTicket(string ticketText)
		{
			// first thing is to split the tickets into an array
			string[] tickets = ticketText.Split(seperator);

			// now that lines should be seperated by newlines, if we don't find 4 lines huston, we got a problem
            if (tickets.Length < 4)
			{
				throw new InvalidTicketException("Auth2", null);
			}

            this.lastAccessed = new DateTime(1969, 5, 14);

            // the rest is obvious
			this.username = tickets[1];
			this.password = tickets[2];
            string credentialDataText = tickets[3];

            ParseCredentialData(credentialDataText);

            // and the optional roles
			if (tickets.Length > 4)
			{
				this.roles = new string[tickets.Length - 4];

				for (int i = 0; i < roles.Length; i++)
				{
					roles[i] = tickets[i+4];
				}
			}
			else
			{
				this.roles = new string[0];
			}
		}

        /// <summary>
        /// Splits each entry at its first '=', so for "url=a=b" the key is "url" and the value is
        /// "a=b". Entries with no '=', including empty text, are skipped. StringDictionary stores
        /// keys in lower case and Add throws on a duplicate key.
        /// </summary>
        private void ParseCredentialData(string credentialText)
        {
            this.credentialData = new StringDictionary();

            string[] credentialLines = credentialText.Split(credentialSeperator);

            for (int i = 0; i < credentialLines.Length; i++)
            {
                int index = credentialLines[i].IndexOf(credentialFieldSeperator);

                if (index >= 0)
                {
                    this.credentialData.Add(credentialLines[i].Substring(0, index), credentialLines[i].Substring(index + 1));
                }
            }
            
        }
	
        #endregion

 
        #region IAuthorizationInfo Members

        /// <summary>
        /// Uses the string == operator, so the match is ordinal and case-sensitive.
        /// </summary>
        public bool HasRole(string role)
        {
            for (int i = 0; i < roles.Length; i++)
            {
                if (roles[i] == role)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Replaces any parsed credential data with fresh provider data. It also overwrites the
        /// stored ticket and sets Authorized to true, so the result reads back through ParseTicket.
        /// </summary>
        public string GetTicket()
        {
            // constructs a ticket based upon object variables, encrypts it, and sends it back
			StringBuilder sb = new StringBuilder();

            lastAccessed = new DateTime(1969, 5, 14);

			sb.Append(lastAccessed.Ticks.ToString());
			sb.Append(seperator);
			sb.Append(username);
			sb.Append(seperator);
			sb.Append(password);
			sb.Append(seperator);
			sb.Append(GetCredentialData());

			for(int i = 0; i< roles.Length; i++)
			{
				sb.Append(seperator);
				sb.Append(roles[i]);
			}

            string textTicket = sb.ToString();

            // encrypt out ticket
            ticket = Cryptographer.EncryptSymmetric(context.ServiceProvider.SymmetricEncryptionName, textTicket);
            

            this.authorized = true;

			return this.ticket;
        }

        /// <summary>
        /// Joins the entries as key=value separated by '\r' and drops the trailing separator. For
        /// a=1 and b=2 the result is "a=1\rb=2", though the entry order follows the dictionary's
        /// enumeration. With no entries it returns "".
        /// </summary>
        private string GetCredentialData()
        {
            SetCredentialData();

            if (credentialData.Count == 0)
            {
                return "";
            }
            {
                StringBuilder sb = new StringBuilder();

                foreach (System.Collections.DictionaryEntry pair in credentialData)
                {
                    sb.Append(pair.Key);
                    sb.Append(credentialFieldSeperator);
                    sb.Append(pair.Value);
                    sb.Append(credentialSeperator);
                }

                return sb.ToString(0, sb.Length - 1);
            }
        }

        /// <summary>
        /// Always leaves a non-null dictionary. It is empty when there is no provider or the
        /// provider returns null.
        /// </summary>
        public void SetCredentialData()
        {
            IMSCredentialInfoProvider provider = CredentialInfoProvider;

            this.credentialData = provider != null ? provider.Data(this.username, this.password, this.context.ServiceName, this.context.ServiceProvider.CredentialInfoProviderDatabase) : null;

            if (this.credentialData == null)
            {
                this.credentialData = new StringDictionary();
            }
        }

        #region Properties

        public string MachineId
		{
			get{ return this.machineId; }
		}

		public bool Authorized
		{
			get{ return authorized; }
			set{ authorized = value; }
		}

		public string UserName
		{
			get{ return username; }
		}

		public string Password
		{
			get{ return password; }
		}

		public string[] Roles
		{
			get{ return roles; }
			set {roles = value;}
		}

        public StringDictionary CredentialData
        {
            get { return this.credentialData; }
        }

        public DateTime LastAccessed
        {
            get{ return lastAccessed; }
        }

		#endregion
		#endregion
	}
}

/*
 * Builds an authorization record from a plain ticket and keeps the encrypted form to hand back to
 * callers. The constructor parses the ticket right away: newline-separated fields give the
 * last-access time, user name, password, a block of credential pairs and any number of roles.
 * Roles and the authorized flag can be changed later, while the parsed user data stays read-only.
 */
using System;
using System.Collections.Specialized;

namespace MS.Services
{
    class ExecutionAuthorizationInfo : IAuthorizationInfo
    {
        /// <summary>
        /// These are the separators for the ticket fields, for the credential entries inside the
        /// fourth field, and between each credential's key and value.
        /// </summary>
        private const char seperator = '\n';
        private const char credentialSeperator = '\r';
        private const char credentialFieldSeperator = '=';

        String ticket;
        String encryptedTicket;
        bool authorized;
        String username;
        String password;
        string[] roles;
        String machineId;
        DateTime lastAccessed;
        StringDictionary credentialData;

        public ExecutionAuthorizationInfo(String ticket, String encryptedTicket, String machineId)
        {
            this.ticket = ticket;
            this.machineId = machineId;
            this.encryptedTicket = encryptedTicket;
            this.authorized = !String.IsNullOrEmpty(ticket);
            ParseTicket(ticket);
        }

        private void ParseTicket(string ticketText)
        {
            // For example, "0\nu\np\na=1\rb=2=3\nR1\nR2" gives 0 ticks, user u, password p,
            // credentials a=1 and b=2=3, and roles R1 and R2. Every field after the fourth is
            // treated as a role.
            string[] ticketFields = ticketText.Split(seperator);
            if (ticketFields.Length < 4)
            {
                throw new InvalidTicketException("Auth2", null);
            }

            // The first field must be a tick count that fits a long, and any other text makes
            // long.Parse throw.
            this.lastAccessed = new DateTime(long.Parse(ticketFields[0]));
            this.username = ticketFields[1];
            this.password = ticketFields[2];
            string credentials = ticketFields[3];
            ParseCredentialData(credentials);

            if (ticketFields.Length > 4)
            {
                // For example, 6 fields give 2 roles, copied from indexes 4 and 5.
                roles = new String[ticketFields.Length - 4];
                for (int i = 0; i < roles.Length; i++)
                {
                    roles[i] = ticketFields[i + 4];
                }
            }
            else
            {
                // An empty array rather than null, so HasRole can loop without a check.
                roles = new String[0];
            }
        }

        private void ParseCredentialData(string credentialText)
        {
            this.credentialData = new StringDictionary();
            string[] credentialFields = credentialText.Split(credentialSeperator);
            for (int i = 0; i < credentialFields.Length; i++)
            {
                // Splits at the first '=', so any later '=' stays in the value, and entries with
                // no '=' are skipped. StringDictionary stores keys in lowercase and throws if the
                // same key is added twice.
                int seperatorIndex = credentialFields[i].IndexOf(credentialFieldSeperator);
                if (seperatorIndex >= 0)
                {
                    this.credentialData.Add(
                        credentialFields[i].Substring(0, seperatorIndex),
                        credentialFields[i].Substring(seperatorIndex + 1));
                }
            }
        }

        /// <summary>
        /// Returns the encrypted ticket given to the constructor, not the parsed plain text.
        /// </summary>
        public String GetTicket()
        {
            return encryptedTicket;
        }

        public bool Authorized
        {
            get
            {
                return this.authorized;
            }
            set
            {
                this.authorized = value;
            }
        }

        public String UserName
        {
            get
            {
                return this.username;
            }
        }

        public String Password
        {
            get
            {
                return this.password;
            }
        }

        public String MachineId
        {
            get
            {
                return this.machineId;
            }
        }

        public String[] Roles
        {
            get
            {
                return this.roles;
            }

            set
            {
                this.roles = value;
            }
        }

        public DateTime LastAccessed
        {
            get
            {
                return this.lastAccessed;
            }
        }

        /// <summary>
        /// Compares each role exactly and case-sensitively, and returns false when there are no
        /// roles.
        /// </summary>
        public bool HasRole(string roleName)
        {
            for (int i = 0; i < this.roles.Length; i++)
            {
                if (this.roles[i] == roleName)
                {
                    return true;
                }
            }
            return false;
        }

        public StringDictionary CredentialData
        {
            get
            {
                return this.credentialData;
            }
        }

    }
}

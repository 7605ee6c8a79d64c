/*
 * Abstract base for the credential providers behind IMSCredentialInfoProvider; each subclass
 * implements Data to return a StringDictionary of credentials for a user, password, service and
 * database.
 */
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Security.Principal;
using System.Collections.Specialized;

namespace MS.Services
{
	/// <summary>
	/// Abstract class for getting DB Credential Data.
	/// </summary>
	public abstract class MSCredentialInfoProvider : IMSCredentialInfoProvider
	{
		public MSCredentialInfoProvider()
		{
			
		}

		public abstract StringDictionary Data(string UserName, string Password, string ServiceName, string DatabaseName);
	}

}

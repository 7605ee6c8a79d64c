using System;
using System.Collections.Specialized;
namespace MS.Services
{
	/// <summary>
	/// Summary description for IAuthorizationInfo.
	/// </summary>
	public interface IAuthorizationInfo 
	{
		string GetTicket();
		bool Authorized{get;set;}
		string UserName{get;}
		string Password{get;}
		string MachineId{get;}
		string[] Roles{get;set;}
		DateTime LastAccessed{get;}
		bool HasRole(string roleName);
		/// <summary>
		/// Extra values returned by the credential data provider.
		/// </summary>
		StringDictionary CredentialData{get;} //contains other info that was returned from data provider
	}
}

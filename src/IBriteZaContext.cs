using System.IO;
using System.Web;
using System.Text;
using MS.Services.Configuration;

namespace MS.Services
{
	public interface IBriteZaContext
	{
		IParameters Parameters{get;}
		IMSServiceProvider ServiceProvider{get;}
		IAuthorizationInfo AuthorizationInfo{get;}
		string CacheName{get;}
		string Extension{get;}
		string ServiceName{get;}
		string AtomName{get;}
		/// <summary>
		/// Null for serialized or direct SOAP requests, so check before you use it.
		/// </summary>
		Stream BaseStream{get;set;} //BaseStream will be Null if it is either a serialized or direct SOAP request
		Encoding Encoding{get;}
		string ContentType{set;}
		void ClientExpires(int minutes);
		void AddPersistentValue(string name, string value);
		void AddEnvironmentValue(string name, string value);
		void Process();
	}
}

using System.Web;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using MS.Services.Configuration;

namespace MS.Services
{
	/// <summary>
	/// This is the interface that Generators must use to receive paramters.
	/// </summary>
	public interface IShield
	{
		NamedElementCollection<ShieldParameterData> Parameters{get;}		
		/// <summary>
		/// Each inner array holds one parameter entry, and the names identify where protection is
		/// being done.
		/// </summary>
		void Protect(string[][] parameters, string serviceName, string atomName, string shieldName, string cacheName, IBriteZaContext context);
	}
}

using System.Collections.Specialized;
using MS.Services;

namespace Plugins
{
	/// <summary>
	/// A caller's credential info provider, named by the service's credential attribute: adds Email and Database.
	/// </summary>
	public class DemoCredentialProvider : MSCredentialInfoProvider
	{
		public override StringDictionary Data(string UserName, string Password, string ServiceName, string DatabaseName)
		{
			StringDictionary data = new StringDictionary();
			data.Add("Email", UserName + "@" + ServiceName.ToLowerInvariant() + ".test");
			data.Add("Database", DatabaseName);
			return data;
		}
	}
}

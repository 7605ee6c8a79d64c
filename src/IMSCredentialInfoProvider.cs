using System.Collections.Specialized;
namespace MS.Services
{
	/// <summary>
	/// Responsible for always returning a StringDictionary. It must include at least a BaseURL value always.
	/// Note: If one key is not provided in some instance, make sure that the rest of the keys in the indexer have the same
	/// number of members or an error will occur as next time the indexer gets a string, it thinks it is part of the key.
	/// </summary>
	public interface IMSCredentialInfoProvider
	{
		/// <summary>
		/// Must always return a dictionary, and that dictionary must include a BaseURL entry.
		/// </summary>
		StringDictionary Data(string UserName, string Password, string ServiceName,
			string DatabaseName);
	}
}

namespace MS.Services
{
	/// <summary>
	/// Summary description for IDotNetCodeData.
	/// </summary>
	public interface IDotNetCodeData
	{
		string Code{get;}
		LanguageEnum Language{get;}
		string References{get;}
		string Name{get;}
	}
}

namespace MS.Services
{
	/// <summary>
	/// Summary description for CredentialValue.
	/// </summary>
	public enum CredentialValue
	{
		Empty,
		UserName,
		Password
	}
}

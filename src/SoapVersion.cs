namespace MS.Services
{
	/// <summary>
	/// Summary description for SoapVersion.
	/// </summary>
	public enum SoapVersion
	{
		None,
		v1_1,
		v1_2
	}
}

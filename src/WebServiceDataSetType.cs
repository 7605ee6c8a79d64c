namespace MS.Services
{
	/// <summary>
	/// Summary description for WebServiceDataSetType.
	/// </summary>
	public enum WebServiceDataSetType
	{
		DiffGram,
		Xml
	}
}

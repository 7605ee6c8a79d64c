using System;

namespace MS.Services.Configuration
{
	/// <summary>
	/// Summary description for CacheType.
	/// </summary>
	public enum CacheType
	{
		Generator,
		Parameter,
		TimeSpan,
		Expires
	}
}

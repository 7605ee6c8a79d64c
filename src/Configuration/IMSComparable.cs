/*
 * Lets a configuration element compare itself with another, returning difference items; fields
 * holds the current property path.
 */
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System.Configuration;

namespace MS.Services.Configuration
{
	/// <summary>
	/// Summary description for IMSComparable.
	/// </summary>
	public interface IMSComparable
	{
		List<MSCompareItem> Compare(object data, Stack<string> fields);
	}
}

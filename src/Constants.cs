/*
 * Holds the internal constant Ns, shared by code in this assembly.
 */
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace MS.Services
{
	public struct Constants
	{
		internal const string Ns = "MS.Services";
	}
}

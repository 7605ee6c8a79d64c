/*
 * Severity levels for comparison items, from informational up to blocking.
 */
using System.Xml.Serialization;

namespace MS.Services
{
	public enum ComparePriority
	{
		Info,
		Warning,
		Blocking
	}
}

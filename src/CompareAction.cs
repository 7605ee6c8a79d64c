/*
 * Three comparison outcomes: a changed value, a new entry or a removed entry.
 */
using System.Xml.Serialization;

namespace MS.Services
{
	public enum CompareAction
	{
		Change, New, Remove
	}
}

/*
 * Sources a shield parameter can map to; AtomParameter is declared first, so it is the default.
 */
using System.Security;

namespace MS.Services
{
	public enum ShieldParameterMapToType
	{
		AtomParameter,
		Header,
		Cookie,
		Credential,
		StaticValue
	}
}

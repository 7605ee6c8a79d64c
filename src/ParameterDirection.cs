/*
 * Whether a parameter passes in, out, both ways or as a return value.
 */
using System.Security;

namespace MS.Services
{
	public enum ParameterDirection
	{
		Input, Output, InputOutput, Return
	}

}

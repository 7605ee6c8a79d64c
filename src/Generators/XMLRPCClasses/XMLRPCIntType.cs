/*
 * The two XML-RPC integer tag choices, int and i4.
 */
namespace MS.Services.Generators.XMLRPCClasses
{
	public enum XMLRPCIntType
	{
		Int, I4
	}
}

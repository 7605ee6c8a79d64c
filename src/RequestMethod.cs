/*
 * HTTP request methods; Post is declared first, so it is the default.
 */
namespace MS.Services
{
	public enum RequestMethod
	{
		Post,Get
	}
}

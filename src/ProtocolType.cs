/*
 * Lower-case members, so ToString yields the URL scheme text directly.
 */
namespace MS.Services
{
	public enum ProtocolType
	{
		http,
		https
	}
}

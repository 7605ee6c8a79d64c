/*
 * RSS item fields in lower case; ToString gives each name exactly as written.
 */
namespace MS.Services
{
	public enum RSSItemField
	{
		title,
		description,
		category,
		author,
		link,
		guid,
		date
	}
}

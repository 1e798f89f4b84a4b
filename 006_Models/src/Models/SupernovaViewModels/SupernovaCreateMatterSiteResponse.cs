/*
 * Holds a created site's id and its group's id, both as strings.
 */
namespace Models
{
	public class SupernovaCreateMatterSiteResponse
	{
		public SiteGroupBaseModel Group { get; set; }
		public string SiteId { get; set; }
	}
	public class SiteGroupBaseModel
	{
		public string Id { get; set; }
	}
}

/************************************************************
 * Purpose : this is the list all of the source scrappers we can use
 ************************************************************/

namespace Models
{
    /// <summary>
	/// Defines the source of the scrapped data
	/// </summary>
	public enum CB_Scrapper_Type
	{
		/// <summary>
		/// INVALID is 0, so a default or unset value reads as INVALID.
		/// </summary>
		INVALID = 0,
		DATADOTCOM = 1,
		LINKEDIN = 2,
		CAREERBUILDER = 3
	}
}

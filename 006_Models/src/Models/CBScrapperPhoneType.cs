namespace Models
{
	/// <summary>
	/// Defines the kind of phone number in scrapped data
	/// </summary>
	public enum CB_Scrapper_PhoneType
	{
		/// <summary>
		/// Explicit values; Home is 0, so an unset field reads as Home.
		/// </summary>
		Home = 0,
		Mobile = 1,
		Work = 2,
		Fax = 3
	}
}

/************************************************************************
 * Purpose : This is the list of all of the possible types of dats.com objects
 ************************************************************************/

namespace Models
{
  /// <summary>
	/// Defines the data.com data types.
	/// </summary>
	public enum CB_datacom_dataType
	{
      /// <summary>
      /// No member is 0, so the default value matches no named type.
      /// </summary>
      CONTACT = 1,
		  COMPANY = 2,
		  CANDIDATE = 3
	}
}

/************************************************************
 * Purpose : This file defines Timeline Enumerables
 ************************************************************/

namespace Models
{

	/// <summary>
	/// Specifies type of range for display 
	/// </summary>
	public enum TimelineRange
	{
		/// <summary>
		/// Day is 0, so an unset range reads as Day.
		/// </summary>
		Day,
		Week,
		Month
	}
	
}

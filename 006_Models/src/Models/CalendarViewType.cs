/************************************************************
 * Purpose : This file defines enum CalenderViewType which is used to define how calendar data will be displayed. 
 * 
 ************************************************************/

namespace Models
{
	/// <summary>
	/// //This enum is used to determine how the calender data will be displayed.
	/// </summary>
	public enum CalendarViewType
	{
		/// <summary>
		/// Implicit numbering from Day = 0; reordering members changes every stored or sent value.
		/// </summary>
		Day,
		Week,
		Month,
		Timeline,
		List,
		Unit,
		Tasks
	}
}

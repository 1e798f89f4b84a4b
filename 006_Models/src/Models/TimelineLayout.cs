/************************************************************
 * Purpose : This file defines the state of a timeline definition (Vertical or Horizontal)
 ************************************************************/

namespace Models
{
	/// <summary>
	/// Layout state for a timeline 
	/// </summary>
	public enum TimelineLayout
	{
		/// <summary>
		/// Vertical is 0, so an unset layout reads as Vertical.
		/// </summary>
		Vertical,
		Horizontal
	}
}

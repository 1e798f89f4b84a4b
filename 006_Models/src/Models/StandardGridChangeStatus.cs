/*
    Definitions of the grid change status so the front end knows what to do with the data
*/
namespace Models
{
	#region Structures
	
	/// <summary>
	/// Structure that defines what someone can do with a grid item
	/// </summary>
	public enum StandardGridChangeStatus
	{
		/// <summary>
		/// Same names and numbers as CBGridChangeStatus; None is the default value.
		/// </summary>
		None = 0,
		New = 1,
		Update = 2,
		Delete = 3,
	}
	
	#endregion
}

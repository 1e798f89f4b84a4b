using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/*
 * Description: --> This file contains objects for the grid options 
 *    (like the object/ themes / user settings)       
 */
namespace Models
{
    /// <summary>
    /// Same shape as WF_TasksGridSettings, but a change to one does not carry to the other.
    /// </summary>
    public class GridSettings
    {
        public int ObjectType { get; set; }

        public GridSortSettings SortBy { get; set; }

        public string[] Groups { get; set; }

        public int Timer { get; set; }
    }

    public class GridSortSettings
    {
        public string DataField { get; set; }

        /// <summary>
        /// Direction is free text; nothing here limits it to particular values.
        /// </summary>
        public string Direction { get; set; }
    }
}

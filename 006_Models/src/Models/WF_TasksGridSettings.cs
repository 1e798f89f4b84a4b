/*
 * Holds task grid settings: object type, a sort field and direction, group names and a timer
 * integer.
 */
namespace Models
{
    public class WF_TasksGridSettings
    {
        public int ObjectType { get; set; }

        public WF_TasksGridSortSettings SortBy { get; set; }

        public string[] Groups { get; set; }

        public int Timer { get; set; }
    }

    public class WF_TasksGridSortSettings
    {
        public string DataField { get; set; }

        public string Direction { get; set; }
    }
}

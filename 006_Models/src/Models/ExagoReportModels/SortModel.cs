/*
 * One sort key: entity and column names plus an ascending flag, where false sorts descending.
 */
using System.Web;

namespace Models.ExagoReportModels
{
    public class SortModel
    {
        public string EntityName { get; set; }
        public string ColumnName { get; set; }
        public bool AscendingFlag { get; set; }
    }
}

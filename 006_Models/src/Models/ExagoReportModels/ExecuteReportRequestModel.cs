/*
 * Carries a report execute request: id, path, wanted result data form, and arrays of sort and
 * filter entries.
 */
using System.Web;

namespace Models.ExagoReportModels
{
    public class ExecuteReportRequestModel
    {
        public string Id { get; set; }
        public string ReportPath { get; set; }
        public ExagoExecuteDataTypes DataType { get; set; }
        public SortModel[] Sorts { get; set; }
        public FilterModel[] Filters { get; set; }
    }
}

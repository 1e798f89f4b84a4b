using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A report with its columns, groups and rows
    /// </summary>
    public class Report
    {
        public string Name { get; set; }
        public List<ReportColumn> Columns { get; set; } = new List<ReportColumn>();
        public List<ReportGroup> ReportGroupData { get; set; } = new List<ReportGroup>();
        public List<ReportDataRow> ReportData { get; set; } = new List<ReportDataRow>();
        public List<ReportDataCell> ReportFooterCells { get; set; } = new List<ReportDataCell>();
        public int RecordCount { get; set; }
        public bool ShowSummary { get; set; }
        public string Summary { get; set; }
        public bool ShowReportHeader { get; set; }
        public string ReportHeaderContent { get; set; }
        public string ReportFooterContent { get; set; }
    }

    /// <summary>
    /// The settings of a chart of object data
    /// </summary>
    public class CBChartModel
    {
    }

    /// <summary>
    /// A measure of a chart: the field measured and how its values are aggregated
    /// </summary>
    public class CBChartMeasureRole
    {
    }
}

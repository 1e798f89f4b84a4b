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
        public string ChartName { get; set; }
        public int ObjectType { get; set; }
        public FusionChartsType ChartTypeEnum { get; set; }
        public CBChartCategoryRole Category { get; set; }
        public CBChartCategoryRole SubCategory { get; set; }
        public List<CBChartMeasureRole> MeasuredBy { get; set; }
        public bool ShowLabels { get; set; }
        public bool ShowLegend { get; set; }
        public bool ShowAnchors { get; set; }
        public bool ShowDataLabels { get; set; }
        public bool ShowTotalsRow { get; set; }
        /// <summary>The objects charted, with the values of the category, sub-category and measure fields</summary>
        public List<BasicObject> Data { get; set; }

        public bool HasSubCategory => SubCategory != null && !string.IsNullOrEmpty(SubCategory.FieldId);

        /// <summary>One series per sub-category value, or per measure when there is more than one</summary>
        public bool IsMultiSeries => HasSubCategory || (MeasuredBy != null && MeasuredBy.Count > 1);
    }

    /// <summary>
    /// A measure of a chart: the field measured and how its values are aggregated
    /// </summary>
    public class CBChartMeasureRole
    {
        /// <summary>The field measured ("-1" counts the objects)</summary>
        public string FieldId { get; set; }
        public string FieldName { get; set; }
        public CBChartMeasureAggregates MeasureAggregate { get; set; }

        public string AggregateShortName => MeasureAggregate.ToString();
    }
}

namespace MesaUtilities
{
    /// <summary>
    /// A grouping level of a generated report and what it shows (header, records, footer)
    /// </summary>
    public class ReportGroup
    {
        public int GroupLevel { get; set; }
        public int GroupLevelId { get; set; }
        public string GroupLabel { get; set; }
        public int ColumnId { get; set; }
        public bool ShowGroupHeader { get; set; }
        public bool ShowGroupRecords { get; set; }
        public bool ShowGroupFooter { get; set; }
        public string GroupFooterContent { get; set; }
        public bool FirstVisibleColumnIsInGroupFooter { get; set; }
    }
}

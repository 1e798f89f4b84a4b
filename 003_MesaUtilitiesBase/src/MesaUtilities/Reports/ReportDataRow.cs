using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A row of a generated report: its cells, or a group (header content, the rows of the group, footer cells)
    /// </summary>
    public class ReportDataRow
    {
        public int RowId { get; set; }
        public int GroupLevelId { get; set; }
        public string GroupHeaderContent { get; set; }
        public List<ReportDataCell> DataCells { get; set; } = new List<ReportDataCell>();
        public List<ReportDataRow> DataRows { get; set; } = new List<ReportDataRow>();
        public List<ReportDataCell> GroupFooterCells { get; set; } = new List<ReportDataCell>();

        // a row holding rows is a group
        public bool IsGroup => DataRows.Count > 0;
    }
}

using System.Drawing;

namespace MesaUtilities
{
    /// <summary>
    /// A column of a generated report: its label, data type, format, alignment and where it shows
    /// </summary>
    public class ReportColumn
    {
        public ReportColumn(string label, string dataType, int columnId, Color? color = null, int columnOrder = 0, bool groupable = false,
            string format = "", int formatDecimals = 0, int sortOrder = -1, bool visible = true, string width = "")
        {
            Label = label;
            DataType = dataType;
            ColumnId = columnId;
            Color = color;
            ColumnOrder = columnOrder;
            Groupable = groupable;
            CellsFormat = format;
            CellsFormatDecimals = formatDecimals;
            SortOrder = sortOrder;
            Visible = visible;
            Width = width;
        }

        public int ColumnId { get; set; }
        public string Label { get; set; }
        // TEXT, DECIMAL, DATE or DATETIME
        public string DataType { get; set; }
        // e.g. C2, P2 (numbers) or d, g (dates)
        public string CellsFormat { get; set; }
        public int CellsFormatDecimals { get; set; }
        // LEFT, CENTER or RIGHT
        public string ColumnAlignment { get; set; }
        public string ColumnHeaderAlign { get; set; }
        public Color? Color { get; set; }
        public int ColumnOrder { get; set; }
        public int SortOrder { get; set; }
        public string Width { get; set; }
        public bool Visible { get; set; }
        public bool Groupable { get; set; }
        public bool IsBlankColumn { get; set; }
        public bool GroupFooterShow { get; set; }
        public bool ReportFooterShow { get; set; }
    }
}

using System.Drawing;

namespace MesaUtilities
{
    /// <summary>
    /// The value of one column in a row of a generated report: as shown and as data (a number stays a decimal)
    /// </summary>
    public class ReportDataCell
    {
        public ReportDataCell(int columnId, string displayValue, object dataValue, Color? color = null)
        {
            ColumnId = columnId;
            DisplayValue = displayValue;
            DataValue = dataValue;
            Color = color;
        }

        public int ColumnId { get; set; }
        public string DisplayValue { get; set; }
        public object DataValue { get; set; }
        public Color? Color { get; set; }
    }
}

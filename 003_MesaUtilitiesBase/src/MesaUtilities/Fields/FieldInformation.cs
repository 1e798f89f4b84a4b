/*
 * Describes one column of an object list or export: the field it reads (FieldId and ItemType), its
 * label, data type, format, width and alignment, and flags for static-text and line-number
 * columns. It has no logic of its own and implements IExportColumn, so export code sees exactly
 * the values its callers set.
 */
namespace MesaUtilities
{
    /// <summary>
    /// Schema information of a field that comes with an object list
    /// </summary>
    public class FieldInformation : IExportColumn
    {
        public string FieldId { get; set; }
        public int ItemType { get; set; }
        public string Label { get; set; }
        public int LookupType { get; set; }
        public string CustomLabel { get; set; }
        public string DataType { get; set; }
        public string FormatString { get; set; }
        public string ColumnWidth { get; set; }
        public HorizontalAlignment Alignment { get; set; }
        public bool IsStaticValue { get; set; }
        public string StaticString { get; set; }
        public bool IsLineNumber { get; set; }
    }
}

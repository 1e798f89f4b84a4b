namespace MesaUtilities
{
    /// <summary>
    /// The value of one column of a line of an e-billing file
    /// </summary>
    public class EBillExportColumn
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public string ColumnValue { get; set; }
    }
}

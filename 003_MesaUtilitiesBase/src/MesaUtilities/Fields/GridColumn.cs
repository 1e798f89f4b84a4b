namespace MesaUtilities
{
    /// <summary>
    /// A column of a grid or of the line item table of a bill
    /// </summary>
    public class GridColumn
    {
        public string DataField { get; set; }
        public string FieldId { get; set; }
        public int ItemType { get; set; }
        public string Label { get; set; }
        public string DataType { get; set; }
        public string Format { get; set; }
        public string GroupLevel { get; set; }
    }
}

namespace MesaUtilities
{
    /// <summary>
    /// One field value of a CB object: its field id ("objectType:itemType"), item type, stored and displayed value
    /// </summary>
    public class BasicField : IExportDataCell
    {
        public string FieldId { get; set; }
        public int ItemType { get; set; }
        public string DataValue { get; set; }
        public string DisplayValue { get; set; }
        public int LookupType { get; set; }
        public bool IsUTC { get; set; }
    }
}

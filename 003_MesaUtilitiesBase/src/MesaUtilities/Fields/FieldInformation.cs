namespace MesaUtilities
{
    /// <summary>
    /// Schema information of a field that comes with an object list
    /// </summary>
    public class FieldInformation
    {
        public string FieldId { get; set; }
        public int ItemType { get; set; }
        public string Label { get; set; }
        public int LookupType { get; set; }
    }
}

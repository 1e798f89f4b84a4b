namespace MesaUtilities
{
    /// <summary>
    /// Schema information of a field that comes with an object list
    /// </summary>
    public class FieldInformation
    {
        public string FieldId { get; set; }
        public int ItemType { get; set; }
    }
}

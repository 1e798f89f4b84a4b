namespace MesaUtilities
{
    /// <summary>
    /// The id, name and object type of a CB object
    /// </summary>
    public class CBObjectData
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public int ObjectType { get; set; }
    }
}

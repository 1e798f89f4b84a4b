namespace Models
{
    /// <summary>
    /// The object type an application is linked to
    /// </summary>
    public class JobsLinkedObject
    {
        public int ObjectType { get; set; }
    }
}

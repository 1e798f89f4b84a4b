using System;

namespace Models
{
    /// <summary>
    /// A document (attachment) in a list of documents linked to an object
    /// </summary>
    public class DocumentsFile
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int ObjectType { get; set; }
        public string Category { get; set; }
        public int FileSize { get; set; }
        public string FileDate { get; set; }
        public Guid LinkedToId { get; set; }
        public string LinkedToName { get; set; }
    }
}

using System.IO;

namespace Domain
{
    /// <summary>
    /// This has only been used for unit testing at this point controlled StreamWriting is not covered in unit tests
    /// </summary>
    public interface IIOHelper
    {
        /// <summary>
        /// Accepts any Stream, not only a MemoryStream.
        /// </summary>
        void WriteStreamToFile(Stream stream, string path);
    }
}

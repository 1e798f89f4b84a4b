/*
 * Copies the input stream, from its current position, into a file at path, creating or overwriting
 * it; the input stream stays open.
 */
using System.IO;

namespace Domain.GalreTec
{
    
    public class IOHelper:IIOHelper 
    {
        public IOHelper()
    {
    }
        public void WriteStreamToFile(Stream stream, string path)
        {
            using (FileStream outstream = File.Create(path))
            {
                stream.CopyTo(outstream);
            }
        }

    }
}

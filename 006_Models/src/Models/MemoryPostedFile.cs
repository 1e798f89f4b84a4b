/*
 * Presents an in-memory byte array as an uploaded file, so code that takes HttpPostedFileBase can
 * be given generated content.
 */
using System;
using System.Web;
using System.IO;

namespace Models
{
    public class MemoryPostedFile : HttpPostedFileBase
    {
        private readonly byte[] _fileBytes;

        public MemoryPostedFile(byte[] fileBytes, string fileName = null, string contentType = "png")
        {
            this._fileBytes = fileBytes;
            this.FileName = fileName;
            // The stream wraps the same array and is created only once, so every read moves one
            // shared position. A null array throws here.
            this.InputStream = new MemoryStream(fileBytes);
            this.ContentType = contentType;
        }

        public override int ContentLength
        {
            get { return this._fileBytes.Length; }
        }
        public override string FileName { get; }
        public override Stream InputStream { get; }
        public override String ContentType { get; }
    }
}

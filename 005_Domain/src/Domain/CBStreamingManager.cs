/*
 * Uploads a local file through the streaming client proxy, tagged with a fixed session id. The
 * file stream is opened outside the proxy's scope, so it stays open until Upload returns.
 */
using System;
using System.IO;

namespace Domain
{
    using MesaUtilities;

    public class CBStreamingManager
    {

        Guid _sessionid = new Guid("A39AE2D4-70B6-4D6F-82B2-488CBCF50E14"); //hard code
        
        public void Upload(string sourcePath, string destinationPath)
        {
            // FileMode.Open throws if sourcePath does not exist.
            using (FileStream imageFileStream = new FileStream(sourcePath, FileMode.Open))
            {
                using (CBStreamingClientProxy client = new CBStreamingClientProxy())
                {
                    // Data is the open stream itself; FileSize is its Length.
                    StreamingUpload request = new StreamingUpload()
                    {
                        SessionId = this._sessionid,
                        FilePath = destinationPath,
                        Data = imageFileStream,
                        FileSize = imageFileStream.Length
                    };
                    client.Upload(request);
                }
            }
        }
    }
}

using System;
using System.IO;
using System.ServiceModel;

namespace MesaUtilities
{
    /// <summary>
    /// A property of a form layout
    /// </summary>
    public class CBFormLayoutProperty
    {
    }

    /// <summary>
    /// A row of a form layout
    /// </summary>
    public class CBFormRow
    {
    }

    /// <summary>
    /// A file, or a chunk of it, sent to the streaming service
    /// </summary>
    [MessageContract]
    public class StreamingUpload
    {
        /// <summary>
        /// With a streamed body, WCF allows the Stream to be the only body member, so the session,
        /// path and size travel as message headers instead.
        /// </summary>
        [MessageHeader]
        public Guid SessionId { get; set; }
        [MessageHeader]
        public string FilePath { get; set; }
        [MessageHeader]
        public long FileSize { get; set; }
        [MessageBodyMember]
        public Stream Data { get; set; }
    }

    /// <summary>
    /// An option of a tab bar
    /// </summary>
    public class CBTabBarOption
    {
    }
}

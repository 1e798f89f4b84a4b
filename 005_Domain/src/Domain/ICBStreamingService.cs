using System.ServiceModel;
using MesaUtilities;

namespace Domain
{
    /// <summary>
    /// The CB server's streaming service: takes a file as a stream
    /// </summary>
    [ServiceContract]
    public interface ICBStreamingService
    {
        /// <summary>
        /// Returns nothing, but the operation is not one-way, so the caller still waits for the
        /// service's reply.
        /// </summary>
        [OperationContract]
        void Upload(StreamingUpload request);
    }
}

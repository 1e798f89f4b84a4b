using System.ServiceModel;
using MesaUtilities;

namespace Domain
{
    /// <summary>
    /// Client of the CB streaming service (its endpoint comes from the application's configuration)
    /// </summary>
    public class CBStreamingClientProxy : ClientBase<ICBStreamingService>, ICBStreamingService
    {
        /// <summary>
        /// Calls go through the channel ClientBase opens on first use.
        /// </summary>
        public void Upload(StreamingUpload request) => Channel.Upload(request);
    }
}

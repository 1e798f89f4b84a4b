/*
 * Declares a WCF service contract that streams an attachment down by its id and accepts uploads.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace MesaUtilities
{
    [ServiceContract]
    public interface IStreamingCBService
    {
        [OperationContract]
        Stream Download(Guid attachmentId);

        /// <summary>
        /// Upload is one-way, so callers get no reply or fault back from it.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        [WebInvoke(UriTemplate = "/api/upload", Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        void Upload(StreamingUpload request);
    }
}

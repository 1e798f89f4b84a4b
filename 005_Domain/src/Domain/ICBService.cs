/*
 * WCF contract with one operation, a JSON POST to /json/request that takes a CBAPIRequest and
 * returns a CBAPIResponse.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Domain
{
    [ServiceContract]
    public interface ICBService
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "/json/request", Method = "POST",
           RequestFormat = WebMessageFormat.Json,
           ResponseFormat = WebMessageFormat.Json)]
        CBAPIResponse Request(CBAPIRequest request);
    }
}

/*
 * Supports the related tab: item counts per object, the tab settings for an object type and saving
 * those settings, plus a VerifyTempdb call with no arguments. Each method sends one request and
 * hands the reply to HandleResponse before reading slot 0.
 */
using System;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// Nothing is read from the reply, so the caller sees only whatever HandleResponse does
        /// with it.
        /// </summary>
        public void VerifyTempdb()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_VerifyTempdb" });

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The counts come back as key-value pairs in slot 0.
        /// </summary>
        public CBKeyValuePair[] GetRelatedTabItemCounts(Guid objectId, int objectType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetRelatedTabItemCounts" });
            request.Add(objectId);
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<CBKeyValuePair>(0);
        }

        public CBEditRelatedItems GetRelatedTabSettings(int objectType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetRelatedTabSettings" });
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as CBEditRelatedItems;
        }

        /// <summary>
        /// Sends back the same CBEditRelatedItems type that GetRelatedTabSettings returns.
        /// </summary>
        public void SaveRelatedTabSettings(CBEditRelatedItems settings)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveRelatedTabSettings" });
            request.Add(settings);

            var response = Request(request);
            HandleResponse(response);
        }
    }
}

/*
 * Requests one page of map address models for a stored result set and object type, sending start
 * index and page size in that order. It returns slot 0's array without a null fallback.
 */
using System;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public MapAddressModel[] GetAddresses(Guid resultsId, int objectType, int startIndex, int pageSize)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetAddresses" });
            request.Add(resultsId);
            request.Add(objectType);
            request.Add(startIndex);
            request.Add(pageSize);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<MapAddressModel>(0);
        }
    }
}

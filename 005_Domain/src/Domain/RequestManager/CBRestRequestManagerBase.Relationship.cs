/*
 * Looks up the objects related to the given ids in one Get request. It sends the id list, the
 * object type array and the ActiveObjects value in that order, and returns BasicObject records
 * from slot 0.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public BasicObject[] GetRelatedObjects(List<Guid> objectIds, int[] objectTypes, ActiveObjects activeObject)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetRelatedObjects" });
            request.Add(objectIds);
            request.Add(objectTypes);
            request.Add(activeObject);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<BasicObject>(0);
        }
    }
}

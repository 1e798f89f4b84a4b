/*
 * Pages through a stored result set identified by resultsId and adds a result set to a line item.
 * Each runs as one request whose arguments are added in a fixed order, and each reads its result
 * from slot 0.
 */
using System;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// startRow and pageSize are forwarded unchanged, along with the object type and the view
        /// id.
        /// </summary>
        public BasicObject[] GetGridPage(Guid resultsId, int objectType, int startRow, int pageSize, int viewId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetGridPage" });
            request.Add(resultsId);
            request.Add(objectType);
            request.Add(startRow);
            request.Add(pageSize);
            request.Add(viewId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<BasicObject>(0);
        }

        /// <summary>
        /// Returns slot 0 parsed as an integer, with 0 passed as ParseInteger's second argument.
        /// </summary>
        public int AddResultSetToLineItem(Guid resultsId, int objectType, Guid ItemId, int itemType, int pageSize)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AddResultSetToLineItem" });
            request.Add(resultsId);
            request.Add(objectType);
            request.Add(ItemId);
            request.Add(itemType);
            request.Add(pageSize);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }
    }
}

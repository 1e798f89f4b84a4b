/*
 * Retrieves the quick links with a Get request that has no arguments and returns the QuickLink
 * array from reply slot 0.
 */
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public QuickLink[] GetQuickLinks()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetQuickLinks" });

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<QuickLink>(0);
        }
    }
}

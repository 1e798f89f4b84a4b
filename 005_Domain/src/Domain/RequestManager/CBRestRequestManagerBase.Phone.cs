/*
 * Asks the server to place a call to the given number through a Set request and returns slot 0 of
 * the reply parsed as a string.
 */
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public string PlaceCall(string phoneNumber)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_PlaceCall" });
            request.Add(phoneNumber);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0]);
        }
    }
}

/*
 * Fetches import settings entries for one upload type and returns slot 0's array as it is, which
 * may be null.
 */
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        public ImportSettingsInfo[] ImportGetSettingsFiles(UploadFileType typeOfImport)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_ImportGetSettingsFiles" });
            request.Add(typeOfImport);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<ImportSettingsInfo>(0);
        }
    }
}

/*
 * Loads and saves list and tabular view settings through the shared request pipeline. The Get
 * methods send view identifiers and read typed models from slot 0. Several others receive XML
 * strings that NorleNiaBase.XmlToDataSet turns into DataSets. Set requests send a settings model
 * and return nothing. Get_DataView is the one round trip that also sends a DataSet and replaces
 * its ref arguments from two response slots.
 */
using System.Data;
using MesaUtilities;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// All six arguments are sent, including the defaults, so the server always gets the same
        /// positional layout whichever optional values a caller omits.
        /// </summary>
        public CBCustomizeListModel GetCustomListSettings(int objectType, TabularViewType viewType, int customViewId = -1, ListDefault defaultType = ListDefault.Default, int gridId = -1, bool includeDropDowns = false)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetCustomListSettings" });
            request.Add(objectType);
            request.Add(viewType);
            request.Add(customViewId);
            request.Add(defaultType);
            request.Add(gridId);
            request.Add(includeDropDowns);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as CBCustomizeListModel;
        }

        /// <summary>
        /// The response is still passed to HandleResponse even though no value is read from it.
        /// </summary>
        public void SetCustomListSettings(CBCustomizeListModel listSettings)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetCustomListSettings" });
            request.Add(listSettings);

            var response = Request(request);
            HandleResponse(response);
        }

        public CBCustomizeListSettings GetTabularListSettings(int objectType, TabularViewType viewType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetTabularListSettings" });
            request.Add(objectType);
            request.Add(viewType);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as CBCustomizeListSettings;
        }

        public void SetTabularListSettings(CBCustomizeListSettings settings)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetTabularListSettings" });
            request.Add(settings);

            var response = Request(request);
            HandleResponse(response);
        }

        public DataSet Get_TabularViews(int objectType, TabularViewType viewType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_TabularViews" });
            request.Add(objectType);
            request.Add(viewType);

            var response = Request(request);
            HandleResponse(response);

            // Slot 0 holds XML text. It is first turned into a string and then into a DataSet; the
            // next three methods follow the same two-step path.
            return NorleNiaBase.XmlToDataSet(NorleNiaBase.ParseString(response[0]));
        }

        /// <summary>
        /// viewType is an int here, while the settings methods above take the TabularViewType enum.
        /// </summary>
        public DataSet Get_TabularViewDetail(int tablularViewID, int objectType, int viewType, int viewSize)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_TabularViewDetail" });
            request.Add(tablularViewID);
            request.Add(objectType);
            request.Add(viewType);
            request.Add(viewSize);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.XmlToDataSet(NorleNiaBase.ParseString(response[0]));
        }

        public DataSet Get_TabularViewColWidthDefaults(string fields, int resolution)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_TabularViewColWidthDefaults" });
            request.Add(fields);
            request.Add(resolution);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.XmlToDataSet(NorleNiaBase.ParseString(response[0]));
        }

        public DataSet Get_AutoCompleteOutlook(int objectType, string searchTerm)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_AutoCompleteOutlook" });
            request.Add(objectType);
            request.Add(searchTerm);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.XmlToDataSet(NorleNiaBase.ParseString(response[0]));
        }

        /// <summary>
        /// Both ref arguments serve as input and output: they are sent as they are, then
        /// overwritten from response slots 0 and 1.
        /// </summary>
        public void Get_DataView(int objectType, ref DataSet dsDataView, ref bool isDefault)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_DataView" });
            request.Add(objectType);
            // A null DataSet is sent as null. Otherwise it is serialized together with its schema,
            // so the receiver gets the column definitions as well as the rows.
            request.Add(dsDataView != null ? NorleNiaBase.DataSetToXmlWithSchema(dsDataView) : null);
            request.Add(isDefault);

            var response = Request(request);
            HandleResponse(response);

            // The caller's DataSet reference is replaced with a new one built from slot 0, so the
            // object passed in is not updated in place.
            dsDataView = NorleNiaBase.XmlToDataSet(NorleNiaBase.ParseString(response[0]));
            isDefault = NorleNiaBase.ParseBoolean(response[1], false);
        }
    }
}

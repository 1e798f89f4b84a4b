/*
 * Client calls for stored queries, search field metadata, activity listings and result sets held
 * by the server. Each call builds a named request, adds its arguments in order, sends it and
 * passes the response to HandleResponse before reading slots. The three Run methods share one
 * result shape: slot 0 parsed as a Guid becomes resultSetId and slot 1 parsed as an integer
 * becomes resultsCount. Several other calls take a Guid naming a result set, such as
 * GetActivityPage, GetFilteredDropDownValues and the upload methods. Calls that only change data
 * return nothing, or a value parsed from slot 0.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;
using Models;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// The query id is the only argument; slot 0 is cast with as, giving null when it is not a
        /// StoredQuery.
        /// </summary>
        public StoredQuery GetStoredQueryDetailById(int queryId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetStoredQueryDetailById" });
            request.Add(queryId);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as StoredQuery;
        }

        /// <summary>
        /// offset defaults to 0 and is always sent after queryId, so the request carries two
        /// arguments either way.
        /// </summary>
        public CBChartFindResultsResponse RunStoredQueryById(int queryId, int offset = 0)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_RunStoredQueryById" });
            request.Add(queryId);
            request.Add(offset);

            var response = Request(request);
            HandleResponse(response);

            return new CBChartFindResultsResponse
            {
                resultSetId = NorleNiaBase.ParseGuid(response[0]),
                resultsCount = NorleNiaBase.ParseInteger(response[1], 0)
            };
        }

        /// <summary>
        /// Same two-slot result as RunStoredQueryById, but sends the whole StoredQuery object in
        /// place of an id, followed by the offset.
        /// </summary>
        public CBChartFindResultsResponse RunStoredQueryByQuery(StoredQuery storedQuery, int offset = 0)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_RunStoredQueryByQuery" });
            request.Add(storedQuery);
            request.Add(offset);

            var response = Request(request);
            HandleResponse(response);

            return new CBChartFindResultsResponse
            {
                resultSetId = NorleNiaBase.ParseGuid(response[0]),
                resultsCount = NorleNiaBase.ParseInteger(response[1], 0)
            };
        }

        /// <summary>
        /// Sends two raw strings, args then filter, and reads back the same resultSetId and
        /// resultsCount pair.
        /// </summary>
        public CBChartFindResultsResponse RunStoredQueryForOutlook(string args, string filter)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_RunStoredQueryForOutlook" });
            request.Add(args);
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return new CBChartFindResultsResponse
            {
                resultSetId = NorleNiaBase.ParseGuid(response[0]),
                resultsCount = NorleNiaBase.ParseInteger(response[1], 0)
            };
        }

        /// <summary>
        /// Returns slot 0 converted with NorleNiaBase.ParseInteger, with 0 passed as the second
        /// argument.
        /// </summary>
        public int SaveStoredQuery(StoredQuery storedQuery)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveStoredQuery" });
            request.Add(storedQuery);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        public void DeleteStoredQuery(int queryId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteStoredQuery" });
            request.Add(queryId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// itemTypes defaults to an empty string and is still sent, so the request always carries
        /// two arguments.
        /// </summary>
        public SearchField[] GetSearchFields(int objectType, string itemTypes = "")
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetSearchFields" });
            request.Add(objectType);
            request.Add(itemTypes);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<SearchField>(0);
        }

        /// <summary>
        /// objectType goes before itemType; both are ints, so swapping them compiles but sends them
        /// in each other's place.
        /// </summary>
        public DropDownInformation GetSearchDropDownValues(int objectType, int itemType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetSearchDropDownValues" });
            request.Add(objectType);
            request.Add(itemType);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as DropDownInformation;
        }

        /// <summary>
        /// Same result as GetSearchDropDownValues, but sends the search id first, then objectType
        /// and itemType.
        /// </summary>
        public DropDownInformation GetFilteredDropDownValues(Guid searchId, int objectType, int itemType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetFilteredDropDownValues" });
            request.Add(searchId);
            request.Add(objectType);
            request.Add(itemType);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as DropDownInformation;
        }

        /// <summary>
        /// allObjects is sent before filterProfileId; slot 0 is read as a CBActivityGroup array.
        /// </summary>
        public CBActivityGroup[] GetActivityGroups(bool allObjects, int filterProfileId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetActivityGroups" });
            request.Add(allObjects);
            request.Add(filterProfileId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<CBActivityGroup>(0);
        }

        /// <summary>
        /// Sends nine arguments in a fixed order: resultsId, startIndex, pageSize, includeGroups,
        /// userFilter, moreFields, customListSettingsObjectType, timezone, profileId. The three
        /// optional ones at the end are sent even at their defaults of 0, an empty string and 0.
        /// </summary>
        public CBActivity[] GetActivityPage(Guid resultsId, int startIndex, int pageSize, bool includeGroups, ActivityUserFilter userFilter, List<string> moreFields, int customListSettingsObjectType = 0, string timezone = "", int profileId = 0)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetActivityPage" });
            request.Add(resultsId);
            request.Add(startIndex);
            request.Add(pageSize);
            request.Add(includeGroups);
            request.Add(userFilter);
            request.Add(moreFields);
            request.Add(customListSettingsObjectType);
            request.Add(timezone);
            request.Add(profileId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<CBActivity>(0);
        }

        /// <summary>
        /// objectType defaults to 0 and is always sent after includeInactive.
        /// </summary>
        public ListPickerModel GetActivityFilter_Groups(bool includeInactive, int objectType = 0)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetActivityFilter_Groups" });
            request.Add(includeInactive);
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as ListPickerModel;
        }

        public ListPickerModel GetActivityFilter_LinkedTypes()
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetActivityFilter_LinkedTypes" });

            var response = Request(request);
            HandleResponse(response);

            return response[0] as ListPickerModel;
        }

        /// <summary>
        /// Sends the picker model back as a Set call; nothing is read from the response.
        /// </summary>
        public void SaveActivityFilter_Groups(ListPickerModel objectGroups)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveActivityFilter_Groups" });
            request.Add(objectGroups);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The Guid list is sent before the target results id, and slot 0 is converted to a Guid.
        /// </summary>
        public Guid UploadGuidsToResultSet(List<Guid> guids, Guid resultsId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UploadGuidsToResultSet" });
            request.Add(guids);
            request.Add(resultsId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Shares the method name Set_UploadResultSet with the overload below but sends one
        /// argument and reads slot 0 as a Guid; the two-argument overload reads slot 0 as an
        /// integer.
        /// </summary>
        public Guid UploadResultSet(List<Guid> objectList)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UploadResultSet" });
            request.Add(objectList);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Sends resultsId first and then the list, the reverse of the order UploadGuidsToResultSet
        /// uses.
        /// </summary>
        public int UploadResultSet(Guid resultsId, List<Guid> objectList)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UploadResultSet" });
            request.Add(resultsId);
            request.Add(objectList);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        /// <summary>
        /// The parameter named request is the caller's ObjectListRequest payload, so the outgoing
        /// call is held in apiRequest to keep the two apart.
        /// </summary>
        public ObjectListResult ObjectListRequest(ObjectListRequest request)
        {
            var apiRequest = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_ObjectListRequest" });
            apiRequest.Add(request);

            var response = Request(apiRequest);
            HandleResponse(response);

            return response[0] as ObjectListResult;
        }
    }
}

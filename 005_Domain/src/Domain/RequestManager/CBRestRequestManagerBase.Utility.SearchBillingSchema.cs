/*
 * Display formatting plus operations on server result sets identified by a Guid. It copies ranges
 * of a set, lists its object ids, counts pre-bills, marks its records inactive, deletes them,
 * builds new sets from field searches or by merging sets, and lists linked objects. Every call
 * builds a named request, adds its arguments in order, sends it and calls HandleResponse before
 * reading any slot. Methods with several results spread them over numbered slots and hand them
 * back through out parameters, or through a ListFilterResults built from a Guid in slot 0 and a
 * count in slot 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using Models;

namespace Domain
{
    public partial class CBRestRequestManagerBase
    {
        /// <summary>
        /// Two overloads share Get_GetFieldDisplayValue and differ in how the field is named: a
        /// string id here, an objectType and itemType pair below. format defaults to an empty
        /// string and is always sent last.
        /// </summary>
        public string GetFieldDisplayValue(object val, string fieldId, string format = "")
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetFieldDisplayValue" });
            request.Add(val);
            request.Add(fieldId);
            request.Add(format);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0]);
        }

        public string GetFieldDisplayValue(object val, int objectType, int itemType, string format = "")
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetFieldDisplayValue" });
            request.Add(val);
            request.Add(objectType);
            request.Add(itemType);
            request.Add(format);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseString(response[0]);
        }

        /// <summary>
        /// rangesToCopy is params, so callers may list ranges inline or pass none, in which case an
        /// empty array is sent.
        /// </summary>
        public FilterResult CopyResultSet(Guid resultsId, params IndexRange[] rangesToCopy)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_CopyResultSet" });
            request.Add(resultsId);
            request.Add(rangesToCopy);

            var response = Request(request);
            HandleResponse(response);

            return response[0] as FilterResult;
        }

        public Guid[] GetResultSetObjectIds(Guid resultsId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetResultSetObjectIds" });
            request.Add(resultsId);

            var response = Request(request);
            HandleResponse(response);

            // A null slot becomes an empty object array, so the result is then an empty Guid
            // array.
            var values = response.GetArray<object>(0) ?? new object[0];
            // Slot 0 arrives as untyped objects, so each element is converted with
            // NorleNiaBase.ParseGuid.
            return values.Select(value => NorleNiaBase.ParseGuid(value)).ToArray();
        }

        /// <summary>
        /// Returns slot 0 converted with NorleNiaBase.ParseInteger, with 0 passed as the second
        /// argument.
        /// </summary>
        public int GetNumberOfPreBills(Guid resultsId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetNumberOfPreBills" });
            request.Add(resultsId);

            var response = Request(request);
            HandleResponse(response);

            return NorleNiaBase.ParseInteger(response[0], 0);
        }

        /// <summary>
        /// Both out values are filled from slots 0 and 1 after HandleResponse; they are totals
        /// reported by the response, not counted here.
        /// </summary>
        public void SetResultSetInactive(Guid resultsId, bool inactive, bool clearResults, out int totalRecords, out int editedRecords)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetResultSetInactive" });
            request.Add(resultsId);
            request.Add(inactive);
            request.Add(clearResults);

            var response = Request(request);
            HandleResponse(response);

            totalRecords = NorleNiaBase.ParseInteger(response[0], 0);
            editedRecords = NorleNiaBase.ParseInteger(response[1], 0);
        }

        /// <summary>
        /// Shorter overload of Set_DeleteWithResultSet that sends only resultsId and clearResults
        /// and reads nothing back.
        /// </summary>
        public void DeleteWithResultSet(Guid resultsId, bool clearResults)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteWithResultSet" });
            request.Add(resultsId);
            request.Add(clearResults);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Sends isUserAction, which defaults to false, as a third argument and unpacks four slots:
        /// the total count, a DeletionInfoModel, an in-background flag and an error message.
        /// </summary>
        public void DeleteWithResultSet(Guid resultsId, bool clearResults, out int totalRecords, out DeletionInfoModel DeletionInfoModel, out bool inBackground, out string errorMessage, bool isUserAction = false)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteWithResultSet" });
            request.Add(resultsId);
            request.Add(clearResults);
            request.Add(isUserAction);

            var response = Request(request);
            HandleResponse(response);

            totalRecords = NorleNiaBase.ParseInteger(response[0], 0);
            // The out parameter has the same name as its type, so the cast spells out
            // MesaUtilities.DeletionInfoModel to refer to the type.
            DeletionInfoModel = response[1] as MesaUtilities.DeletionInfoModel;
            inBackground = NorleNiaBase.ParseBoolean(response[2], false);
            errorMessage = NorleNiaBase.ParseString(response[3]);
        }

        /// <summary>
        /// searchedObjectType and objectType are both ints, sent first and last. Swapping them
        /// compiles but changes the request.
        /// </summary>
        public ListFilterResults GetObjectsByFieldsAndValues(int searchedObjectType, CBKeyValuePairCollection searchFieldAndValue, SearchType searchType, int objectType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetObjectsByFieldsAndValues" });
            request.Add(searchedObjectType);
            request.Add(searchFieldAndValue);
            request.Add(searchType);
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);

            return new ListFilterResults(NorleNiaBase.ParseGuid(response[0]), NorleNiaBase.ParseInteger(response[1], 0));
        }

        /// <summary>
        /// deleteAfterMerge defaults to true and is always sent last, after the merge type.
        /// </summary>
        public ListFilterResults GetObjectsByMergingResults(int objectType, List<Guid> resultsToMerge, MergeType mergeType, bool deleteAfterMerge = true)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetObjectsByMergingResults" });
            request.Add(objectType);
            request.Add(resultsToMerge);
            request.Add(mergeType);
            request.Add(deleteAfterMerge);

            var response = Request(request);
            HandleResponse(response);

            return new ListFilterResults(NorleNiaBase.ParseGuid(response[0]), NorleNiaBase.ParseInteger(response[1], 0));
        }

        public BasicObject[] GetLinkedObjects(Guid resultsId, bool includeDependantObjects)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetLinkedObjects" });
            request.Add(resultsId);
            request.Add(includeDependantObjects);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<BasicObject>(0);
        }
    }
}

/*
 * Wraps remote calls for search, conflict checks, time sheets, billing groups, billing rate tables
 * with their versions and entries, time entry rates, timers, field information and stored queries.
 * Almost every method follows the same steps. GetRequest builds a request from a method name and,
 * where given, a Get or Set type. Arguments are added one at a time with Add, Request sends the
 * request, and HandleResponse checks the reply before any result is read. Results are read by
 * position or with GetArray. The methods share no state of their own, only the inherited helpers,
 * so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MesaUtilities;
using Models;
using MesaUtilities.InvoiceModels;
using Domain;
using MesaUtilities.RateTableModels;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
    #region Search

        /// <summary>
        /// Sends the settings array and then the conflict-check flag as a Set request. The result
        /// is the array read back from the response, not the array passed in, and it is returned
        /// without the empty-array substitution used by the list methods below.
        /// </summary>
        public ObjectSearchSettings[] SaveSearchSettings(ObjectSearchSettings[] searchSettings, bool isGlobalConflictCheck = false)
        {
            // The arguments carry no names, so the order of the Add calls is the order the remote
            // method receives them in: settings first, then the flag.
            var request = GetRequest(new RequestMethod{ MethodName = "Set_UpdateSearchSettings", RequestType = RequestType.Set });
            request.Add(searchSettings);
            request.Add(isGlobalConflictCheck);
            var response = Request(request);
            HandleResponse(response);
            return response.GetArray<ObjectSearchSettings>();
        }

        public SearchViewSettings GetSearchTypes(bool isConflictCheck)
        {
            // No RequestType is set on this RequestMethod, unlike the Set calls in this file.
            var request = GetRequest(new RequestMethod { MethodName = "Crm_GetSearchTypes" });
            request.Add(isConflictCheck);
            var response = Request(request);
            HandleResponse(response);
            // The "as" cast gives null instead of throwing when slot 0 is missing or of another
            // type, so callers must allow for a null result.
            return response.Get(0) as SearchViewSettings;
        }
        
        public SearchViewSettings GetConflictCheckTypes()
        {
            // This takes no arguments but has the same request and result shape as GetSearchTypes,
            // and the same null-on-mismatch cast.
            var request = GetRequest(new RequestMethod { MethodName = "Crm_GetConflictCheckTypes" });
            var response = Request(request);
            HandleResponse(response);
            return response.Get(0) as SearchViewSettings;
        }        
        ///<param name="objectType">Corresponding values:
        ///1 = ~Individual, 
        ///2 = ~Organization
        ///4 = ~Ticket, 
        ///3 = ~Project</param>
        ///<param name="searchValue">Search Value</param>
        ///<param name="searchObject">Search Settings</param>
        public ListFilterResults RunSearch(int objectType, string searchValue, object searchObject)
        {
            // Four arguments are sent in this order: type, value, a fixed true and the caller's
            // search object.
            var request = GetRequest(new RequestMethod { MethodName = "Crm_RunSearch" });
            request.Add(objectType);
            request.Add(searchValue);
            // This third argument is always the literal true, so no caller of RunSearch can send
            // any other value in this slot.
            request.Add(true);
            request.Add(searchObject);
            var response = Request(request);
            HandleResponse(response);
            // The reply has two slots, a result Guid in slot 0 and a row count in slot 1. Both are
            // packed into a ListFilterResults, and -1 is given as the count's fallback argument.
            return new ListFilterResults(response[0].ParseGuid(), response[1].ParseInteger(-1));
        }

        public FilterResultWithObjectType[] RunGlobalSearch(int objectType, string searchValue)
        {
            // This uses the Request overload that takes the method name and an argument array in
            // one call. No separate HandleResponse call appears here, and the array goes back
            // without null substitution.
            return Request("Crm_RunGlobalSearch", new object[] { objectType, searchValue }).GetArray<FilterResultWithObjectType>();
        }

        public Guid SearchRelatedItems(int objectType, int searchInactive, string searchValue, Guid resultsid, out int rowCount, Guid lastSearch)
        {
            // The five arguments are sent as type, inactive flag, search value, resultsid and
            // lastSearch. lastSearch comes after the out parameter in the signature but is still
            // added last.
            var request = GetRequest(new RequestMethod { MethodName = "Get_SearchRelatedItems" });
            request.Add(objectType);
            request.Add(searchInactive);
            request.Add(searchValue);
            request.Add(resultsid);
            request.Add(lastSearch);
            var response = Request(request);
            HandleResponse(response);
            // The Guid is read before the out value is assigned, and both reads happen only after
            // HandleResponse has passed.
            var returnValue = response[0].ParseGuid();
            // The row count comes from slot 1 with -1 as its fallback argument. A caller can
            // therefore tell that value apart from a real count of zero returned by the server.
            rowCount = response[1].ParseInteger(-1);
            return returnValue;
        }

        ///<param name="objectType">Corresponding values:
        ///1 = ~Individual, 
        ///2 = ~Organization
        ///4 = ~Ticket, 
        ///3 = ~Project</param>
        ///<param name="searchValue">Search Value</param>
        ///<param name="rowCount">Row Count</param>
        ///<param name="inActiveFlag">Corresponding values:
        ///0 = ~Return only Active projects, 
        ///1 = ~Return only InActive projects, 
        ///2 = ~Return both Active and InActive projects.</param>
        ///<param name="isCandidateFlag">Corresponding values:
        ///0 = ~Return NOT Candidates, 
        ///1 = ~Return Candidates.</param>
        public Guid RunSearchObjects(int objectType, string searchValue, out int rowCount, int inActiveFlag = 0, int isCandidateFlag = 0)
        {
            // The optional flags always go out, defaulting to 0, so the remote method receives
            // four arguments whether or not the caller supplies them.
            var request = GetRequest(new RequestMethod { MethodName = "Crm_RunSearchObjects" });
            request.Add(objectType);
            request.Add(searchValue);
            request.Add(inActiveFlag);
            request.Add(isCandidateFlag);
            var response = Request(request);
            HandleResponse(response);
            // This returns the result Guid from slot 0 and the row count from slot 1 through the
            // out parameter, as in SearchRelatedItems.
            var returnValue = response[0].ParseGuid();
            rowCount = response[1].ParseInteger(-1);
            return returnValue;
        }
        
        public ConflictCheckSearchInitialResult RunConflictCheckSearch2(string searchValue, int inActiveFlag = 0)
        {
            // Only the search text and the inactive flag are sent. When the flag is omitted it is
            // 0, the same default used by RunSearchObjects.
            var request = GetRequest(new RequestMethod { MethodName = "Crm_RunConflictCheckSearch2" });
            request.Add(searchValue);
            request.Add(inActiveFlag);
            var response = Request(request);
            HandleResponse(response);
            // The "as" cast gives null when slot 0 is not a ConflictCheckSearchInitialResult.
            return response.Get(0) as ConflictCheckSearchInitialResult;
        }

        public ConflictCheckSearchResultItem[] Get_ConflictCheck_ItemPage(Guid resultsId, int startIndex, int pageSize)
        {
            // This fetches one page of an existing result set. The id, start index and page size
            // are sent in that order. For example, startIndex 40 with pageSize 20 requests the
            // window that begins at index 40.
            var request = GetRequest(new RequestMethod { MethodName = "Get_ConflictCheck_ItemPage" });
            request.Add(resultsId);
            request.Add(startIndex);
            request.Add(pageSize);
            var response = Request(request);
            HandleResponse(response);
            // The page array is returned as read, with no empty-array substitution, unlike the
            // rate table lists below.
            return response.GetArray<ConflictCheckSearchResultItem>();
        }

        public FilterResultForObjectTab[] SplitResultsByObjectType(Guid resultsId)
        {
            // The only argument is the results id. The reply is read whole as an array of
            // per-object-type results.
            var request = GetRequest(new RequestMethod { MethodName = "Get_SplitResultsByObjectType" });
            request.Add(resultsId);
            var response = Request(request);
            HandleResponse(response);
            return response.GetArray<FilterResultForObjectTab>();
        }

        public SearchFilterField[] GetSearchFilters(SearchFilterCriteria filterCriteria)
        {
            // The filter criteria object is sent as a single argument and the fields come back as
            // an array.
            var request = GetRequest(new RequestMethod { MethodName = "Crm_GetSearchFilters" });
            request.Add(filterCriteria);
            var response = Request(request);
            HandleResponse(response);
            return response.GetArray<SearchFilterField>();
        }

        public TimeSheetEntryLine[] GetTimeSheetTimeEntries(TimeSheetFilter filter)
        {
            // The filter object is the only argument. The same TimeSheetFilter type also drives
            // GetTimeEntriesMonthData below.
            var request = GetRequest(new RequestMethod { MethodName = "Crm_GetTimeSheetTimeEntries" });
            request.Add(filter);
            var response = Request(request);
            HandleResponse(response);
            // The null-coalescing operator turns a missing array into an empty one, so callers can
            // enumerate the result without checking for null.
            return response.GetArray<TimeSheetEntryLine>() ?? new TimeSheetEntryLine[] { };
        }
        
        public TimeSheetMonthData GetTimeEntriesMonthData(TimeSheetFilter filter)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Crm_GetTimeEntriesMonthData" });
            request.Add(filter);
            var response = Request(request);
            HandleResponse(response);
            // Slot 0 is cast to TimeSheetMonthData and gives null when it holds something else.
            return response.Get(0) as TimeSheetMonthData;
        }

        #endregion

        #region Billing Group

        public List<CBKeyValuePair> GetBillingGroupList()
        {
            // This uses the GetRequest overload that takes a name and a type directly, instead of
            // a RequestMethod object.
            var request = GetRequest("Get_GetBillingGroupList", RequestType.Get);
            var response = Request(request);
            HandleResponse(response);
            var x = response.GetArray<CBKeyValuePair>();
            // A null array becomes a new empty list, and otherwise the array is copied into a
            // List, so the method never returns null.
            return x == null ? new List<CBKeyValuePair>() : x.ToList();
        }

        public List<BillingGroupModel> GetBillingGroups(bool getTimekeepersList = false)
        {
            var request = GetRequest("Get_GetBillingGroups", RequestType.Get);
            // The timekeepers flag is the only argument and defaults to false, so callers get
            // groups without timekeepers unless they ask for them.
            request.Add(getTimekeepersList);
            var response = Request(request);
            HandleResponse(response);
            var x = response.GetArray<BillingGroupModel>();
            return x == null ? new List<BillingGroupModel>() : x.ToList();
        }

        public BillingGroupModel GetBillingGroup(Guid groupId, bool getTimekeepersList = false)
        {
            var request = GetRequest("Get_GetBillingGroup", RequestType.Get);
            // The group id and then the timekeepers flag are sent, the same order and default as
            // GetBillingGroups.
            request.Add(groupId);
            request.Add(getTimekeepersList);
            var response = Request(request);
            HandleResponse(response);
            // This reads slot 0 with an "as" cast, so an unmatched reply yields null rather than
            // an exception.
            return response[0] as BillingGroupModel;
        }

        public void DeleteBillingGroup(Guid groupId)
        {
            // Nothing is returned. Any failure shows up only through HandleResponse.
            var request = GetRequest("Set_DeleteBillingGroup", RequestType.Set);
            request.Add(groupId);
            var response = Request(request);
            HandleResponse(response);
        }

        public bool WillDeleteBillingGroupImpactRates(Guid groupId)
        {
            // This Get request takes the same single group id argument as DeleteBillingGroup and
            // returns only a parsed boolean.
            var request = GetRequest("Get_WillDeleteBillingGroupImpactRates");
            request.Add(groupId);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        public BillingGroupModel UpdateBillingGroup(BillingGroupModel model)
        {
            // The model is sent whole, and the BillingGroupModel in the reply is returned, not the
            // instance passed in.
            var request = GetRequest("Set_UpdateBillingGroup", RequestType.Set);
            request.Add(model);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingGroupModel;
        }

        public decimal GetBillingGroupOrTimekeeperRate(Guid groupOrUserId)
        {
            // A single Guid is sent that may identify either a billing group or a user. Choosing
            // between the two is left to the remote method.
            var request = GetRequest("Get_GetBillingGroupOrTimekeeperRate");
            request.Add(groupOrUserId);
            var response = Request(request);
            HandleResponse(response);
            // Slot 0 is parsed as a decimal rate.
            return response[0].ParseDecimal();
        }

        #endregion

        #region Billing Rate Table
        public List<BillingRateTable> GetBillingRateTables()
        {
            var request = GetRequest("Get_GetBillingRateTables");
            var response = Request(request);
            HandleResponse(response);
            // An empty list stands in for a null array, the same rule as the other list getters.
            var x = response.GetArray<BillingRateTable>();
            return x == null ? new List<BillingRateTable>() : x.ToList();
        }

        public BillingRateTable GetBillingRateTable(Guid tableId)
        {
            var request = GetRequest("Get_GetBillingRateTable");
            request.Add(tableId);
            var response = Request(request);
            HandleResponse(response);
            // Gives null when slot 0 is not a BillingRateTable.
            return response[0] as BillingRateTable;
        }

        public List<NameGuidType> GetObjectsUsingRateTable(Guid tableId, out int totalRows, bool loadAllRows = false)
        {
            // The out parameter is set before the call so it holds 0 at the start and is always
            // assigned.
            totalRows = 0;
            var request = GetRequest("Get_GetObjectsUsingRateTable");
            request.Add(tableId);
            // loadAllRows is sent after the table id and defaults to false.
            request.Add(loadAllRows);
            var response = Request(request);
            HandleResponse(response);
            var x = response.GetArray<NameGuidType>();
            // The total comes from slot 1 and is read separately from the item array, so the two
            // values are parsed independently.
            totalRows = response.Get(1).ParseInteger();
            // Both a null array and an empty one give a new empty list. Only a non-empty array is
            // copied.
            return x != null && x.Any() ? x.ToList() : new List<NameGuidType>();
        }

        public Guid GetDefaultRateTableIdForObject(Guid objectId)
        {
            // The object id is the only argument, and slot 0 is parsed as the table Guid.
            var request = GetRequest("Get_GetDefaultRateTableIdForObject");
            request.Add(objectId);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseGuid();
        }
        
        public DefaultRateTableChangeStatistics[] GetDefaultRateTableChangeStatistics(DateTime? effectiveDate)
        {
            // The nullable date is wrapped in the argument array as is, so a null date is passed
            // through as null. This uses the one-call overload with no separate HandleResponse.
            return Request("Get_GetDefaultRateTableChangeStatistics", new object[]{effectiveDate}).GetArray<DefaultRateTableChangeStatistics>();                        
        }

        public BillingRateTable GetDefaultBillingRateTable()
        {
            var request = GetRequest("Get_GetDefaultBillingRateTable");
            var response = Request(request);
            HandleResponse(response);
            // Nothing is sent. Slot 0 is cast to BillingRateTable and gives null on a mismatch.
            return response[0] as BillingRateTable;
        }
        
        public void DeleteBillingRateTable(Guid tableId)
        {
            // This is a Set request with the table id only, and it returns no value.
            var request = GetRequest("Set_DeleteBillingRateTable", RequestType.Set);
            request.Add(tableId);
            var response = Request(request);
            HandleResponse(response);
        }

        public bool WillDeleteRateTableImpactRates(Guid tableId)
        {
            // This Get request takes the same single id argument as DeleteBillingRateTable and
            // returns a parsed boolean.
            var request = GetRequest("Get_WillDeleteRateTableImpactRates");
            request.Add(tableId);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        /// <exception cref="ArgumentException">
        /// Invalid model
        /// </exception>
        public BillingRateTable UpdateBillingRateTableNameAndId(BillingRateTable model)
        {
            // The model is sent and the table in the reply is returned. The documented
            // ArgumentException for an invalid model would surface through this call chain.
            var request = GetRequest("Set_UpdateBillingRateTableNameAndId", RequestType.Set);
            request.Add(model);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingRateTable;
        }
        #endregion

        #region Billing Rate Table Version

        public List<BillingRateTableVersion> GetBillingRateTableVersions(Guid tableId, RateTableVersionsFilter filter = RateTableVersionsFilter.None)
        {
            var request = GetRequest("Get_GetBillingRateTableVersions");
            request.Add(tableId);
            // The filter enum is added as is, unlike UpdateTimeEntryRates, which casts its option
            // enum to int. It defaults to RateTableVersionsFilter.None.
            request.Add(filter);
            var response = Request(request);
            HandleResponse(response);
            var x = response.GetArray<BillingRateTableVersion>();
            // A null array becomes an empty list.
            return x == null ? new List<BillingRateTableVersion>() : x.ToList();
        }

        public BillingRateTableVersion GetBillingRateTableCurrentVersion(Guid tableId, bool getMissingTimekeepers = false)
        {
            // The table id and then the missing-timekeepers flag are sent.
            var request = GetRequest("Get_GetBillingRateTableCurrentVersion");
            request.Add(tableId);
            request.Add(getMissingTimekeepers);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingRateTableVersion;
        }
        
        public BillingRateTableVersion GetBillingRateTableVersion(Guid versionId, bool getMissingTimekeepers = false)
        {
            // This has the same shape as GetBillingRateTableCurrentVersion but is keyed by the
            // version id instead of the table id.
            var request = GetRequest("Get_GetBillingRateTableVersion");
            request.Add(versionId);
            request.Add(getMissingTimekeepers);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingRateTableVersion;
        }

        public int GetRateTableVersionsCount(Guid rateTableId)
        {
            var request = GetRequest("Get_GetRateTableVersionsCount");
            request.Add(rateTableId);
            var response = Request(request);
            HandleResponse(response);
            // Slot 0 is parsed as an integer count.
            return response[0].ParseInteger();
        }

        public bool GetAnyMattersLosingExceptions(Guid? clientId)
        {
            var request = GetRequest("Get_GetAnyMattersLosingExceptions");
            // The nullable client id is added even when it is null, so the argument slot is always
            // present.
            request.Add(clientId);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        /// <exception cref="ArgumentException">
        /// Invalid param GUID
        /// </exception>
        public bool WillParamUpdateTimeEntryRates(Guid? objectId = null, Guid? userId = null, Guid? groupId = null, Guid? rateTableId = null)
        {
            // All four nullable ids are sent in a fixed order: object, user, group, rate table.
            // They are added even when null, so a caller who sets only rateTableId still sends
            // three nulls ahead of it.
            var request = GetRequest("Get_WillParamUpdateTimeEntryRates");
            request.Add(objectId);
            request.Add(userId);
            request.Add(groupId);
            request.Add(rateTableId);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        /// <exception cref="ArgumentException">
        /// Version doesn't exist
        /// </exception>
        public void DeleteBillingRateTableVersion(Guid versionId)
        {
            // This is a Set request with the version id only. The documented missing-version
            // ArgumentException would come through the request handling.
            var request = GetRequest("Set_DeleteBillingRateTableVersion", RequestType.Set);
            request.Add(versionId);
            var response = Request(request);
            HandleResponse(response);
        }

        public bool WillDeleteRateTableVersionImpactRates(Guid versionId)
        {
            // This takes the same single version id argument as DeleteBillingRateTableVersion and
            // returns a parsed boolean.
            var request = GetRequest("Get_WillDeleteRateTableVersionImpactRates");
            request.Add(versionId);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        /// <exception cref="ArgumentException">
        /// Invalid model
        /// </exception>
        public BillingRateTableVersion UpdateBillingRateTableVersion(BillingRateTableVersion model)
        {
            // The version in the reply, not the model passed in, is returned through an "as" cast.
            var request = GetRequest("Set_UpdateBillingRateTableVersion", RequestType.Set);
            request.Add(model);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingRateTableVersion;
        }
        #endregion

        #region Billing Rate Table Entry
        public List<BillingRateTableEntry> GetBillingRateTableEntriesByVersion(Guid versionId)
        {
            // Entries for one version are read as an array and turned into a list that is never
            // null.
            var request = GetRequest("Get_GetBillingRateTableEntriesByVersion");
            request.Add(versionId);
            var response = Request(request);
            HandleResponse(response);
            var entries = response.GetArray<BillingRateTableEntry>();
            return entries == null ? new List<BillingRateTableEntry>() : entries.ToList();
        }

        public List<BillingRateTableEntry> GetBillingRateTableEntriesForNewVersion(Guid rateTableId)
        {
            // Only the rate table id is sent. The entries returned are read the same way as
            // GetBillingRateTableEntriesByVersion.
            var request = GetRequest("Get_GetBillingRateTableEntriesForNewVersion");
            request.Add(rateTableId);
            var response = Request(request);
            HandleResponse(response);
            var entries = response.GetArray<BillingRateTableEntry>();
            return entries == null ? new List<BillingRateTableEntry>() : entries.ToList();
        }

        public List<BillingRateTableEntry> GetBillingRateTableEntriesByObject(Guid objectId, Guid versionId, out bool usesDefault, bool getDefaultTable = false)
        {
            // Three arguments are sent in this order: object id, version id, then the
            // default-table flag, which comes last in the signature as well.
            var request = GetRequest("Get_GetBillingRateTableEntriesByObject");
            request.Add(objectId);
            request.Add(versionId);
            request.Add(getDefaultTable);
            var response = Request(request);
            HandleResponse(response);
            var entries = response.GetArray<BillingRateTableEntry>();
            // usesDefault is parsed from slot 1 with true given as its fallback argument. It is
            // assigned only after HandleResponse succeeds.
            usesDefault = response.Get(1).ParseBoolean(true);
            return entries == null ? new List<BillingRateTableEntry>() : entries.ToList();
        }

        public BillingRateTableFormModel GetBillingRateTableFormModel(Guid objectId)
        {
            var request = GetRequest("Get_GetBillingRateTableFormModel");
            request.Add(objectId);
            var response = Request(request);
            HandleResponse(response);
            // A single form model is read from slot 0, and null is returned on a type mismatch.
            return response[0] as BillingRateTableFormModel;
        }

        public BillingRateTableEntry GetBillingRateTableEntry(Guid entryId)
        {
            var request = GetRequest("Get_GetBillingRateTableEntry");
            request.Add(entryId);
            var response = Request(request);
            HandleResponse(response);
            // Gives null when slot 0 is not a BillingRateTableEntry.
            return response[0] as BillingRateTableEntry;
        }

        /// <exception cref="ArgumentException">
        /// Entry id doesn't exist
        /// </exception>
        public void DeleteBillingRateTableEntry(Guid entryId)
        {
            // This is a Set request with the entry id only, and it returns no value.
            var request = GetRequest("Set_DeleteBillingRateTableEntry", RequestType.Set);
            request.Add(entryId);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <exception cref="ArgumentException">
        /// Invalid client id
        /// </exception>
        public void DeleteMatterRateTableExceptions(Guid? clientId = null)
        {
            var request = GetRequest("Set_DeleteMatterRateTableExceptions", RequestType.Set);
            // The client id defaults to null and is still added as an argument when it is null.
            request.Add(clientId);
            var response = Request(request);
            HandleResponse(response);
        }

        public BillingRateTableEntry UpdateBillingRateTableEntry(BillingRateTableEntry model)
        {
            var request = GetRequest("Set_UpdateBillingRateTableEntry", RequestType.Set);
            request.Add(model);
            var response = Request(request);
            HandleResponse(response);
            // The entry in the reply is returned in place of the model that was sent.
            return response[0] as BillingRateTableEntry;
        }

        public RateTableExceptionsModel UpdateRateTableExceptions(RateTableExceptionsModel model)
        {
            var request = GetRequest("Set_UpdateRateTableExceptions", RequestType.Set);
            request.Add(model);
            var response = Request(request);
            HandleResponse(response);
            // The exceptions model goes out as a single argument, and the RateTableExceptionsModel
            // in the reply is returned.
            return response[0] as RateTableExceptionsModel;
        }
        #endregion

        #region Timeentry Rate

        /// <exception cref="ArgumentException">
        /// One or more passed parameters were invalid
        /// </exception>
        public void UpdateTimeEntryRates(RateTableChangeOption option, bool overrideManual = false, Guid? objectId = null, Guid? userId = null, Guid? groupId = null, Guid? rateTableId = null, List<Guid> timeEntryIds = null)
        {
            // The order sent differs from the signature. The option goes first, then the four ids,
            // then overrideManual, then the id list. This keeps the Add order of
            // WillParamUpdateTimeEntryRates for the ids.
            var request = GetRequest("Set_UpdateTimeEntryRates", RequestType.Set);
            // The enum is sent as its int value, not as the enum itself.
            request.Add((int)option);
            request.Add(objectId);
            request.Add(userId);
            request.Add(groupId);
            request.Add(rateTableId);
            request.Add(overrideManual);
            // The id list becomes a single comma-joined string of Guid texts. For example, two ids
            // give "id1,id2" with no spaces, and a null or empty list gives string.Empty.
            if (timeEntryIds != null && timeEntryIds.Count > 0)
            {
                request.Add(string.Join(",", timeEntryIds));
            }
            else
            {
                // An empty string is still added, so the argument count stays the same whether or
                // not ids are given.
                request.Add(string.Empty);
            }
            
            var response = Request(request);
            HandleResponse(response);
        }

        public void ChangeDefaultRateTableAndUpdateTimeEntryRates(ChangeDefaultRateTableModel defaultRateTableModel, UpdateTimeEntryRatesModel timeEntryRatesModel)
        {
            // The two models are sent as separate arguments, the default-table model first, in a
            // single Set request.
            var request = GetRequest("Set_ChangeDefaultRateTableAndUpdateTimeEntryRates", RequestType.Set);
            request.Add(defaultRateTableModel);
            request.Add(timeEntryRatesModel);
            var response = Request(request);
            HandleResponse(response);
        }

        #endregion

        #region TimeExpense timer

        public bool StopTimeExpenseTimers()
        {
            // No arguments are sent, and slot 0 is parsed as a boolean.
            var request = GetRequest(new RequestMethod { MethodName = "Crm_StopTimeExpenseTimers", RequestType = RequestType.Set });            
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }

        ///throws ArgumentException when argument is invalid
        public string StartTimer(Guid timeExpenseId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Crm_StartTimer", RequestType = RequestType.Set });
            request.Add(timeExpenseId);
            var response = Request(request);
            HandleResponse(response);
            // Unlike the Guid-returning global and ATC timers, this result is parsed as a string.
            return response[0].ParseString();
        }

        #endregion

        #region Matter Timer
        
        public Guid StartGlobalTimer(Guid timerId)
        {
            // The timer id is the only argument, and slot 0 is parsed as a Guid.
            var request = GetRequest(new RequestMethod { MethodName = "Set_StartGlobalTimer", RequestType = RequestType.Set });
            request.Add(timerId);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseGuid();
        }

        /// <exception cref="ArgumentException">
        /// Could not find timer
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// The passed timerId was inactive
        /// </exception>
        public Guid StartATCTimer(Guid? timerId, string description = null, int timerTier = 0, int type = 0)
        {
            // All four arguments are always sent, and a null timerId or description is still
            // added. The tier and type default to 0.
            var request = GetRequest(new RequestMethod { MethodName = "Set_StartATCTimer", RequestType = RequestType.Set });
            request.Add(timerId);
            request.Add(description);
            request.Add(timerTier);
            request.Add(type);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseGuid();
        }

        public decimal StopGlobalTimer(Guid timerId, bool keepActive)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Set_StopGlobalTimer", RequestType = RequestType.Set });
            request.Add(timerId);
            request.Add(keepActive);
            var response = Request(request);
            HandleResponse(response);
            // Slot 0 is parsed as a decimal. keepActive is sent right after the timer id.
            return response[0].ParseDecimal();
        }

        /// <exception cref="ArgumentException">
        /// Could not find timer with id: .timerId
        /// </exception>
        public decimal StopATCTimer(Guid timerId, bool keepActive = false, bool saveEvent = true, Guid? linkedObjectId = null)
        {
            // Sent in this order: timer id, keepActive (default false), saveEvent (default true),
            // linkedObjectId (default null).
            var request = GetRequest(new RequestMethod { MethodName = "Set_StopATCTimer", RequestType = RequestType.Set });
            request.Add(timerId);
            request.Add(keepActive);
            request.Add(saveEvent);
            request.Add(linkedObjectId);
            var response = Request(request);
            HandleResponse(response);
            return response[0].ParseDecimal();
        }

        public BillableTimer GetActiveTimer()
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetActiveTimer", RequestType = RequestType.Get });            
            var response = Request(request);
            HandleResponse(response);
            // Nothing is sent. The "as" cast gives null when slot 0 is not a BillableTimer.
            return response[0] as BillableTimer;
        }

        /// <exception cref="ArgumentException">
        /// Could not find entry with id: .entryGuid
        /// </exception>
        public void SaveEntryToTimer(Guid timerId, Guid entryGuid)
        {
            // The timer id is sent first, then the entry id, and nothing is returned.
            var request = GetRequest(new RequestMethod { MethodName = "Set_SaveEntryToTimer", RequestType = RequestType.Set });
            request.Add(timerId);
            request.Add(entryGuid);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <exception cref="ArgumentException">
        /// Could not find timer with id: .timerId
        /// Could not find billable with id: .billableId
        /// </exception>
        public void SaveBillableIdToTimer(Guid timerId, Guid billableId, string description, bool? isFlag)
        {
            // The nullable flag and the description are added even when they are null, after the
            // two ids.
            var request = GetRequest(new RequestMethod { MethodName = "Set_SaveBillableIdToTimer", RequestType = RequestType.Set });
            request.Add(timerId);
            request.Add(billableId);
            request.Add(description);
            request.Add(isFlag);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <exception cref="ArgumentException">
        /// Could not find timer with id: .timerId
        /// </exception>
        public void SaveDescriptionToTimer (Guid timerId, string description)
        {
            // The timer id and the description are sent in that order, and nothing is returned.
            var request = GetRequest(new RequestMethod { MethodName = "Set_SaveDescriptionToTimer", RequestType = RequestType.Set });
            request.Add(timerId);
            request.Add(description);
            var response = Request(request);
            HandleResponse(response);
        }

        #endregion

        #region Field Info

        ///<param name="objectType">Corresponding values:
        ///1 = ~Individual, 
        ///2 = ~Organization
        ///4 = ~Ticket, 
        ///3 = ~Project</param>
        public ListFilterResults GetObjectsByFieldValue(int objectType, string[] searchFields, string searchValue)
        {
            // The reply has the same two-slot shape as RunSearch: a result Guid and a row count
            // with -1 as the fallback argument.
            var request = GetRequest(new RequestMethod { MethodName = "Crm_GetObjectsByFieldValue" });
            request.Add(objectType);
            request.Add(searchFields);
            request.Add(searchValue);
            var response = Request(request);
            HandleResponse(response);
            return new ListFilterResults(response[0].ParseGuid(), response[1].ParseInteger(-1));
        }

        public CBFieldData[] GetFieldInformationByType(CBKeyValuePairCollection fieldTypes)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetFieldInformationByType" });
            request.Add(fieldTypes);
            var response = Request(request);
            HandleResponse(response);
            // The field types collection goes out as a single argument, and the array is returned
            // with no null substitution.
            return response.GetArray<CBFieldData>();
        }

        public DataTable GetFieldInformation(int objecttype, bool filterOutformulas)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetFieldInformation" });
            request.Add(objecttype);
            request.Add(filterOutformulas);
            var response = Request(request);
            HandleResponse(response);
            // Slot 0 arrives as XML text, which is converted to a DataSet through its ToString
            // value.
            var ds = response.Get(0).ToString().XmlToDataSet();
            // The first table is returned when a DataSet was produced, and null otherwise.
            return ds != null ? ds.Tables[0] : null;
        }

        #endregion

        #region StoredQuery

        public StoredQuery GetStoredQueryById(int queryId)
        {
            // The integer query id is the only argument, and slot 0 is cast to StoredQuery.
            var request = GetRequest(new RequestMethod() { MethodName = "Get_StoredQueryById" });
            request.Add(queryId);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as StoredQuery;
        }

        public StoredQuery GetReportDefaultQueryForObjectType(int objectType)
        {
            // This uses the string-only GetRequest overload with the object type as the only
            // argument. It gives null when slot 0 is not a StoredQuery.
            var request = GetRequest("Get_GetReportDefaultQueryForObjectType");
            request.Add(objectType);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as StoredQuery;
        }

        #endregion
    }
}

/*
 * Wraps server calls for activity filtering and search, calendar filter profiles, list paging,
 * object forms and saves, database partitions, recurrence, invoice posting and navigation data.
 * Each method builds a request with GetRequest from a method name and sometimes a RequestType,
 * adds arguments one by one with Add, sends it with Request, and passes the response to
 * HandleResponse, which turns error text into exceptions. The arguments carry no names, so the
 * order of the Add calls is the only thing that tells them apart; reordering, adding or dropping
 * one shifts every later value. Results are read by position from the response, usually index 0
 * and sometimes index 1. HandleResponse also reads _sessionId and can reset UserData, which
 * several methods use for the current user's id.
 */
using System;
using System.Collections.Generic;
using Models;
using MesaUtilities;
using System.Linq;
using System.Text;
using MesaUtilities.InvoiceModels;
using System.Web;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        #region Filter
        /// <summary>
        /// Saves the filter under Name through a Set call and returns nothing; failures reach the
        /// caller only as exceptions from HandleResponse. The class and user values are built the
        /// same way as in FilterActivityList, so a change to one should be made in both.
        /// </summary>
        public void SaveActivityFilter(CalendarFilterInfo filter, string Name)
        {

            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_SaveActivityFilter", RequestType = RequestType.Set });


            // The two flags come first and in this order; swapping them would swap their meaning
            // on the receiving side.
            request.Add(filter.FindInactive);
            request.Add(filter.FindCompleted);

            // An explicit ClassFilter list wins over TypeFilter. For example, ClassFilter {3, 7}
            // gives "3,7" whatever TypeFilter is. With no list, Appointments or Tasks gives the
            // integer value of the matching SchedulingType as text, and any other TypeFilter
            // leaves the string empty.
            string classFilter = string.Empty;
            if (!filter.ClassFilter.CollectionIsNullOrEmpty())
            {
                classFilter = string.Join(",", filter.ClassFilter);
            }
            else if (filter.TypeFilter == ActivityTypeFilter.Appointments)
            {
                classFilter = ((int)SchedulingType.Scheduled).ToString();
            }
            else if (filter.TypeFilter == ActivityTypeFilter.Tasks)
            {
                classFilter = ((int)SchedulingType.Tasked).ToString();
            }

            // LinkedFilter ids take priority over UserFilter. Only when that list is null or empty
            // does CurrentUser send the signed-in user's id, or AllUsers set the flag while the
            // list stays empty.
            bool allUsers = false;
            var userList = new StringBuilder();
            if (!filter.LinkedFilter.CollectionIsNullOrEmpty())
            {
                for (int i = 0; i < filter.LinkedFilter.Count; i++)
                {
                    // Guid.Empty entries are dropped. For example, [A, Empty, B] becomes "A,B",
                    // and [Empty] alone becomes "" with allUsers still false, because the list
                    // branch was taken.
                    if (filter.LinkedFilter[i] == Guid.Empty) //All users selected, but we want to treat like null instead
                        continue;

                    // The comma goes in only before the second and later ids, so the joined text
                    // never starts or ends with a separator.
                    if (userList.Length > 0)
                        userList.Append(",");
                    userList.Append(filter.LinkedFilter[i]);
                }
            }
            else if (filter.UserFilter == ActivityUserFilter.CurrentUser)
            {
                userList.Append(UserData.UserId);
            }
            else if (filter.UserFilter == ActivityUserFilter.AllUsers)
            {
                allUsers = true;
            }
            request.Add(userList.ToString());
            request.Add(classFilter);
            // These two values are fixed literals sent on every call; the second is the text
            // "false", not a bool, unlike allUsers two lines below.
            request.Add("startdate");
            request.Add("false"); //OriginatorOnly
            request.Add(allUsers);
            request.Add(Name);

            var result = Request(request);
            HandleResponse(result);

        }

        /// <summary>
        /// Runs the filter as a Run request and returns the id the server gives back for the result
        /// set, with its size through rowCount. An id of that type can be passed as resultsId to
        /// GetItemPage or GetActivityCountWithRange, and as resultSetId to ClearResultSet.
        /// </summary>
        public Guid FilterActivityList(CalendarFilterInfo filter, out int rowCount)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Run_FilterActivities", RequestType = RequestType.Run });

            // Each date bound is followed by its own all-day flag: the minimum pair first, then
            // the maximum pair.
            request.Add(filter.MinDate);
            request.Add(filter.MinDateAllDay);
            request.Add(filter.MaxDate);
            request.Add(filter.MaxDateAllDay);
            request.Add(filter.FindInactive);
            request.Add(filter.FindCompleted);

            // Same derivation as in SaveActivityFilter: the ClassFilter list first, then
            // TypeFilter.
            string classFilter = string.Empty;
            if (!filter.ClassFilter.CollectionIsNullOrEmpty())
            {
                classFilter = string.Join(",", filter.ClassFilter);
            }
            else if (filter.TypeFilter == ActivityTypeFilter.Appointments)
            {
                classFilter = ((int)SchedulingType.Scheduled).ToString();
            }
            else if (filter.TypeFilter == ActivityTypeFilter.Tasks)
            {
                classFilter = ((int)SchedulingType.Tasked).ToString();
            }

            // Same user rules as in SaveActivityFilter: LinkedFilter ids without Guid.Empty first,
            // then CurrentUser or AllUsers.
            bool allUsers = false;
            var userList = new StringBuilder();
            if (!filter.LinkedFilter.CollectionIsNullOrEmpty())
            {
                for (int i = 0; i < filter.LinkedFilter.Count; i++)
                {
                    if (filter.LinkedFilter[i] == Guid.Empty) //All users selected, but we want to treat like null instead
                        continue;

                    if (userList.Length > 0)
                        userList.Append(",");
                    userList.Append(filter.LinkedFilter[i]);
                }
            }
            else if (filter.UserFilter == ActivityUserFilter.CurrentUser)
            {
                userList.Append(UserData.UserId);
            }
            else if (filter.UserFilter == ActivityUserFilter.AllUsers)
            {
                allUsers = true;
            }
            request.Add(userList.ToString());
            request.Add(classFilter);
            request.Add("startdate");
            request.Add("false"); //OriginatorOnly
            request.Add(allUsers);
            // From this point the arguments differ from SaveActivityFilter: the profile id, a
            // fixed false, the activity ids and the UTC offset follow the shared block instead of
            // a name.
            request.Add(filter.FilterProfileId);
            request.Add(false); //Hide users without logged time
            request.Add(filter.ActivityIds);
            request.Add(filter.UTCOffset);

            var result = Request(request);
            HandleResponse(result);

            // Slot 0 is read as the result set id. Slot 1 is the row count, and -1 is returned
            // when that value cannot be parsed, so an unreadable count can be told apart from a
            // real 0.
            object obj = result[0];
            Guid resultsId = obj.ParseGuid();

            obj = result[1];
            rowCount = obj.ParseInteger(-1);

            return resultsId;

        }

        /// <summary>
        /// Free-text search with a smaller argument set than FilterActivityList. It ignores the
        /// ClassFilter and LinkedFilter lists and uses only TypeFilter and UserFilter. No
        /// RequestType is set, so GetRequest's default applies. The return values are read the same
        /// way as in FilterActivityList.
        /// </summary>
        public Guid ActivitySearch(CalendarFilterInfo filter, out int rowCount)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_ActivitySearch" });

            request.Add(filter.SearchFor);
            request.Add(filter.FindInactive);
            request.Add(filter.FindCompleted);

            // Only CurrentUser puts the user's id here. AllUsers and any other choice send an
            // empty string, because this request has no all-users flag.
            string userCategory = string.Empty;
            if (filter.UserFilter == ActivityUserFilter.CurrentUser)
            {
                userCategory = UserData.UserId.ToString();
            }

            // With no ClassFilter step, only Appointments or Tasks narrow the search; any other
            // TypeFilter sends an empty class string.
            string classFilter = string.Empty;
            if (filter.TypeFilter == ActivityTypeFilter.Appointments)
            {
                classFilter = ((int)SchedulingType.Scheduled).ToString();
            }
            else if (filter.TypeFilter == ActivityTypeFilter.Tasks)
            {
                classFilter = ((int)SchedulingType.Tasked).ToString();
            }

            request.Add(userCategory);
            request.Add(classFilter);
            request.Add("startdate");
            request.Add("false"); //OriginatorOnly

            var result = Request(request);
            HandleResponse(result);

            object obj = result[0];
            Guid resultsId = obj.ParseGuid();

            obj = result[1];
            rowCount = obj.ParseInteger(-1);

            return resultsId;

        }

        /// <summary>
        /// Asks for counts within an existing result set; args is passed through as text without
        /// any check.
        /// </summary>
        public object[] GetActivityCountWithRange(Guid resultsId, string args)
        {


            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_GetActivityCountWithRange" });

            request.Add(resultsId);
            request.Add(args);

            CBAPIResponse result = Request(request);

            HandleResponse(result);

            // Slot 0 is cast to object[] directly, so a value of any other type throws
            // InvalidCastException, while a null comes back as null.
            return (object[]) result[0];


        }

        public Guid performActivitySearch(string searchString, CalendarFilterInfo filter, out int rowCount)
        {
            rowCount = 0;
            return Guid.Empty;
        }

        #endregion Filter


        #region CalendarFilterProfile

        /// <summary>
        /// Sends the whole model as a single argument and returns slot 0 as an integer, or 0 when
        /// it cannot be parsed.
        /// </summary>
        public int SaveCalendarFilterProfile(CalendarFilterProfileModel model)
        {
            CBAPIRequest request = GetRequest("Set_SaveCalendarFilterProfile", RequestType.Set);

            request.Add(model);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0).ParseInteger(defaultValue: 0);


        }

        /// <summary>
        /// Returns slot 0 parsed as a boolean.
        /// </summary>
        public bool DeleteCalendarFilterProfile(int filterProfileId)
        {
            CBAPIRequest request = GetRequest("Set_DeleteCalendarFilterProfile", RequestType.Set);

            request.Add(filterProfileId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0).ParseBoolean();
        }

        public CalendarFilterProfileModel GetCalendarFilterProfile(int filterProfileId)
        {
            CBAPIRequest request = GetRequest("Get_GetCalendarFilterProfile");

            request.Add(filterProfileId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The as cast gives null when slot 0 is missing or is not a
            // CalendarFilterProfileModel, so callers must check for null.
            return response.Get(0) as CalendarFilterProfileModel;

        }

        public CBKeyValuePair[] GetExistingCalendarFilterProfiles()
        {
            CBAPIRequest request = GetRequest("Get_GetExistingCalendarFilterProfiles");

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);

        }

        /// <summary>
        /// Returns 0 when slot 0 cannot be parsed as an integer.
        /// </summary>
        public int GetCustomUsersFilterProfileId()
        {
            CBAPIRequest request = GetRequest("Get_GetCustomUsersFilterProfileId");

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0).ParseInteger(0);
        }

        #endregion

        #region List

        /// <summary>
        /// Reads one page of a result set, starting at startIndex and holding up to pageSize items,
        /// for the given object type, parent and custom view.
        /// </summary>
        public ListItem[] GetItemPage(Guid resultsId, int objectType, int startIndex, int pageSize, Guid parentId, int customViewId, TabularViewType viewType)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm3_GetItemListPage" });

            request.Add(resultsId);
            request.Add(objectType);
            request.Add(startIndex);
            request.Add(pageSize);
            request.Add(parentId);
            request.Add(customViewId);
            // For Finance the view type is left out, so that request ends after customViewId. Any
            // other view type adds its integer value as one more argument.
            if (viewType != TabularViewType.Finance)
            {
                request.Add((int)viewType);
            }

            CBAPIResponse result = Request(request);

            HandleResponse(result);

            return result.GetArray<ListItem>(0);
        }

        #endregion List

        #region Form

        /// <summary>
        /// Loads a form for viewing or editing an object. Edit mode is sent twice: once as a bool
        /// and once as the integer FormMode value.
        /// </summary>
        public CBObjectForm GetObjectForm(CBObjectInfo objectInfo)
        {

            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_MobileObject" });


            // A fixed 1 always comes first, ahead of the object id.
            request.Add(1);
            request.Add(objectInfo.ObjectId);
            request.Add(objectInfo.ObjectType);

            request.Add(objectInfo.ParentId);
            request.Add(objectInfo.ParentType);

            bool forEdit = objectInfo.FormMode == FormMode.Edit;
            request.Add(forEdit);

            request.Add((int)objectInfo.FormMode);
            request.Add(objectInfo.LayoutId);

            request.Add(objectInfo.FormLayoutIsNew);

            // Objects of type 2 get three more arguments: event type, occurrence date as text, and
            // subtype.
            if (objectInfo.ObjectType == 2)
            {
                request.Add(objectInfo.EventType);
                request.Add(objectInfo.OccurrenceDate.ToString());
                // A subtype of 0 is sent as -1, and other values go through unchanged. For
                // example, 0 becomes -1 and 4 stays 4.
                request.Add(objectInfo.SubType == 0 ? -1 : objectInfo.SubType);
            }

            CBAPIResponse result = Request(request);

            HandleResponse(result);

            return result[0] as CBObjectForm;

        }

        /// <summary>
        /// All the SaveObject overloads lead to the private overload below and from there to the
        /// public CBObjectInfo overload. This one wraps a single change in a one-element array and
        /// sets neither paused calculation value.
        /// </summary>
        public CBObjectData SaveObject(Guid objectId, int objectType, CBKeyValuePair fieldChange)
        {
            CBKeyValuePair[] fieldChanges = { fieldChange };
            return SaveObject(objectId, objectType, null, null, fieldChanges);
        }

        public CBObjectData SaveObject(Guid objectId, int objectType, CBKeyValuePair[] fieldChanges, bool onlyValidate = false)
        {
            return SaveObject(objectId, objectType, null, null, fieldChanges, onlyValidate);
        }

        /// <summary>
        /// Sets only the integer paused calculation id; the results-id slot goes as null.
        /// </summary>
        public CBObjectData SaveObject(Guid objectId, int objectType, int pausedCalculationId, CBKeyValuePair[] fieldChanges, bool onlyValidate = false)
        {
            return SaveObject(objectId, objectType, pausedCalculationId, null, fieldChanges, onlyValidate);
        }

        /// <summary>
        /// Sets only the paused calculation results id; the integer-id slot goes as null.
        /// </summary>
        public CBObjectData SaveObject(Guid objectId, int objectType, Guid pausedCalculationResultsId, CBKeyValuePair[] fieldChanges, bool onlyValidate = false)
        {
            return SaveObject(objectId, objectType, null, pausedCalculationResultsId, fieldChanges, onlyValidate);
        }

        /// <summary>
        /// Rejects a null or an empty array with ArgumentNullException, even when the array exists
        /// but holds nothing. It then builds a CBObjectInfo with only the id, as a string, and the
        /// type, and always passes checkRequiredFields as false.
        /// </summary>
        private CBObjectData SaveObject(Guid objectId, int objectType, int? pausedCalculationId, Guid? pausedCalculationResultsId, CBKeyValuePair[] fieldChanges, bool onlyValidate = false)
        {
            if (fieldChanges.CollectionIsNullOrEmpty())
            {
                throw new ArgumentNullException("fieldChanges", "No fields were specified to save");
            }

            var fields = new CBKeyValuePairCollection();
            fields.AddRange(fieldChanges);

            var objectInfo = new CBObjectInfo
            {
                ObjectId = objectId.ToString(),
                ObjectType = objectType
            };

            return SaveObject(objectInfo, fields, false, pausedCalculationId, pausedCalculationResultsId, onlyValidate);
        }

        /// <summary>
        /// Sends identity, parent, the field collection, the flags, both paused calculation values
        /// (either may be null) and the payment-reversal flag, in that order. This overload does
        /// not check fieldChanges for emptiness; only the private overload does.
        /// </summary>
        public CBObjectData SaveObject(CBObjectInfo objectInfo, CBKeyValuePairCollection fieldChanges, bool checkRequiredFields
            , int? pausedCalculationId = null, Guid? pausedCalculationResultsId = null, bool onlyValidate = false, bool isReversingPayment = false)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_SaveObject", RequestType = RequestType.Set });

            request.Add(objectInfo.ObjectId);
            request.Add(objectInfo.ObjectType);

            request.Add(objectInfo.ParentId);
            request.Add(objectInfo.ParentType);

            request.Add(fieldChanges);

            request.Add(checkRequiredFields);

            request.Add(pausedCalculationId);
            request.Add(pausedCalculationResultsId);
            request.Add(onlyValidate);

            request.Add(isReversingPayment);

            CBAPIResponse result = Request(request);

            HandleResponse(result);

            // The as cast gives null when slot 0 is not a CBObjectData.
            return result[0] as CBObjectData;

        }

        #endregion

        #region General


        /// <summary>Executes the GetCBObjectWithFields procedure.</summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="objectid">The objectid.</param>
        /// <returns></returns>
        public ObjectListResult GetCBObjectDataWithFields(int objectType, Guid objectid)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetCBObjectWithFields", RequestType = RequestType.Get });

            request.Add(objectType);
            request.Add(objectid);

            CBAPIResponse result = Request(request);

            HandleResponse(result);

            // Returns null when slot 0 is not an ObjectListResult.
            return result[0] as ObjectListResult;


        }

        /// <summary>
        /// Sends the result set id, the target billable object and the preserve flag; nothing is
        /// returned, and errors come back as exceptions.
        /// </summary>
        public void UpdateTimeEntryRatesOnMove(Guid resultsId, Guid billableObjectId, bool preserveRates)
        {
            CBAPIRequest request = GetRequest("Set_UpdateTimeEntryRatesOnMove", RequestType.Set);

            request.Add(resultsId);
            request.Add(billableObjectId);
            request.Add(preserveRates);

            CBAPIResponse result = Request(request);

            HandleResponse(result);
            return;

        }

        public void UpdateTimeEntryRateSource(Guid entryId, BillingRateTypes rateType, Guid sourceRateTableId)
        {
            CBAPIRequest request = GetRequest("Set_UpdateTimeEntryRateSource", RequestType.Set);

            request.Add(entryId);
            // The rate type is sent as its integer value.
            request.Add((int)rateType);
            request.Add(sourceRateTableId);

            CBAPIResponse result = Request(request);

            HandleResponse(result);
            return;
        }


        public void UpdateUsersDatabasePartition(int? DatabasePartitionId)
        {

            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_UserDatabasePartition", RequestType = RequestType.Set });

            // A null, zero or negative id is sent as null. For example, 0 and -3 both send null
            // and 7 sends 7, so no value of 0 or below ever reaches the server.
            object partitionId = null;
            if (DatabasePartitionId.HasValue && DatabasePartitionId.Value > 0)
            {
                partitionId = DatabasePartitionId.Value;
            }
            request.Add(partitionId);

            CBAPIResponse result = Request(request);

            HandleResponse(result);
        }


        /// <summary>
        /// Uses the same null rule for the partition id as UpdateUsersDatabasePartition.
        /// </summary>
        public void UpdateObjectsDatabasePartition(Guid objectId, int? databasePartitionId)
        {

            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_SetObjectsDatabasePartition", RequestType = RequestType.Set });

            object partitionId = null;
            if (databasePartitionId.HasValue && databasePartitionId.Value > 0)
            {
                partitionId = databasePartitionId.Value;
            }
            // The partition goes before the object id, the reverse of the parameter order.
            request.Add(partitionId);
            request.Add(objectId);

            CBAPIResponse result = Request(request);

            HandleResponse(result);
        }

        public DatabasePartitionItem[] GetDatabasePartitions()
        {

            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_DatabasePartitions", RequestType = RequestType.Get });

            CBAPIResponse result = Request(request);

            HandleResponse(result);

            return result.GetArray<DatabasePartitionItem>(0);
        }

        /// <summary>
        /// Reads the user's partition and reverses the mapping used when saving. Slot 0 is parsed
        /// with -1 as default and kept only when positive, so 0, a negative value or an unparsable
        /// value all give null. Slot 1 is the name.
        /// </summary>
        public void GetUserDatabasePartition(out int? databasePartitionId, out string databasePartitionName)
        {

            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_GetUserDatabasePartition", RequestType = RequestType.Get });

            CBAPIResponse result = Request(request);

            HandleResponse(result);

            databasePartitionId = null;
            int partitionId = result[0].ParseInteger(-1);
            if (partitionId > 0)
            {
                databasePartitionId = partitionId;
            }
            databasePartitionName = result[1].ParseString();
        }

        /// <summary>
        /// Same reading as GetUserDatabasePartition, for one object: a non-positive or unparsable
        /// id in slot 0 gives null, and slot 1 gives the name.
        /// </summary>
        public void GetObjectsDatabasePartition(Guid objectId, out int? databasePartitionId, out string databasePartitionName)
        {

            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_GetObjectsDatabasePartition", RequestType = RequestType.Get });

            request.Add(objectId);

            CBAPIResponse result = Request(request);

            HandleResponse(result);

            databasePartitionId = null;
            int partitionId = result[0].ParseInteger(-1);
            if (partitionId > 0)
            {
                databasePartitionId = partitionId;
            }
            databasePartitionName = result[1].ParseString();
        }

        /// <summary>Gets the current maximum value for the given object type and item type</summary>
        /// <param name="objectType">ClientConstants.ObjectType</param>
        public int GetCurrentMaxForField(int objectType, int itemType)
        {

            CBAPIRequest request = GetRequest("Get_GetCurrentMaxForField");

            request.Add(objectType);
            request.Add(itemType);

            CBAPIResponse result = Request(request);

            HandleResponse(result);

            // Returns -1 when slot 0 cannot be parsed.
            return result.Get(0).ParseInteger(-1);

        }

        /// <summary>
        /// Saves an activity together with scheduling changes, recurrence and event details, and
        /// sync flags. When the caller leaves out Timezone and utcOffset, the defaults "Central
        /// Standard Time" and -5 are sent.
        /// </summary>
        public CBObjectData SaveActivity(Guid activityId, int activityClass, CBKeyValuePairCollection fieldChanges
            , CBKeyValuePairCollection toSchedule
            , CBKeyValuePairCollection toUnschedule
            , string Timezone = "Central Standard Time", int utcOffset = -5, RecurrenceSettings recurringInfo = null, CBActivity eventInfo = null, bool resyncO365 = false, Guid? organizerId = null, bool saveAsOrganizer = false
            , bool processO365 = true, bool checkRequiredFields = false)
        {

            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_ActivitySave", RequestType = RequestType.Set });

            request.Add(activityId);
            request.Add(activityClass);

            request.Add(fieldChanges);
            // A fixed null fills this slot so every later argument stays in its position.
            request.Add(null);

            request.Add(toSchedule);
            request.Add(toUnschedule);

            request.Add(recurringInfo);

            request.Add(eventInfo);

            request.Add(Timezone);
            request.Add(utcOffset);

            request.Add(resyncO365);
            request.Add(organizerId);
            request.Add(saveAsOrganizer);
            request.Add(processO365);
            request.Add(checkRequiredFields);

            CBAPIResponse result = Request(request);

            HandleResponse(result);

            return result[0] as CBObjectData;

        }

        /// <summary>
        /// Sends the recurrence settings as a single argument and returns nothing.
        /// </summary>
        public void SetRecurrence(MesaUtilities.RecurrenceSettings settings)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Set_SetRecurrence", RequestType = RequestType.Set });
            request.Add(settings);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return;
        }

        public RecurrenceSettings GetRecurrenceInfo(Guid Id)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetRecurrenceInfo", RequestType = RequestType.Get });
            request.Add(Id);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Returns null when slot 0 is not a RecurrenceSettings.
            return response.Get(0) as RecurrenceSettings;
        }

        public List<OccurrenceModel> GetRecurringDates(DateTime startDate, DateTime endDate)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetRecurrenceDates", RequestType = RequestType.Get });
            // The "d" format uses the current culture's short date pattern and drops the time of
            // day, so the text sent depends on the thread's culture.
            request.Add(startDate.ToString("d"));
            request.Add(endDate.ToString("d"));

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            OccurrenceModel[] data = response.GetArray<OccurrenceModel>(0);
            var returnData = new List<OccurrenceModel>();
            // A null or empty array gives an empty list, so this method never returns null.
            if (data != null && data.Length > 0)
            {
                returnData.AddRange(data);
            }
            return returnData;
        }


        /// <summary>
        /// Sends the exception details first and the UTC offset second.
        /// </summary>
        public void InsertUpdateRecurrenceException(MesaUtilities.CBActivity ActivityExceptionInfo, int utcOffset)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Set_InsertUpdateRecurrenceException", RequestType = RequestType.Set });
            request.Add(ActivityExceptionInfo);
            request.Add(utcOffset);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return;
        }

        public void DeletedRecurrenceException(Guid recurrenceActivityId)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Set_DeletedRecurrenceException", RequestType = RequestType.Set });
            request.Add(recurrenceActivityId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return;
        }

        public void UpdateRecentItemsForActivity(Guid objectId, string occurrenceDate)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Set_UpdateRecentItemsForActivity", RequestType = RequestType.Set });
            request.Add(objectId);
            request.Add(occurrenceDate);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return;
        }

        /// <summary>
        /// The object id goes before the activity details, matching the parameter order.
        /// </summary>
        public void DeleteBrokenRecurrenceInfo(Guid ObjectId, MesaUtilities.CBActivity ActivityExceptionInfo)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Set_DeleteBrokenRecurrenceInfo", RequestType = RequestType.Set });
            request.Add(ObjectId);
            request.Add(ActivityExceptionInfo);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return;
        }

        #endregion

        #region Billing

        public UnpostedFund[] GetAvailableUnpostedFunds(Guid invoiceId)
        {
            var request = GetRequest("Get_GetAvailableUnpostedFunds");
            request.Add(invoiceId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Returns the array in slot 0 as GetArray yields it.
            return response.GetArray<UnpostedFund>(0);
        }

        public InterestHistoryData GetInterestHistory(Guid invoiceId)
        {
            var request = GetRequest("Get_GetInterestHistory");
            request.Add(invoiceId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as InterestHistoryData;
        }

        /// <summary>
        /// Applies funds to the given billable items. The payment date is converted with
        /// ToIsoString(false) before sending. billableIds is turned into a list with ToList, which
        /// throws ArgumentNullException when billableIds is null. The optional arrays are sent as
        /// they are, including null.
        /// </summary>
        public void ARSweepApplyFunds(Guid[] billableIds, bool autoApplyPayments, Guid statusId, DateTime? paymentDate = null, string paymentDescription = ""
            , bool applyOldestToNewest = true, PrepaidBalance[] paymentsToApply = null, ApplyTrustModel[] trustsToApply = null, int[] accountIds = null, string asOfDate = null)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_ARSweepApplyFunds", RequestType = RequestType.Set });

            string payDate = paymentDate.ToIsoString(false);

            request.Add(billableIds.ToList());
            request.Add(autoApplyPayments);
            request.Add(statusId);
            request.Add(payDate);
            request.Add(paymentDescription);
            request.Add(applyOldestToNewest);
            request.Add(paymentsToApply);
            request.Add(trustsToApply);
            request.Add(accountIds);
            request.Add(asOfDate);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
            return;



        }

        /// <summary>
        /// Posts invoices and returns slot 0 as text. The issue date is sent as yyyy-MM-dd, or as
        /// an empty string when it is absent.
        /// </summary>
        public string PostInvoices(Guid[] invoiceIds, Guid[] consolidatedIds = null, bool autoApplyPayments = true, string status = "", DateTime? issueDate = null
            , Guid[] fundIds = null, Guid? statusId = null, PrepaidBalance[] paymentsToApply = null, ApplyTrustModel[] trustsToApply = null)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_PostInvoices", RequestType = RequestType.Set });

            string invoiceDate = (issueDate.HasValue ? issueDate.Value.ToString("yyyy-MM-dd") : "");

            request.Add(invoiceIds.ToList());
            // Both branches add exactly one value, a list or null, so a missing consolidatedIds
            // still takes its slot and the later arguments keep their positions.
            if (consolidatedIds != null)
            {
                request.Add(consolidatedIds.ToList());
            }
            else
            {
                request.Add(consolidatedIds);
            }
            request.Add(autoApplyPayments);
            request.Add(status);
            request.Add(invoiceDate);
            // fundIds is handled the same way: a list when present, null otherwise, and always one
            // slot.
            request.Add(fundIds != null ? fundIds.ToList() : null);
            request.Add(statusId);
            request.Add(paymentsToApply);
            request.Add(trustsToApply);


            CBAPIResponse response = Request(request);

            HandleResponse(response);
            return response[0].ParseString();

        }

        /// <summary>
        /// Same argument layout as PostInvoices; only the method name differs, so any change to one
        /// should be copied to the other.
        /// </summary>
        public string PostInvoicesWait(Guid[] invoiceIds, Guid[] consolidatedIds = null, bool autoApplyPayments = true, string status = "", DateTime? issueDate = null
            , Guid[] fundIds = null, Guid? statusId = null, PrepaidBalance[] paymentsToApply = null, ApplyTrustModel[] trustsToApply = null)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_PostInvoicesWait", RequestType = RequestType.Set });

            string invoiceDate = (issueDate.HasValue ? issueDate.Value.ToString("yyyy-MM-dd") : "");

            request.Add(invoiceIds.ToList());
            if (consolidatedIds != null)
            {
                request.Add(consolidatedIds.ToList());
            }
            else
            {
                request.Add(consolidatedIds);
            }
            request.Add(autoApplyPayments);
            request.Add(status);
            request.Add(invoiceDate);
            request.Add(fundIds != null ? fundIds.ToList() : null);
            request.Add(statusId);
            request.Add(paymentsToApply);
            request.Add(trustsToApply);


            CBAPIResponse response = Request(request);

            HandleResponse(response);
            return response[0].ParseString();

        }

        /// <summary>
        /// Sends the invoice ids, then the two flags, and only then the consolidated bill id. That
        /// id is added only when it has a value, so the request holds three or four arguments.
        /// </summary>
        public List<string> UnpostInvoices(Guid[] invoiceIds, Guid? consolidatedBillId = null, bool recalculateInterest = false, bool leavePaymentsOnPreBill = false)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_UnpostInvoices", RequestType = RequestType.Set });

            request.Add(invoiceIds.ToList());
            request.Add(recalculateInterest);
            request.Add(leavePaymentsOnPreBill);
            if (consolidatedBillId.HasValue)
            {
                request.Add(consolidatedBillId);
            }


            CBAPIResponse response = Request(request);

            HandleResponse(response);
            List<string> returnList = new List<string>();
            // A null or empty array gives an empty list, so callers never receive null.
            string[] data = response.GetArray<string>(0);
            if (data != null && data.Length > 0)
            {
                returnList = data.ToList();
            }
            return returnList;
        }

        #endregion Billing

        #region NavigationBar
        /// <summary>
        /// Sends a result set id with a Set call and returns nothing.
        /// </summary>
        public void ClearResultSet(Guid resultSetId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_FindClearResults", RequestType = RequestType.Set });

            request.Add(resultSetId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        #endregion

        #region Common


        /// <summary>
        /// Every method calls this right after Request. A null response returns without throwing.
        /// When ErrorText is empty, nothing is thrown whatever ErrorCode holds. Any error text ends
        /// in an exception, so code after this call runs only when the response carries no error
        /// text.
        /// </summary>
        private void HandleResponse(CBAPIResponse response)
        {
            if (response != null)
            {
                if (!string.IsNullOrEmpty(response.ErrorText))
                {
                    // A validation error code that comes with at least one response element
                    // becomes a ValidationException carrying the array from slot 0. With no
                    // elements it falls through to the checks below.
                    if (response.ErrorCode == (int)MesaUtilities.MesaException.ValidationError
                        && response.Count > 0)
                    {
                        var validationErrors = new List<ValidationError>(
                            response.GetArray<MesaUtilities.ValidationError>(0));
                        throw new ValidationException(response.ErrorText, validationErrors);
                    }

                    // Needs the exact text, code 52 and a non-empty _sessionId. Only then are the
                    // stored session id and SSO profile cleared before the CBException below is
                    // thrown, so later code sees a logged-out state.
                    if (response.ErrorText == "User not logged in."
                        && response.ErrorCode == 52
                        && _sessionId != Guid.Empty)
                    {
                        UserData.SessionId = Guid.Empty;
                        UserData.SSOUserProfile = null;
                    }

                    // Every other error ends here, carrying the server's text and code.
                    throw new CBException(response.ErrorText, response.ErrorCode);
                }
            }
            else
            {
                response = new CBAPIResponse();
            }

        }



        public CBNavBar GetNavigationBar()
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Crm_GetNavigationBar" });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Returns null when slot 0 is not a CBNavBar.
            return response[0] as CBNavBar;
        }

        public NavBarActionList GetActionList()
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Crm_GetActionList" });

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as NavBarActionList;
        }

        public int GetClientObjectType(int billableObjectType, int clientFieldId)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Crm_GetClientObjectType" });

            request.Add(billableObjectType);
            request.Add(clientFieldId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Returns -1 when slot 0 cannot be parsed as an integer.
            return response[0].ParseInteger(-1);
        }

        /// <summary>
        /// The third argument is always the literal true. parentId is null unless the caller gives
        /// one.
        /// </summary>
        public CBFileInfo GetAttachmentInfo(string attachmentId, string parentId = null, bool getClientPortalCopy = false)
        {
            var request = GetRequest("Crm2_GetAttachmentInfo");

            request.Add(attachmentId);
            request.Add(parentId);
            request.Add(true);
            request.Add(getClientPortalCopy);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0] as CBFileInfo;
        }

        public string GetTemporaryAttachmentPath(string attachmentId)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_TempAttachmentPath" });

            request.Add(attachmentId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Returns slot 0 converted with ParseString.
            return response[0].ParseString();
        }

        #endregion
    }
}

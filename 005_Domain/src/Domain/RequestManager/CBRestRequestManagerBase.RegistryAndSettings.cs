using Mesa;
using MesaUtilities;
using Models;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Linq;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        #region Attachment

        public CBFileInfo GetMailAttachmentInfo(string emailId, int index)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm2_GetMailAttachmentInfo" });
            restRequest.Add(emailId);
            restRequest.Add(index); //index
            // The index picks the attachment and is always followed by true.
            restRequest.Add(true); //useFirstAttachment
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse[0] as CBFileInfo;
        }

        #endregion

        #region CRM

        public string GetIconBase64(int objectType, IconType type)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_GetIcon" });
            restRequest.Add(objectType);
            // The IconType is cast to int before sending, so the server receives its numeric value
            // rather than the enum.
            restRequest.Add((int)type);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse[0].ParseString();
        }

        public int GetClosestActivity(Guid resultSetId, string date, string dateUtc)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_GetClosestActivity" });
            restRequest.Add(resultSetId);
            restRequest.Add(date);
            restRequest.Add(dateUtc);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            // Falls back to -1 when slot 0 does not parse as an integer.
            return restResponse[0].ParseInteger(-1);
        }

        public int GetObjectType(Guid objectId)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_GetObjectTypeById" });
            restRequest.Add(objectId);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            // Falls back to -1 when the object type does not parse.
            return restResponse[0].ParseInteger(-1);
        }

        /// <summary>
        /// Gets the completion settings base for an activity
        /// </summary>
        /// <param name="activityId">Activity Id</param>
        /// <returns></returns>
        public ActivityCompleteModel GetActivityCompletionSettings(Guid activityId)
        {
            // Response slot layout: 0 is add-history, 1 the notes, 2 the status list, 3 the
            // follow-up prefix. The activity id is copied from the argument, not read from the
            // response.
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_GetCompleteActivitySettings" });
            restRequest.Add(activityId);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            ActivityCompleteModel settings = new ActivityCompleteModel
            {
                ActivityId = activityId,
                AddHistory = restResponse[0].ParseBoolean(),
                Notes = restResponse[1].ParseString(),
                StatusList = restResponse.GetArray<string>(2),
                FollowUpPrefix = restResponse[3].ParseString()
            };

            // A null or empty status list falls back to a single "Completed" entry, so
            // StatusList[0] below always has an element.
            if (NorleNiaBase.CollectionIsNullOrEmpty<string>(settings.StatusList))
            {
                settings.StatusList = new string[] { "Completed" };
            }

            // The initial status is always the first entry of the list.
            settings.Status = settings.StatusList[0];

            return settings;
        }

        #endregion

        #region Chart

        /// <summary>
        /// Response slot layout: 0 is the data as XML, 1 the chart settings, 2 the legacy flag, 3
        /// the chart model, 4 the report.
        /// </summary>
        public CBChartResponse GetChartDataById(Guid chartID)
        {
            CBChartResponse cbChartResponse = new CBChartResponse();
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_GetChartDataById" });
            restRequest.Add(chartID);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            cbChartResponse.ChartSettings = restResponse.Get(1) as MesaChartSettingsBase;
            // ToString is called on slot 0 directly, so that slot must be present. The XML is
            // turned into a DataSet, which is null-checked below.
            DataSet MyData = restResponse.Get(0).ToString().XmlToDataSet();
            // An unparsable legacy flag counts as true.
            cbChartResponse.IsLegacyChart = restResponse.Get(2).ParseBoolean(true);
            cbChartResponse.CBChartModel = restResponse.Get(3) as CBChartModel;
            cbChartResponse.BasicReport = restResponse.Get(4) as Report;

            if (MyData != null)
            {
                // DataTableCollection's string indexer returns null for a table that is not there,
                // so a missing RawData table leaves ChartRawDataTable null instead of throwing.
                cbChartResponse.ChartRawDataTable = MyData.Tables["RawData"]; // no table created if legacy chart
                cbChartResponse.ChartDataTable = MyData.Tables["Table1"];
            }
            else if (cbChartResponse.IsLegacyChart)
            {
                if (cbChartResponse.ChartSettings.ChartType == ChartType.None)
                {
                    cbChartResponse.ChartSettings.ErrorText = "Error: No Data Returned; InValid Chart Type";
                }
                else
                {
                    cbChartResponse.ChartSettings.ErrorText = "Error: No Data Returned; Valid Chart Type";
                }
            }

            return cbChartResponse;
        }

        public CBChartFindResultsResponse GetChartFindResults(Guid chartID, object CategoryValue, object SeriesValue)
        {
            CBChartFindResultsResponse cbChartFindResultsResponse = new CBChartFindResultsResponse();
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_GetChartFindResults" });
            restRequest.Add(chartID);
            restRequest.Add(CategoryValue);
            restRequest.Add(SeriesValue);
            restRequest.Add(true); // saveResults
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            // new Guid(string) throws FormatException when slot 0 is not a Guid string. The result
            // count falls back to -1 when it does not parse.
            cbChartFindResultsResponse.resultSetId = new Guid(restResponse.Get(0).ToString());
            cbChartFindResultsResponse.resultsCount = restResponse.Get(1).ParseInteger(-1);

            return cbChartFindResultsResponse;
        }

        public bool GetChartCanDeleteQuery(Guid chartId, int queryId)
        {
            CBAPIRequest restRequest = GetRequest("Get_GetChartCanDeleteQuery");
            restRequest.Add(chartId);
            restRequest.Add(queryId);
            CBAPIResponse restResponse = Request(restRequest);
            HandleResponse(restResponse);

            return restResponse[0].ParseBoolean(false);
        }
        #endregion

        #region Registry

        public string GetServerRegistryValue(RegistryKeys key, RegistrySubkeys subkey, string userid = "")
        {
            // Enum keys are sent by member name through ToString, so renaming a RegistryKeys or
            // RegistrySubkeys member changes the key the server receives.
            return GetServerRegistryValue(key.ToString(), subkey.ToString(), userid);
        }

        public string GetServerRegistryValue(RegistryKeys key, string subkey, string userid = "")
        {
            return GetServerRegistryValue(key.ToString(), subkey, userid);
        }

        public string GetServerRegistryValue(string key, string subkey, string userid = "")
        {
            // userid defaults to an empty string and is always sent as the third argument.
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_GetRegistryKeyValue" });
            restRequest.Add(key);
            restRequest.Add(subkey);
            restRequest.Add(userid);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse[0].ParseString();
        }

        /// <summary>
        /// Gets all the Registry Key Values for key. 
        /// </summary>
        /// <param name="key">Registry key</param>
        /// <returns>Values as key value pairs</returns>
        public CBKeyValuePair[] GetServerRegistryValues(string key)
        {
            // This uses the same server method as the single-value lookup, but sends the key
            // alone. Slot 0 is read as an array of pairs rather than as a string.
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_GetRegistryKeyValue" });
            restRequest.Add(key);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse.GetArray<CBKeyValuePair>(0);
        }

        public ServerRegistrySetting[] GetServerRegistryValuesAllUsers(string key, string subkey)
        {
            // Same server method again, this time with four arguments: an empty user id and true
            // for all users.
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_GetRegistryKeyValue" });
            restRequest.Add(key); // key
            restRequest.Add(subkey); // subkey
            restRequest.Add(""); // user id
            restRequest.Add(true); // all users
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse.GetArray<ServerRegistrySetting>(0);
        }

        public void SetServerRegistryValue(RegistryKeys key, RegistrySubkeys subkey, string value)
        {
            SetServerRegistryValue(key.ToString(), subkey.ToString(), value);
        }

        /// <summary>
        /// A single value is wrapped in a one-pair collection and routed through
        /// SetServerRegistryValues, so single and bulk writes reach the same server method.
        /// </summary>
        public void SetServerRegistryValue(string key, string subkey, string value)
        {
            CBKeyValuePairCollection collection = new CBKeyValuePairCollection();
            collection.Add(subkey, value);
            SetServerRegistryValues(key, collection);
        }

        public void SetServerRegistryValueByUser(string userid, RegistryKeys key, RegistrySubkeys subkey, string data)
        {
            SetServerRegistryValueByUser(userid, key.ToString(), subkey.ToString(), data);
        }

        public void SetServerRegistryValueByUser(string userid, RegistryKeys key, string subkey, string data)
        {
            SetServerRegistryValueByUser(userid, key.ToString(), subkey, data);
        }

        /// <summary>
        /// A per-user write goes to a separate server method, with the user id sent first.
        /// </summary>
        public void SetServerRegistryValueByUser(string userid, string key, string subkey, string data)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_SetRegistryKeyValueByUser", RequestType = RequestType.Set });
            restRequest.Add(userid);
            restRequest.Add(key);
            restRequest.Add(subkey);
            restRequest.Add(data);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        #endregion

        #region Calendar

        /// <summary>
        /// Set the personal activity color for the user
        /// </summary>
        /// <param name="userId">Id of user</param>
        /// <param name="color">color Id to set</param>
        public void SetActivityPersonalColorByUser(Guid userId, int color)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_ActivityPersonalColor", RequestType = RequestType.Set });
            restRequest.Add(userId);
            restRequest.Add(color);
            CBAPIResponse restResponse = Request(restRequest);
            HandleResponse(restResponse);
        }

        public void AddActivityColor(string label, string hexColor, int sortOrder)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_AddActivityColor", RequestType = RequestType.Set });
            restRequest.Add(label);
            restRequest.Add(hexColor);
            restRequest.Add(sortOrder);
            CBAPIResponse restResponse = Request(restRequest);
            HandleResponse(restResponse);
        }

        public void UpdateActivityColor(int colorId, string label, string hexColor, int sortOrder)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_UpdateActivityColor", RequestType = RequestType.Set });

            restRequest.Add(colorId);
            restRequest.Add(label);
            restRequest.Add(hexColor);
            restRequest.Add(sortOrder);

            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        #endregion

        #region Memorize

        public Guid GenerateMemorizedObject(Guid objectid, int objectType, DateTime? nextGenerate, DateTime userNextGenerate, string description, bool applyDescription)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_GenerateMemorizedObject", RequestType = RequestType.Set});
            restRequest.Add(objectid);
            restRequest.Add(objectType);
            // Both dates are sent as text. A null nextGenerate becomes an empty string through
            // Nullable ToString, and DateTime.ToString formats with the current culture.
            restRequest.Add(nextGenerate.ToString());
            restRequest.Add(userNextGenerate.ToString());
            restRequest.Add(description);
            restRequest.Add(applyDescription);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse.Get(0).ParseGuid();
        }

        #endregion

        #region Activity

        /// <summary>
        /// Get objects subtype
        /// </summary>
        /// <param name="objectid">object guid</param>
        /// <returns></returns>
        public string GetObjectSubtype(Guid objectid)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_GetObjectSubtype" });
            restRequest.Add(objectid);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            // Returns null when slot 0 is not a string.
            return restResponse.Get(0) as string;
        }

        /// <summary>
        /// Gets all CBReminders by object id and subtype
        /// </summary>
        /// <param name="objectid"></param>
        /// <param name="subType"></param>
        /// <returns></returns>
        public CBReminder[] GetReminders(Guid objectid, int subType)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_GetActivityReminders" });
            restRequest.Add(objectid);
            restRequest.Add(subType);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse.GetArray<CBReminder>(0);
        }

        /// <summary>
        /// Gets a CBReminder by object id and subtype
        /// </summary>
        /// <param name="objectid">Guid Id</param>
        /// <param name="subType">sub type based on enum</param>
        /// <returns>CBReminder</returns>
        public CBReminder GetReminder(Guid objectid, int subType)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_GetActivityReminder" });
            restRequest.Add(objectid);
            restRequest.Add(subType);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse.Get(0) as CBReminder;
        }

        /// <summary>
        /// Processes servers reminders for CBReminders
        /// </summary>
        /// <param name="activityId">Activity id the reminders are on</param>
        /// <param name="cbReminders">CBReminders to send to server</param>
        public void SetReminder(Guid activityId, CBReminder[] cbReminders)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_ActvitiesRemindersInsertUpdates" });
            // When cbReminders is null, neither activityId nor the reminders are added, so the
            // request goes out with no arguments at all.
            if (cbReminders != null)
            {
                restRequest.Add(activityId);
                restRequest.Add(cbReminders);
            }
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        #endregion

        #region TestSchemaCreation

        public void DisposeTestObjects(ObjectIdsByType objectIdsByType)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_DisposeTestObjects", RequestType = RequestType.Set });
            restRequest.Add(objectIdsByType);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        #endregion

        /// <summary>
        /// Remove Activity Color
        /// </summary>
        /// <param name="colorId">colorId to remove</param>
        public void DeleteColorById(int colorId)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_DeleteActivityColor", RequestType = RequestType.Set });
            restRequest.Add(colorId);
            CBAPIResponse restResponse = Request(restRequest);
            HandleResponse(restResponse);
        }

        /// <summary>
        /// Sort Activity Colors
        /// </summary>
        /// <param name="sortOrderStrings">strings to sort with. "Id:SortOrder"</param>
        public void SortActivityColors(string[] sortOrderStrings)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_UpdateActivitySortOrders", RequestType = RequestType.Set });
            restRequest.Add(sortOrderStrings);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        /// <summary>
        /// Set User Personal Color
        /// Undefined Values are color Id 0
        /// </summary>
        /// <param name="userId">user to set</param>
        /// <param name="color">color to set id to</param>
        public void SetUserPersonalColor(Guid userId, int color)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_UserPersonalColor", RequestType = RequestType.Set });
            restRequest.Add(userId);
            restRequest.Add(color);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        /// <summary>
        /// Gets passed users personal color
        /// Undefined Values are color Id 0
        /// </summary>
        /// <param name="userId">the users' color we are looking for</param>
        /// <returns>The color id for the passed user</returns>
        public int GetUserPersonalColor(Guid userId)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_UserPersonalColor", RequestType = RequestType.Get });
            restRequest.Add(userId);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            // Falls back to 0 when slot 0 does not parse, which is the same id used for undefined
            // colors.
            return restResponse[0].ParseInteger(0);
        }

        /// <summary>
        /// Activity personal 365 settings Push MS Tasks
        /// </summary>
        /// <param name="userId">user id to set</param>
        /// <param name="push">true to push tasks</param>
        public void Set365TasksPush(Guid userId, bool push)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_365UserSettings", RequestType = RequestType.Set });
            restRequest.Add(userId);
            restRequest.Add(push);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        /// <summary>
        /// Gets the name of the database as it appears in the server registry.
        /// </summary>
        public string GetDatabaseName()
        {
            CBAPIRequest restRequest = GetRequest("Get_GetDatabaseName");
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse[0].ParseString();
        }

        /// <summary>
        /// Gets trial remaining days alert
        /// </summary>
        /// <param name="trialStartedKey">The key of the system setting representing the date the trial started</param>
        /// <param name="trialOver">Whether or not the trial is over</param>
        /// <returns>Alert message regarding number of days remaining</returns>
        public string GetTrialRemainingDaysAlert(MesaSysSettingsKeys trialStartedKey, out bool trialOver)
        {
            CBAPIRequest restRequest = GetRequest("Get_GetTrialRemainingDaysAlert");
            // The settings key is sent by its enum member name.
            restRequest.Add(trialStartedKey.ToString());
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            string alertMessage = restResponse[0].ParseString();
            // Slot 0 carries the message and slot 1 the flag. trialOver is assigned only after
            // HandleResponse has returned.
            trialOver = restResponse[1].ParseBoolean();

            return alertMessage;
        }

        /// <summary>
        /// Sets passed registry key using CBKeyValuePairCollection
        /// </summary>
        /// <param name="key">key in which we are using</param>
        /// <param name="values">CBKeyValuePairCollection with all the values to set</param>
        public void SetServerRegistryValues(RegistryKeys key, CBKeyValuePairCollection values)
        {
            SetServerRegistryValues(key.ToString(), values);
        }

        /// <summary>
        /// Sets passed registry key using CBKeyValuePairCollection
        /// </summary>
        /// <param name="key">key in which we are using</param>
        /// <param name="values">CBKeyValuePairCollection with all the values to set</param>
        public void SetServerRegistryValues(string key, CBKeyValuePairCollection values)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_SetRegistryKeyValue", RequestType = RequestType.Set });
            restRequest.Add(key);
            // All values travel as a single collection argument after the key.
            restRequest.Add(values);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        #region setting

        /// <summary>
        /// Get whole system setting by key
        /// </summary>
        /// <param name="key">key to get value for</param>
        /// <returns>value of key</returns>
        public string GetServerSetting(MesaSysSettingsKeys key)
        {
            // The enum key is sent by its member name.
            return GetServerSetting(key.ToString());
        }

        /// <summary>
        /// Get Whole system setting by key
        /// </summary>
        /// <param name="key">key to get value for</param>
        /// <returns>value of key</returns>
        public string GetServerSetting(string key)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_GetServerSetting" });
            restRequest.Add(key);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse[0].ParseString();
        }

        public bool GetServerSettingBool(MesaSysSettingsKeys key, bool defaultVal)
        {
            return GetServerSettingBool(key.ToString(), defaultVal);
        }

        public bool GetServerSettingBool(string key, bool defaultVal)
        {
            // The whole setting is fetched as a string and parsed here. defaultVal is handed to
            // ParseBoolean for the fallback.
            return GetServerSetting(key).ParseBoolean(defaultVal);
        }

        /// <summary>
        /// Get whole system setting as an enumerator
        /// </summary>
        /// <typeparam name="T">Enumerator type converted to</typeparam>
        /// <param name="key">passed key</param>
        /// <param name="defaultVal">Default value to return if none found</param>
        /// <returns>enumerator value</returns>
        public T GetServerSettingEnumerator<T>(MesaSysSettingsKeys key, T defaultVal) where T : struct, IConvertible
        {
            return GetServerSettingEnumerator<T>(key.ToString(), defaultVal);
        }

        /// <summary>
        /// Get whole system setting as an enumerator
        /// </summary>
        /// <typeparam name="T">Enumerator type converted to</typeparam>
        /// <param name="key">passed key</param>
        /// <param name="defaultVal">Default value to return if none found</param>
        /// <returns>enumerator value</returns>
        public T GetServerSettingEnumerator<T>(string key, T defaultVal) where T : struct, IConvertible
        {
            // T is limited to struct and IConvertible. The text is parsed here with defaultVal as
            // the fallback.
            return GetServerSetting(key).ParseEnumerator(defaultVal);
        }

        /// <summary>
        /// Get whole system setting by key
        /// </summary>
        /// <param name="key">key to get value for</param>
        /// <param name="defaultVal">Default value to return if none found</param>
        /// <returns>Find int from key</returns>
        public int GetServerSettingInt(MesaSysSettingsKeys key, int defaultVal)
        {
            return GetServerSettingInt(key.ToString(), defaultVal);
        }

        /// <summary>
        /// Get whole system setting by key
        /// </summary>
        /// <param name="key">key to get value for</param>
        /// <param name="defaultVal">Default value to return if none found</param>
        /// <returns>Find int from key</returns>
        public int GetServerSettingInt(string key, int defaultVal)
        {
            // The integer is parsed locally from the string setting, with defaultVal as the
            // fallback.
            return GetServerSetting(key).ParseInteger(defaultVal);
        }

        /// <summary>
        /// Set a whole system setting
        /// </summary>
        /// <param name="key">Key to set</param>
        /// <param name="value">value to set to key</param>
        /// <param name="param1">param1 to check when setting system setting</param>
        /// <param name="param2">param2 to check when setting system setting</param>
        /// <param name="bypassCustomizePermission">Whether to bypass update setting permission</param>
        public void SetServerSetting(MesaSysSettingsKeys key, string value, string param1 = "", string param2 = "", bool bypassCustomizePermission = false)
        {
            SetServerSetting(key.ToString(), value, param1, param2, bypassCustomizePermission);
        }

        /// <summary>
        /// Set a whole system setting
        /// </summary>
        /// <param name="key">Key to set</param>
        /// <param name="value">value to set to key</param>
        /// <param name="param1">param1 to check when setting system setting</param>
        /// <param name="param2">param2 to check when setting system setting</param>
        /// <param name="bypassCustomizePermission">Whether to bypass update setting permission</param>
        public void SetServerSetting(string key, string value, string param1 = "", string param2 = "", bool bypassCustomizePermission = false)
        {
            // All five arguments are always sent. param1 and param2 default to empty strings and
            // bypassCustomizePermission to false.
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_SetServerSetting", RequestType = RequestType.Set });
            restRequest.Add(key);
            restRequest.Add(value);
            restRequest.Add(param1);
            restRequest.Add(param2);
            restRequest.Add(bypassCustomizePermission);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        /// <summary>
        /// Gets the object settings value for object data
        /// </summary>
        /// <param name="key">key to look for</param>
        /// <param name="objectkey">object key to look for</param>
        /// <param name="objectsubkey">object sub key to look for</param>
        /// <returns></returns>
        public string GetObjectSetting(Guid? key, string objectkey, string objectsubkey)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_GetObjectSetting" });
            // key is nullable and is still sent first, so objectkey and objectsubkey keep their
            // positions.
            restRequest.Add(key); //key
            restRequest.Add(objectkey);
            restRequest.Add(objectsubkey);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse[0].ParseString();
        }

        /// <summary>
        /// Gets the setting in the system for the user
        /// </summary>
        /// <param name="objectId">an object</param>
        /// <param name="objectKey">the key for the setting we're trying to get</param>
        /// <param name="objectSubKey">the subkey</param>
        /// <returns></returns>
        public string GetObjectThenSystemSetting(Guid? objectId, string objectKey, string objectSubKey)
        {
            CBAPIRequest restRequest = GetRequest("Get_GetObjectThenSystemSetting");
            // objectId is sent even when null, keeping the two keys in the second and third
            // positions.
            restRequest.Add(objectId); //key
            restRequest.Add(objectKey);
            restRequest.Add(objectSubKey);
            CBAPIResponse restResponse = Request(restRequest);
            HandleResponse(restResponse);
            return restResponse[0].ParseString();
        }

        /// <summary>
        /// For user key such as 'SPEEDUP_POPULATED' always use the ObjectSettingExists method with the IdAndKeyExists bool false
        /// </summary>
        public bool ObjectSettingExists(string objectKey, string objectSubKey = null)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_ObjectSettingExists" });
            restRequest.Add(objectKey);
            // objectSubKey defaults to null and is still sent as the second argument.
            restRequest.Add(objectSubKey);
            CBAPIResponse restResponse = Request(restRequest);
            HandleResponse(restResponse);

            return restResponse[0].ParseBoolean();
        }

        /// <summary>
        /// Delete a system and/or user setting menu item based on the Key or Subkey. This has no enforcement for securing or 
        /// limiting what is deleted. Should not be a hard delete, only delete the value, but not the setting
        /// </summary>
        public void DeleteObjectSettingsByKey(string objectKey, string objectSubKey = null)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_DeleteObjectSettingsByKey" });

            restRequest.Add(objectKey);
            // A null objectSubKey is still sent, so the request always carries two arguments.
            restRequest.Add(objectSubKey);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        /// <summary>
        /// Sets a setting but is object specific
        /// </summary>
        /// <param name="key">key to manipulate, could be a guid id of an object or a string</param>
        /// <param name="objectkey">Setting mindten, could be ObjectTypes, users, colors. Know object meaning can be found in the enum ObjectKeys</param>
        /// <param name="objectsubkey">Settings subkey. Grabs or creates that specific object within the object key</param>
        /// <param name="data">Data/value to search or store</param>
        /// <param name="usedefault">If true, we assume that 'data' is the default value, so only set it if its not defined</param>
        public void SetObjectSetting(Guid? key, string objectkey, string objectsubkey, object data, bool usedefault = false)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_SetObjectSetting", RequestType = RequestType.Set });
            restRequest.Add(key);
            restRequest.Add(objectkey);
            restRequest.Add(objectsubkey);
            // data is an object and is added as it stands. usedefault is always sent last.
            restRequest.Add(data);
            restRequest.Add(usedefault);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        #endregion

        #region Payments

        /// <summary>
        /// Set the unallocated id on a Billing Payment Distribution for the payment balance
        /// </summary>
        /// <param name="distributionId">Id of the billing payment distribution</param>
        /// <param name="unallocatedId">Unallocatedid/reconcileitem id to store on the distribution</param>
        public void SetUnallocatedIdForBillingPaymentDistribution(Guid distributionId, int unallocatedId)
        {
            CBAPIRequest restRequest = GetRequest("Set_SetUnallocatedIdForBillingPaymentDistribution", RequestType.Set);
            restRequest.Add(distributionId);
            restRequest.Add(unallocatedId);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        /// <summary>
        /// Set the unallocated id on a VendorBill Payment Distribution for the payment balance
        /// </summary>
        /// <param name="distributionId">Id of the VendorBill payment distribution</param>
        /// <param name="unallocatedId">Unallocatedid/reconcileitem id to store on the distribution</param>
        public void SetUnallocatedIdForVendorBillPaymentDistribution(Guid distributionId, int unallocatedId)
        {
            CBAPIRequest restRequest = GetRequest("Set_SetUnallocatedIdForVendorBillPaymentDistribution", RequestType.Set);
            restRequest.Add(distributionId);
            restRequest.Add(unallocatedId);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        #endregion

        /// <summary>
        /// Gets suggestions from the server based on passed in parameters
        /// </summary>
        /// <param name="objectType">Object type to Autocomplete</param>
        /// <param name="text">text search</param>
        /// <param name="subtype">Subtype to autocomplete</param>
        /// <param name="pageSize">pagesize override</param>
        public ListItem[] GetSuggestions(int objectType, string text, int subtype = -1, int pageSize = 0)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm2_AutoComplete" });
            restRequest.Add(objectType);
            restRequest.Add(text);
            // subtype defaults to -1 and pageSize to 0. Both are always sent.
            restRequest.Add(subtype);
            restRequest.Add(pageSize);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse.GetArray<ListItem>(0);
        }

        /// <summary>
        /// Gets an object's table name based off its object type
        /// </summary>
        public string ObjectGetTableName(int objectType)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_ObjectGetTAbleName" });
            restRequest.Add(objectType);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse[0].ParseString();
        }

        /// <summary>
        /// Used to populate object maintenance drop down, not editable by user
        /// </summary>
        /// <returns>a list of key valuepairs to populate the dropdown against (key=subtype/objecttype, value = name)</returns>
        public List<CBKeyValuePair> GetObjectTypesForDropDown()
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_GetObjectTypesForDropDown" });
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            List<CBKeyValuePair> returnValues = new List<CBKeyValuePair>();
            CBKeyValuePair[] objectTypes = restResponse.GetArray<CBKeyValuePair>(0);
            if(objectTypes != null)
            {
                // A null array leaves the list empty, so callers never receive null.
                returnValues.AddRange(objectTypes);
            }
            return returnValues;
        }

        /// <summary>
        /// Used to populate object maintenance drop down, not editable by user
        /// </summary>
        /// <param name="visibility">show visible/non-visible or whatever we want</param>
        /// <param name="sortByPlural">By Plural Name</param>
        /// <param name="specificTypes">Types to load</param>
        /// <returns></returns>
        public SchemaObject[] GetObjectTypeList(ObjectVisibility visibility, bool sortByPlural, int[] specificTypes = null, bool getAddressType = false)
        {
            // The visibility enum is cast to int, and the arguments are reordered to fit the main
            // overload.
            return GetObjectTypeList(sortByPlural, (int)visibility, getAddressType, specificTypes);
        }

        /// <summary>
        /// Gets the object types list
        /// </summary>
        /// <param name="sortByPlural">whether to sort by the singular or plural name</param>
        /// <param name="specificTypes">A list of any object types you want to get the schemaobjects specifically for. -1 for all</param>
        /// <returns></returns>
        public SchemaObject[] GetObjectTypeList(bool sortByPlural, params int[] specificTypes)
        {
            // Fixes visibility at -1 and getAddressType at false, and passes specificTypes through
            // unchanged.
            return GetObjectTypeList(sortByPlural, -1, false, specificTypes);
        }

        /// <summary>
        /// Gets the object types list
        /// </summary>
        /// <param name="sortByPlural">whether to sort by the singular or plural name</param>
        /// <param name="visibility">The visibility</param>
        /// <param name="specificTypes">A list of any object types you want to get the schemaobjects specifically for. -1 for all</param>
        /// <returns></returns>
        public SchemaObject[] GetObjectTypeList(bool sortByPlural, int visibility = -1, bool getAddressType = false, params int[] specificTypes)
        {
            // The arguments are sent in a different order from the parameters: visibility,
            // sortByPlural, specificTypes, getAddressType.
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_GetObjectTypeList" });
            restRequest.Add(visibility);
            restRequest.Add(sortByPlural);
            restRequest.Add(specificTypes);
            restRequest.Add(getAddressType);

            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse.GetArray<SchemaObject>(0);
        }

        public void QuickTest()
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_Test" });
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        public void FullExport()
        {
            // This uses RequestType.Run and sends no arguments.
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { RequestType = RequestType.Run, MethodName = "Run_ExportData" });
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        public FullTextSearchResult[] FullTextSearch(string query, CBFullTextSearchMethods method)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_FullTextSearch" });
            restRequest.Add(query);
            restRequest.Add(method);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse.GetArray<FullTextSearchResult>(0);
        }

        public void FullTextSearch_GetFiles(bool newOnly)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_FullTextSearch_GetFiles" });
            restRequest.Add(newOnly);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        public CBKeyValuePair[] GetCreditMemoItem()
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_CreditMemoItem" });
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Check if item note exists
        /// </summary>
        public int CheckIfNotesExist(int Id)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "CheckIfNotesExist" });
            restRequest.Add(Id);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            // Falls back to -1 when slot 0 does not parse.
            return restResponse[0].ParseInteger(-1);
        }


        public CBKeyValuePair[] GetBillableInsuranceInfo()
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_BillableInsuranceInfo" });
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Get Field Data
        /// </summary>
        /// <param name="objectType">Object type of fields</param>
        /// <param name="filter">Handle including some or not others</param>
        /// <returns></returns>
        public CBFieldData[] GetFieldInfo(int objectType, FieldFilter filter = null)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_GetFieldInfo" });
            restRequest.Add(objectType);
            restRequest.Add(filter);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse.GetArray<CBFieldData>(0);
        }

        public void SaveFieldProperties(string fieldId, CBKeyValuePairCollection changedProperties)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_SaveFieldProperties", RequestType = RequestType.Set });
            restRequest.Add(fieldId);
            restRequest.Add(changedProperties);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        public void SaveObjectTypeProperties(int objectType, CBKeyValuePairCollection changedProperties)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_SaveObjectTypeProperties", RequestType = RequestType.Set });
            restRequest.Add(objectType);
            restRequest.Add(changedProperties);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        public IFormLayout[] GetLayoutsByObjectType(int objectType, int subType)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_GetFieldLayoutsByObjectType" });
            restRequest.Add(objectType);
            restRequest.Add(subType);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse.GetArray<IFormLayout>(0);
        }

        public void SetObjectTypeDefaultLayout(int objectType, int layoutId, Guid? objectId = null, int subType = -1)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_ObjectTypeDefaultLayout", RequestType = RequestType.Set });
            restRequest.Add(objectType);
            restRequest.Add(layoutId);
            restRequest.Add(subType);
            // subType is sent before objectId, which is the reverse of the parameter order.
            // objectId is appended only when it has a value, so the request carries either three
            // or four arguments.
            if (objectId.HasValue)
            {
                restRequest.Add(objectId);
            }
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        public bool CheckIfFormNameExits(string formLayoutName)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_CheckIfFormNameExits" });
            restRequest.Add(formLayoutName);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            // bool.Parse accepts only "True" or "False" (in any case, with surrounding whitespace
            // allowed). Any other text throws FormatException, and a null slot throws on ToString.
            return bool.Parse(restResponse[0].ToString());
        }

        public void SaveFormLayoutName(int formLayoutId, string newName)
        {
            CBAPIRequest restRequest = GetRequest("Crm_SaveFormLayoutName", RequestType.Set);
            restRequest.Add(formLayoutId);
            restRequest.Add(newName);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        public void DeleteFormLayout(int layoutId, int objectType)
        {
            CBAPIRequest restRequest = GetRequest("Set_DeleteFormLayout", RequestType.Set);
            restRequest.Add(layoutId);
            restRequest.Add(objectType);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        public void DeleteFormLayoutDetail(int formLayoutDetailId)
        {
            CBAPIRequest restRequest = GetRequest("Set_DeleteFormLayoutDetail", RequestType.Set);
            restRequest.Add(formLayoutDetailId);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        public int FormDesignerSave(FormLayoutDTO formLayoutDTO)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_FormDesignerSave", RequestType = RequestType.Set });
            restRequest.Add(formLayoutDTO);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            // Falls back to -1 when the saved layout id does not parse.
            return restResponse[0].ParseInteger(-1);
        }

        /// <summary>
        /// Gets our lists based off an id list
        /// </summary>
        /// <param name="idList">list of Guids</param>
        public ListItem[] GetObjectList(List<Guid> idList)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Crm_GetObjectList" });
            restRequest.Add(idList);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse.GetArray<ListItem>(0);
        }

        /// <summary>
        /// When trying to create a new import compare if import file settings already exist based on passed in import file guid
        /// </summary>
        /// <param name="importFileGuid">new import file guid</param>
        /// <returns></returns>
        public bool VerifyImportSettingsExist(Guid importFileGuid)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Get_ImportLoadSettingsExist", RequestType = RequestType.Get });
            restRequest.Add(importFileGuid);
            CBAPIResponse restResponse = Request(restRequest);
            HandleResponse(restResponse);

            return restResponse[0].ParseBoolean();
        }

        public void UploadImportBytes(MesaFile mesaFile, UploadFileType fileType)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_MesaImportUpload", RequestType = RequestType.Set });
            restRequest.Add(mesaFile);
            restRequest.Add(fileType);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        /// <summary>
        /// Find if attachment is destination for attachment (also during upload after export)
        /// </summary>
        /// <param name="parentId">parent id for attachment</param>
        public void CanAddAttachment(Guid parentId)
        {
            // This shares the server method with PrepareForAttachmentUpload, but with the
            // arguments mirrored. The attachment id slot is null and the parent id follows, while
            // that call sends the id first and a null parent.
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_PrepareForAttachmentUpload", RequestType = RequestType.Set });
            restRequest.Add((Guid?)null);
            restRequest.Add(parentId);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }

        /// <summary>
        /// Upload Attachment -> Call 1
        /// </summary>
        /// <param name="attachmentId">passed in new guid -> becomes attachment id</param>
        /// <returns>new guid. Same as passed in from C#</returns>
        public Guid PrepareForAttachmentUpload(Guid attachmentId)
        {
            // The attachment id goes first and the parent slot is a null Guid?. The id read back
            // from slot 0 is returned to the caller.
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_PrepareForAttachmentUpload", RequestType = RequestType.Set });
            restRequest.Add(attachmentId);
            restRequest.Add((Guid?)null);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);

            return restResponse[0].ParseGuid();
        }

        /// <summary>
        /// Upload Attachment -> Call 2
        /// </summary>
        /// <param name="attachmentId">attachment id in which we are storing into</param>
        /// <param name="data">byte array of file data</param>
        public void UploadAttachmentBytes(Guid attachmentId, UploadFileType fileType, byte[] data, int dataSize)
        {
            // dataSize is stored as the uncompressed byte count and is not checked against
            // data.Length.
            MesaFile mesaFile = new MesaFile() { MesaObjId = attachmentId, numberofUncompressedBytes = dataSize, FileContents_Bytes = data };
            UploadAttachmentBytes(mesaFile, fileType);
        }

        /// <summary>
        /// Upload Attachment -> Call 2
        /// </summary>
        /// <param name="mesaFile">file holding the attachment id and data</param>
        /// <param name="fileType">type of the uploaded file</param>
        public void UploadAttachmentBytes(MesaFile mesaFile, UploadFileType fileType)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod() { MethodName = "Set_MesaImportUpload", RequestType = RequestType.Set });
            // These flags are written onto the caller's MesaFile before sending, so the caller's
            // object keeps SaveOnServer false and IsPrivate true afterwards. UploadImportBytes
            // uses the same server method without setting either flag.
            mesaFile.SaveOnServer = false;
            mesaFile.IsPrivate = true;

            restRequest.Add(mesaFile);
            restRequest.Add(fileType);
            CBAPIResponse restResponse = Request(restRequest);

            HandleResponse(restResponse);
        }
    }
}

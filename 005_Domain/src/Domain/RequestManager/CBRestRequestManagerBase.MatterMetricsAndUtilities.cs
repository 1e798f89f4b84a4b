namespace Domain
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Mesa;
    using MesaUtilities;
    using MesaUtilities.InvoiceModels;

    /// <summary>
    /// Represents an implementation of ICbRequestManager.
    /// </summary>
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        /// <summary>
        /// Change the name of a Kanban list.
        /// </summary>
        /// <param name="oldName">The old list name</param>
        /// <param name="newName">The new list name</param>
        public void ChangeKanbanListName(string oldName, string newName)
        {
            // Values are added to a request without names, so the order of the Add calls is what
            // the server method reads. Reordering or inserting an Add changes which value lands in
            // each slot. This holds for every method in this class.
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_ChangeKanbanListName", RequestType = RequestType.Set });
            // oldName goes first. Swapping the two strings renames in the opposite direction.
            request.Add(oldName);
            request.Add(newName);
            CBAPIResponse response = Request(request);
            // Every method here passes the reply through HandleResponse before reading any slot
            // from it. Keep that order when adding methods.
            HandleResponse(response);
        }

        /// <summary>
        /// save the matter metric settings
        /// </summary>
        /// <param name="settings">The detail of matter metric</param>
        public void SaveMatterMetricSettings(MatterMetricSettings settings)
        {
            // RequestType.Set marks the calls that change data. Read calls in this class either
            // leave the type unset or set Get.
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SaveMatterMetricSettings", RequestType = RequestType.Set });
            request.Add(settings);
            CBAPIResponse response = Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// save the matter metric settings
        /// </summary>
        /// <param name="details">Matter metric key values pairs</param>
        public void SaveMatterMetricDetailSettings(CBKeyValuePairCollection details)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SaveMatterMetricDetailSettings", RequestType = RequestType.Set });
            request.Add(details);
            CBAPIResponse response = Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Get Matter Metrics settings which stored in the server side settings.
        /// </summary>
        /// <returns>The settings need for the matter metrics screen to operate</returns>
        public MatterMetricSettings GetMatterMetricSettings()
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetMatterMetricSettings" });
            CBAPIResponse response = Request(request);
            this.HandleResponse(response);

            // as returns null when slot 0 is not a MatterMetricSettings.
            return response[0] as MatterMetricSettings;
        }

        /// <summary>
        /// Get a list of the status history for the given matter metric id.
        /// </summary>
        /// <param name="relatedId">The id of the matter metric</param>
        /// <returns>A list of records pertaining to the history of the matter metric status updates</returns>
        public List<MatterMetricHistoryItem> GetMatterMetricHistory(Guid relatedId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_GetMatterMetricHistory" });
            request.Add(relatedId);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            MatterMetricHistoryItem[] historyItems = response.GetArray<MatterMetricHistoryItem>(0);
            // A missing array becomes an empty list, so callers never get null from this method.
            if (historyItems == null)
            {
                return new List<MatterMetricHistoryItem>();
            }
            return historyItems.ToList();
        }

        /// <summary>
        /// Method to filter the matter metric table with the selection criteria provided
        /// </summary>
        /// <param name="filter">The filter to apply to the table</param>
        /// <returns>The Filter result packet</returns>
        public FilterResult MatterMetricReportFilter(MatterMetricReportFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_MatterMetricReportFilter" });
            request.Add(filter);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // as returns null when slot 0 is not a FilterResult.
            return response.Get(0) as FilterResult;
        }

        /// <summary>
        /// Method to return a page of matter metric report data
        /// </summary>
        /// <param name="resultsId">Identifier for the result set</param>
        /// <param name="start">The starting record</param>
        /// <param name="pageSize">The number of records to return</param>
        /// <param name="columns">The columns to populate</param>
        /// <param name="filter">The filter that was applied to the result set</param>
        /// <returns>The page of data</returns>
        public MatterMetricReportResponse MatterMetricReportGetPage(Guid resultsId, int start, int pageSize, MatterMetricReportColumn[] columns, MatterMetricReportFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_MatterMetricReportGetPage" });
            request.Add(resultsId);
            // Paging values sit between resultsId and the column list, start before pageSize. The
            // filter is sent again along with the result set id.
            request.Add(start);
            request.Add(pageSize);
            request.Add(columns);
            request.Add(filter);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // A null result here means slot 0 was missing or of another type.
            return response.Get(0) as MatterMetricReportResponse;
        }

        /// <summary>
        /// Returns the full, unpaginated list of the result set
        /// </summary>
        /// <param name="filter">The filter that was applied to the result set</param>
        /// <param name="columns">The columns to populate</param>
        /// <returns>The full, unpaginated list</returns>
        public MatterMetricReportResponse MatterMetricsReportGetFullReport(MatterMetricReportFilter filter, MatterMetricReportColumn[] columns)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_MatterMetricReportGetFullReport" });
            request.Add(filter);
            // Here the filter goes before the columns, the reverse of the send order in
            // MatterMetricReportGetPage.
            request.Add(columns);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as MatterMetricReportResponse;
        }

        /// <summary>
        /// Get Matter Metrics Settings Drop Downs loaded with a list of different matter separator types based on the object type provided
        /// matter separator Object values can refer MatterSeparatorType enum
        /// </summary>
        /// <param name="matterSeparatorObjectType">The object type id of matter separator</param>
        /// <returns>The settings Drop Downs</returns>
        public MatterMetricSettingsDropDowns GetMatterMetricSettingsDropDowns(int matterSeparatorObjectType)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_GetMatterMetricSettingsDropDowns" });
            // The object type is sent as a raw int, so the value must match what the server
            // expects for a matter separator type.
            request.Add(matterSeparatorObjectType);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            // as returns null when slot 0 is not MatterMetricSettingsDropDowns.
            return response[0] as MatterMetricSettingsDropDowns;
        }

        /// <summary>
        /// Get a list of the details and values associated with the Matter Metric
        /// </summary>
        /// <returns>the details and values</returns>
        public CBKeyValuePair[] GetMatterMetricDetailSettings()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_GetMatterMetricDetailSettings" });
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            // There is no null fallback here, unlike the report methods below. Callers receive
            // whatever GetArray returns for slot 0, including null.
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Get matter metrics for matter.
        /// </summary>
        /// <param name="objectId">Matter object id.</param>
        /// <param name="objectType">Matter object type.</param>
        /// <param name="noLimitDateRange">To get matter metrics or not.</param>
        /// <param name="showLimitPeriod">to show limit period or not</param>
        /// <returns>Matter metrics list.</returns>
        public MatterMetricsModel GetMatterMetrics(Guid objectId, int objectType, bool noLimitDateRange = false, bool showLimitPeriod = false)
        {
            CBAPIRequest request = this.GetRequest("Get_GetMatterMetrics");
            request.Add(objectId);
            request.Add(objectType);
            // noLimitDateRange and showLimitPeriod both default to false and are sent after
            // objectType in this order.
            request.Add(noLimitDateRange);
            request.Add(showLimitPeriod);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // as returns null when slot 0 is not a MatterMetricsModel.
            return response[0] as MatterMetricsModel;
        }

        /// <summary>
        /// Save matter metrics for matter.
        /// </summary>
        /// <param name="matterMetrics">Matter metrics models list.</param>
        public void SaveMatterMetrics(MatterMetricsModel matterMetrics)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SaveMatterMetrics", RequestType = RequestType.Set });
            request.Add(matterMetrics);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Delete a matter metric by id.
        /// </summary>
        /// <param name="metricId">The id of the matter metric to delete.</param>
        public void DeleteMatterMetric(int metricId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_DeleteMatterMetric", RequestType = RequestType.Set });
            // The metric id is an int, unlike the Guid ids used by most other methods here.
            request.Add(metricId);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Get the displayName and email for the supplied user Id.
        /// </summary>
        /// <param name="userId">The userId</param>
        /// <param name="displayName">The user's display name</param>
        /// <param name="userEmail">The user's email</param>
        public void GetUserEmailAndDisplayName(Guid userId, out string displayName, out string userEmail)
        {
            // C# requires out parameters to be assigned before a normal return. These defaults are
            // overwritten once the reply is read.
            displayName = string.Empty;
            userEmail = string.Empty;
            CBAPIRequest request = GetRequest("Get_GetUserEmailAndDisplayName");
            request.Add(userId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Slot 0 is the display name and slot 1 the email. Swapping the reads swaps the two
            // outputs.
            displayName = NorleNiaBase.ParseString(response.Get(0), false);
            userEmail = NorleNiaBase.ParseString(response.Get(1), false);
        }

        /// <summary>
        /// Retrieve a the server settings.  
        /// </summary>
        /// <typeparam name="T">The type of the server to retrieve.  It is assumed that the type exists in both client and server dlls.</typeparam>
        /// <returns>The requested server settings</returns>
        public T GetServerSettings<T>() where T : class, new()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_GetServerSettings" });
            Type mesaUtilType = typeof(T);

            // needs to be qualified for OData, otherwise it just results in the name and assumes it's one of the core types.
            request.Add(mesaUtilType.AssemblyQualifiedName);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            // "as T" yields null instead of throwing when slot 0 is missing or of another type, so
            // callers must handle null.
            return response[0] as T;
        }

        /// <summary>
        /// Retrieve a the object settings.  
        /// </summary>
        /// <typeparam name="T">The type of the server to retrieve.  It is assumed that the type exists in both client and server dlls.</typeparam>
        /// <param name="objectId">The object id</param>
        /// <param name="lookupFields">The lookup fields.</param>
        /// <returns>The requested server settings</returns>
        public T GetObjectSettings<T>(Guid? objectId, params int[] lookupFields) where T : class, new()
        {
            CBAPIRequest request = this.GetRequest("Get_GetObjectSettings");
            Type mesaUtilType = typeof(T);

            // needs to be qualified for OData, otherwise it just results in the name and assumes it's one of the core types.
            request.Add(mesaUtilType.AssemblyQualifiedName);
            // objectId is nullable and is sent as it is, null included.
            request.Add(objectId);
            // lookupFields is a params array. With no lookup fields C# passes an empty array, not
            // null, so the server gets an array here unless a caller passes null explicitly.
            request.Add(lookupFields);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            // Same rule as GetServerSettings: a missing or mistyped slot 0 gives null.
            return response[0] as T;
        }

        /// <summary>
        /// Save the server settings.
        /// </summary>
        /// <typeparam name="T">The type of the server settings.  It is assumed that the type exists in both client and server dlls.</typeparam>
        /// <param name="settingsToSave">The settings to save</param>
        public void SaveServerSettings<T>(T settingsToSave)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_SetServerSettings", RequestType = RequestType.Set });
            request.Add(settingsToSave);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Gets all system admin CBSettings groups.
        /// </summary>
        /// <returns>An array containing all sys admin CBSettings groups.</returns>
        public CBSettingsGroup[] GetSysAdminSettings()
        {
            CBAPIRequest request = this.GetRequest("Get_GetSysAdminSettings");
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            // As with the detail settings, a null array from slot 0 is passed straight to the
            // caller.
            return response.GetArray<CBSettingsGroup>(0);
        }

        /// <summary>
        /// Generates an invoice for the given parameters.
        /// </summary>
        /// <param name="billableObjectType">The type of the object to be billed.</param>
        /// <param name="billableObject">The object, or null if all objects are to be billed for the specified date range.</param>
        /// <param name="billableObjects">The list of objects to be billed, or null if all objects (where billableObject is null as well) are to be billed for the specified date range.</param>
        /// <param name="entryDateStart">The starting date for the range of entries to be billed.</param>
        /// <param name="entryDateEnd">The ending date for the range of entries to be billed.</param>
        /// <param name="resultsId">The server result set to use as the entry query to use for billing, or Guid.Empty if not used.</param>
        /// <param name="issueDate">The issue date to use for the generated invoice(s).</param>
        /// <param name="flatFeeAmount">The flat fee amount that should be added or subtracted to the invoice.</param>
        /// <returns>The client result set Id of the generated invoice.</returns>
        public Guid GenerateInvoice(int billableObjectType, CBObjectData billableObject, CBObjectData[] billableObjects, DateTime entryDateStart, DateTime entryDateEnd, Guid resultsId, DateTime issueDate, decimal flatFeeAmount)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_GenerateInvoice", RequestType = RequestType.Set });
            request.Add(billableObjectType);
            request.Add(billableObject);
            request.Add(billableObjects);
            // The three dates go as strings from DateMethods.ToIsoString, while other methods here
            // pass DateTime? values directly. Keep these slots as strings.
            request.Add(DateMethods.ToIsoString(entryDateStart));
            request.Add(DateMethods.ToIsoString(entryDateEnd));
            request.Add(resultsId);
            request.Add(DateMethods.ToIsoString(issueDate));
            request.Add(flatFeeAmount);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            string error = response[0] as string;
            // Only the exact string "success" in slot 0 counts as success, and any other text
            // becomes the exception message. If slot 0 is missing or not a string, error is null
            // and the thrown Exception carries the framework's default message.
            if (error != "success")
            {
                throw new Exception(error);
            }

            // Slot 1 is read only after the success check, so a failed generation never yields a
            // Guid from it.
            return NorleNiaBase.ParseGuid(response[1]);
        }

        /// <summary>
        /// Link an item from a WIP Accounting Journals result set into an invoice.
        /// </summary>
        /// <param name="invoiceId">The invoice to link to.</param>
        /// <param name="lineItemId">The item to link.</param>
        public void LinkItemToInvoice(Guid invoiceId, Guid lineItemId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_LinkItemToInvoice", RequestType = RequestType.Set });
            request.Add(invoiceId);
            request.Add(lineItemId);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Calculate the formulas for a given result set.
        /// </summary>
        /// <param name="resultsId">The result set to calculate.</param>
        /// <param name="deleteResultSet">Will delete the result set if True.</param>
        /// <param name="unpauseOnCompletion">Unpause calculation after completion.</param>
        public void CalculateFormulasForResultSet(Guid resultsId, bool deleteResultSet = false, bool unpauseOnCompletion = false)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_CalculateFormulasForResultSet", RequestType = RequestType.Set });
            request.Add(resultsId);
            request.Add(deleteResultSet);
            request.Add(unpauseOnCompletion);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Queues the recalculation of formulas for all objects.
        /// </summary>
        /// <returns>The handleId of the message for reporting progress on this request.</returns>
        public Guid RecalculateAllFormulas()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_RecalculateAllFormulas", RequestType = RequestType.Set });
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // The Guid in slot 0 is the handle that GetFormulaLatestMessages takes as HandleId.
            return NorleNiaBase.ParseGuid(response.Get(0));
        }

        /// <summary>
        /// Get messages about the queued formulas calculation status.
        /// </summary>
        /// <param name="HandleId">The handleId of the operation to fetch status on.</param>
        /// <returns>The status object from the queued operation.</returns>
        public ReceivedMessageStatus GetFormulaLatestMessages(Guid HandleId)
        {
            ReceivedMessageStatus rms = new ReceivedMessageStatus();
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_GetLatestMessages", RequestType = RequestType.Get });
            request.Add(HandleId);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            // Slot 0 holds the messages and slot 1 the completion flag. The messages array is
            // stored as returned, null included.
            StatusMessage[] statusMessages = response.GetArray<StatusMessage>(0);
            // false is the fallback for the completion flag. An unreadable slot 1 therefore reads
            // as not complete, and a polling caller keeps polling rather than stopping early.
            bool isComplete = NorleNiaBase.ParseBoolean(response.Get(1), false);
            rms.StatusMessages = statusMessages;
            rms.IsComplete = isComplete;
            return rms;
        }

        /// <summary>
        /// Pauses the calculation of formulas until unpaused at a later time.
        /// </summary>
        /// <param name="comments">Comments for why we are pausing calculations</param>
        /// <returns>The pause id for the new pause.</returns>
        public int PauseFormulaCalculation(string comments)
        {
            // The pause is created with a null reference id.
            // UnpauseFormulaCalculationByReferenceId takes a non-null Guid, so a caller of this
            // overload must keep the returned pause id to lift it.
            return PauseFormulaCalculation(null, comments);
        }

        /// <summary>
        /// Pauses the calculation of formulas until unpaused at a later time.
        /// </summary>
        /// <param name="referenceId">The reference id, usually an object id that is being processed.</param>
        /// <param name="comments">The comments associated with the pause.</param>
        /// <returns>The pause id for the new pause.</returns>
        public int PauseFormulaCalculation(Guid? referenceId, string comments)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_PauseFormulaCalculation", RequestType = RequestType.Set });
            request.Add(referenceId);
            request.Add(comments);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // -1 is passed as the fallback when slot 0 does not parse. Check for it before
            // treating the result as a pause id.
            return NorleNiaBase.ParseInteger(response[0], -1);
        }

        /// <summary>
        /// Allows the handler to run LiveUpdates again, or calculate formulas.
        /// </summary>
        /// <param name="pausedCalculationId">The pause id to unpause.</param>
        /// <param name="deleteResultSet">If true, the result set will be deleted when the pauses are cleared out.</param>
        public void UnpauseFormulaCalculationByPausedCalculationId(int pausedCalculationId, bool deleteResultSet = false)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_UnpauseFormulaCalculationByPausedCalculationId", RequestType = RequestType.Set });
            request.Add(pausedCalculationId);
            request.Add(deleteResultSet);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Allows the handler to run LiveUpdates again, or calculate formulas.
        /// </summary>
        /// <param name="referenceId">The reference id of the pause.</param>
        /// <param name="deleteResultSet">If true, the result set will be deleted when the pauses are cleared out.</param>
        public void UnpauseFormulaCalculationByReferenceId(Guid referenceId, bool deleteResultSet = false)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_UnpauseFormulaCalculationByReferenceId", RequestType = RequestType.Set });
            request.Add(referenceId);
            request.Add(deleteResultSet);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Rebuild all indices (queued).
        /// </summary>
        /// <returns>The handleId of the asynchronous operation.</returns>
        public Guid Utils_RebuildAllIndexes()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_RebuildAllIndexes", RequestType = RequestType.Set });
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // Slot 0 is the handle of the queued rebuild.
            return NorleNiaBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Post all invoices.
        /// </summary>
        public void Utils_PostAllInvoices()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_PostAllInvoices", RequestType = RequestType.Set });
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Un-post all invoices.
        /// </summary>
        public void Utils_UnPostAllInvoices()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_UnPostAllInvoices", RequestType = RequestType.Set });
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Un-post the last bill on all matters.
        /// </summary>
        public void Utils_UnPostLastBillOnAllMatters()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_UnPostLastBillOnAllMatters", RequestType = RequestType.Set });
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Repopulate account registers for everything. To be used for accounting app upgrade purposes where everything needs to be recreated.
        /// </summary>
        public void Utils_RepopulateAccountRegisters()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_RepopulateAccountRegisters", RequestType = RequestType.Set });
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Create the dashboards for all contacts.
        /// </summary>
        public void Utils_CreateDashboards()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_CreateDashboards", RequestType = RequestType.Set });
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Auto allocate all payables.
        /// </summary>
        /// <param name="fromDate">An optional date to run the auto-allocation from.  If null, all payables will be auto allocated.</param>
        public void Utils_AutoAllocateAccountsPayable(DateTime? fromDate)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_AutoAllocateAccountsPayable", RequestType = RequestType.Set });
            request.Add(fromDate);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Auto allocate all payments.
        /// </summary>
        /// <param name="fromDate">An optional datetime to run the auto-allocation from.  If null, all payments will be auto allocated.</param>
        public void Utils_AutoAllocatePaymentsAndCredits(DateTime? fromDate)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_AutoAllocatePaymentsAndCredits", RequestType = RequestType.Set });
            request.Add(fromDate);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Find all imported payments with a blank invoice number and convert them to unallocated payments.
        /// </summary>
        public void Utils_ConvertImportedPaymentsToUnallocated()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_ConvertImportedPaymentsToUnallocated", RequestType = RequestType.Set });
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Update/Create trust records on all cases with a trust account.
        /// </summary>
        /// <param name="bankAccountNameField">The server field to use for the name of the bank account on all auto-created records.</param>
        /// <returns>A response message.</returns>
        public string Utils_CreateTrustAccounts(int bankAccountNameField)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Set_CreateTrustAccounts", RequestType = RequestType.Set });
            request.Add(bankAccountNameField);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // as string gives null if slot 0 is not a string.
            return response.Get(0) as string;
        }

        /// <summary>
        /// Color all uncolored activities.
        /// </summary>
        /// <param name="userLookupField">The user field to use (not object type).</param>
        /// <returns>The number of colored activities.</returns>
        public int Utils_ColorAllUncoloredActivitiesWithUserLookup(int userLookupField)
        {
            CBAPIRequest request = this.GetRequest("Set_ColorAllUncoloredActivitiesWithUserLookup", RequestType.Set);
            request.Add(userLookupField);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // 0 is the fallback, so an unreadable count and "nothing coloured" look the same to
            // the caller.
            return NorleNiaBase.ParseInteger(response.Get(0), 0);
        }

        /// <summary>
        /// Run a rate tables import process.
        /// </summary>
        /// <param name="objectType">The object type of the object that will have the imported rates set.</param>
        /// <param name="importField">The LookupField for the object containing the matching filename with the ObjectType.  This field must link to the rate table.</param>
        /// <param name="importFileGuid">A Guid for the rate tables import file.</param>
        /// <param name="processId">The process id for the run.</param>
        /// <returns>A handle to look up the status of the job.</returns>
        public Guid Utils_RunRateTablesImport(int objectType, int importField, Guid importFileGuid, out Guid processId)
        {
            // Import jobs use RequestType.Run and return a handle instead of a finished result.
            CBAPIRequest request = this.GetRequest("Run_RunRateTablesImport", RequestType.Run);
            request.Add(objectType);
            request.Add(importField);
            request.Add(importFileGuid);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // Slot 1 is the process id and slot 0 the job handle. Swapping the two reads would
            // hand the caller the wrong identifier for status lookups.
            processId = NorleNiaBase.ParseGuid(response.Get(1));
            return NorleNiaBase.ParseGuid(response.Get(0));
        }

        /// <summary>
        /// Log a utility run in the utilities audit log.
        /// </summary>
        /// <param name="utility">The utility model</param>
        public void Utils_LogUtilityRun(UtilitiesAuditLogModel utility)
        {
            CBAPIRequest request = this.GetRequest("Set_LogUtilityRun", RequestType.Set);
            // utility must not be null, or this line throws. Its fields are unpacked into seven
            // positional values in this exact order.
            request.Add(utility.UserId);
            request.Add(utility.UtilityName);
            request.Add(utility.Settings);
            request.Add(utility.StartTime);
            request.Add(utility.EndTime);
            request.Add(utility.Success);
            request.Add(utility.ErrorMessage);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Run a chart of accounts import process.
        /// </summary>
        /// <param name="importFileGuid">A Guid for the chart of accounts import file.</param>
        /// <param name="processId">The process id for the run.</param>
        /// <param name="openingBalanceJournalEntryDate">The journal entry date to use for opening balance entries.</param>
        /// <returns>A handle to look up the status of the job.</returns>
        public Guid Utils_RunChartOfAccountsImport(Guid importFileGuid, out Guid processId, DateTime? openingBalanceJournalEntryDate)
        {
            CBAPIRequest request = this.GetRequest("Run_RunChartOfAccountsImport", RequestType.Run);
            request.Add(importFileGuid);
            // openingBalanceJournalEntryDate is the method's last parameter but goes second here.
            // The out processId is never sent.
            request.Add(openingBalanceJournalEntryDate);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // Same slot layout as the rate tables import: slot 1 is the process id and slot 0 the
            // handle.
            processId = NorleNiaBase.ParseGuid(response.Get(1));
            return NorleNiaBase.ParseGuid(response.Get(0));
        }

        /// <summary>
        /// Run a utility import process.
        /// </summary>
        /// <param name="importFileGuid">A Guid for the utility  import file.</param>
        /// <param name="processId">The process id for the run.</param>
        /// <param name="csvImportType">The type of csv import requested.</param>
        /// <returns>A handle to look up the status of the job.</returns>
        public Guid Utils_RunUtilityImport(Guid importFileGuid, out Guid processId, CsvImportType csvImportType)
        {
            CBAPIRequest request = this.GetRequest("Run_RunUtilityImport", RequestType.Run);
            request.Add(importFileGuid);
            // The enum travels as its int value, so renumbering CsvImportType members changes what
            // the server receives.
            request.Add((int)csvImportType);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // Slot 1 is the process id and slot 0 the handle, as in the other import runs.
            processId = NorleNiaBase.ParseGuid(response.Get(1));
            return NorleNiaBase.ParseGuid(response.Get(0));
        }

        /// <summary>
        /// Gets a list of errors with a csv file.
        /// </summary>
        /// <param name="importFileGuid">An existing file guid on the server.</param>
        /// <param name="importType">The import type key.</param>
        /// <returns>A list of errors, each separated by a semicolon.</returns>
        public string Utils_ValidateCsv(Guid importFileGuid, int importType)
        {
            CBAPIRequest request = this.GetRequest("Get_ValidateCsv");
            request.Add(importFileGuid);
            request.Add(importType);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // Slot 0 is converted with ParseString rather than cast, so a non-string value does
            // not make this method throw.
            return NorleNiaBase.ParseString(response.Get(0), false);
        }

        /// <summary>
        /// Sets the invoice item prices and permissions for a given result set.
        /// </summary>
        /// <param name="resultsId">A valid result id on the server.</param>
        public void SetInvoiceItemsPriceAndPermission(Guid resultsId)
        {
            CBAPIRequest request = this.GetRequest("Set_SetInvoiceItemsPriceAndPermission", RequestType.Set);
            request.Add(resultsId);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Sets the price and permission logic on invoice items.
        /// </summary>
        /// <param name="invoices">List of invoice guid if empty than run for all invoices</param>
        /// <param name="isAddExistBillingEntry">if true, continue the Add-Exist Task Code Billing run</param>
        public void SetInvoiceItemsPriceAndPermissionById(List<Guid> invoices, bool isAddExistBillingEntry = false)
        {
            CBAPIRequest request = this.GetRequest("Set_SetInvoiceItemsPriceAndPermissionById", RequestType.Set);
            // The list is sent as it is, and isAddExistBillingEntry follows it.
            request.Add(invoices);
            request.Add(isAddExistBillingEntry);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Get a list of revenue and commission calculations made for the given accounting period.
        /// </summary>
        /// <param name="filter">The filter to use.</param>
        /// <returns>An array of line items representing the revenue and commissions.</returns>
        public RevenueAndCommissionsReportLine[] GetRevenueAndCommissionsReport(RevenueAndCommissionsReportFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_RevenueAndCommissionsReport" });
            request.Add(filter);
            // This reuses the server method that GetRevenueAndCommissionsSummary calls. false here
            // pairs with reading RevenueAndCommissionsReportLine, and the summary method sends
            // true and reads RevenueAndCommissionsSummaryLine. Change the flag and the element
            // type together.
            request.Add(false);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // ?? replaces a null array with an empty one, so callers can enumerate the result
            // without a null check. The report methods below follow the same rule.
            return response.GetArray<RevenueAndCommissionsReportLine>(0) ?? new RevenueAndCommissionsReportLine[0];
        }

        /// <summary>
        /// Get a revenue and commission summary for the given accounting period.
        /// </summary>
        /// <param name="filter">The filter to use.</param>
        /// <returns>An array of line items representing the joined revenue and commissions.</returns>
        public RevenueAndCommissionsSummaryLine[] GetRevenueAndCommissionsSummary(RevenueAndCommissionsReportFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_RevenueAndCommissionsReport" });
            request.Add(filter);
            // true pairs with RevenueAndCommissionsSummaryLine. The detail method sends false to
            // the same server method and reads a different element type.
            request.Add(true);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<RevenueAndCommissionsSummaryLine>(0) ?? new RevenueAndCommissionsSummaryLine[0];
        }

        /// <summary>
        /// Gets the fee receipt report groups.
        /// </summary>
        /// <param name="filter">A valid date filter</param>
        /// <returns>An array of FeeReceiptGroupSection objects.</returns>
        public FeeReceiptGroupSection[] GetFeeReceiptReportData(RevenueAndCommissionsReportFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_FeeReceiptReportData" });
            request.Add(filter);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<FeeReceiptGroupSection>(0) ?? new FeeReceiptGroupSection[0];
        }

        /// <summary>
        /// Gets the payments by case report data.
        /// </summary>
        /// <param name="filter">A valid date filter</param>
        /// <returns>An array of GetPaymentsByCaseSummary objects.</returns>
        public GetPaymentsByCaseSummary[] GetPaymentsByCaseReportData(RevenueAndCommissionsReportFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_PaymentsByCaseReportData" });
            request.Add(filter);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<GetPaymentsByCaseSummary>(0) ?? new GetPaymentsByCaseSummary[0];
        }

        /// <summary>
        /// Get a list of lines representing the calculated Timekeeper Analysis.
        /// </summary>
        /// <param name="filter">The filter to constrain the Timekeeper Analysis.</param>
        /// <returns>An array of line items representing the timekeeper analysis.</returns>
        public TimekeeperAnalysisLine[] GetTimekeeperAnalysis(TimekeeperAnalysisFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_TimekeeperAnalysisReport" });
            request.Add(filter);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<TimekeeperAnalysisLine>(0) ?? new TimekeeperAnalysisLine[0];
        }

        /// <summary>
        /// Get a list of monthly productivity lines.
        /// </summary>
        /// <param name="filter">The filter to constrain the monthly productivity.</param>
        /// <returns>An array of line items representing the monthly productivity.</returns>
        public MonthlyProductivityLine[] GetMonthlyProductivity(MonthlyProductivityFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_MonthlyProductivityReport" });
            request.Add(filter);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<MonthlyProductivityLine>(0) ?? new MonthlyProductivityLine[0];
        }

        /// <summary>
        /// Gets the time entries report data.
        /// </summary>
        /// <param name="filter">The filter that queries the time entries.</param>
        /// <returns>An array of line items representing the time entries report data.</returns>
        public TimeEntriesReportLine[] GetTimeEntriesReport(TimeEntriesReportFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_TimeEntriesReport" });
            request.Add(filter);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<TimeEntriesReportLine>(0) ?? new TimeEntriesReportLine[0];
        }

        /// <summary>
        /// Gets the billing realization report data.
        /// </summary>
        /// <param name="filter">The filter that queries the billing realization.</param>
        /// <returns>An array of line items representing the billing realization report data.</returns>
        public BillingRealizationReportLine[] GetBillingRealizationReport(BillingRealizationReportFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_BillingRealizationReport" });
            request.Add(filter);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<BillingRealizationReportLine>(0) ?? new BillingRealizationReportLine[0];
        }

        /// <summary>
        /// Gets the calendar report data.
        /// </summary>
        /// <param name="filter">The filter that queries the calendar.</param>
        /// <returns>An array of line items representing the calendar report data.</returns>
        public CalendarReportLine[] GetCalendarReport(CalendarReportFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_CalendarReport" });
            request.Add(filter);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<CalendarReportLine>(0) ?? new CalendarReportLine[0];
        }

        /// <summary>
        /// Gets the time entries approval report data.
        /// </summary>
        /// <param name="filter">The filter that queries the time entries approval.</param>
        /// <returns>An array of line items representing the time entries approval report data.</returns>
        public TimeEntriesApprovalLine[] GetTimeEntriesApproval(TimeEntriesApprovalFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_TimeEntriesApproval" });
            request.Add(filter);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<TimeEntriesApprovalLine>(0) ?? new TimeEntriesApprovalLine[0];
        }

        /// <summary>
        /// Gets the prebill lines.
        /// </summary>
        /// <param name="filter">The filter that queries the prebill.</param>
        /// <returns>An array of objects representing the prebill lines.</returns>
        public TimeEntriesApprovalLine[] GetPrebillApprovalLineItems(PrebillApprovalLineItemFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_PrebillApprovalLineItems" });
            request.Add(filter);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // The three prebill methods read the same TimeEntriesApprovalLine element type. Only
            // the server method name tells them apart.
            return response.GetArray<TimeEntriesApprovalLine>(0) ?? new TimeEntriesApprovalLine[0];
        }

        /// <summary>
        /// Gets the prebill held lines.
        /// </summary>
        /// <param name="filter">The filter that queries the prebill.</param>
        /// <returns>An array of objects representing the prebill held lines.</returns>
        public TimeEntriesApprovalLine[] GetHeldPrebillApprovalLineItems(PrebillApprovalLineItemFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_HeldPrebillApprovalLineItems" });
            request.Add(filter);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<TimeEntriesApprovalLine>(0) ?? new TimeEntriesApprovalLine[0];
        }

        /// <summary>
        /// Gets the prebill unapproved lines.
        /// </summary>
        /// <param name="filter">The filter that queries the prebill unapproved lines.</param>
        /// <returns>An array of objects representing the prebill unapproved lines.</returns>
        public TimeEntriesApprovalLine[] GetUnapprovedPrebillApprovalLineItems(PrebillApprovalLineItemFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_UnapprovedPrebillApprovalLineItems" });
            request.Add(filter);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<TimeEntriesApprovalLine>(0) ?? new TimeEntriesApprovalLine[0];
        }

        /// <summary>
        /// Gets the bill journal report data.
        /// </summary>
        /// <param name="filter">The filter that queries the bill journal.</param>
        /// <returns>An array of line items representing the bill journal report data.</returns>
        public BillJournalReportLine[] GetBillJournalReport(BillJournalReportFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_BillJournalReport" });
            request.Add(filter);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<BillJournalReportLine>(0) ?? new BillJournalReportLine[0];
        }

        /// <summary>
        /// Gets the posted date of an invoice.
        /// </summary>
        /// <param name="invoiceId">The invoice identifier.</param>
        /// <returns>
        /// string value
        /// </returns>
        public string GetInvoicePostedDate(Guid invoiceId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetInvoicePostedDate" });
            request.Add(invoiceId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return NorleNiaBase.ParseString(response[0], false);
        }

        /// <summary>
        /// Get Interest for invoice by id.
        /// </summary>
        /// <param name="invoiceId">The invoice id.</param>
        /// <param name="forceCalculation">true to ignore the results set and re-calculate the interest.</param>
        /// <returns>The prime rate interest was calculated with.</returns>
        public decimal GetInterestForInvoice(Guid invoiceId, bool forceCalculation = false)
        {
            CBAPIRequest request = this.GetRequest("Get_GetInterestForInvoice");
            request.Add(invoiceId);
            request.Add(forceCalculation);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // An unreadable slot 0 gives decimal.Zero, so a real zero rate cannot be told apart
            // from a failed parse.
            return NorleNiaBase.ParseDecimal(response.Get(0), decimal.Zero);
        }

        /// <summary>
        /// Gets only invoice model details with basic invoice header fields (without task activities).
        /// </summary>
        /// <param name="invoiceId">Clicked invoice id</param>
        /// <returns>The basic invoice details</returns>
        public InvoiceModel GetBasicInvoiceModel(Guid invoiceId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetBasicInvoiceModel" });

            // Add invoice id along with the other params
            request.Add(invoiceId);

            // send the request  
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Get the response model
            return response.Get(0) as InvoiceModel;
        }

        /// <summary>
        /// Gets the Matter History Transactions per billId.
        /// </summary>
        /// <param name="filterData">The filter data</param>
        /// <returns>The Invoice Model</returns>
        public InvoiceModel GetMatterHistoryBillTransactions(BillHistoryEntryFilter filterData)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { MethodName = "Get_GetMatterHistoryBillTransactions" });

            // Add the filter data
            request.Add(filterData);

            // send the request  
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Get the response model
            return response.Get(0) as InvoiceModel;
        }

        /// <summary>
        /// Get invoice model details.
        /// </summary>
        /// <param name="clickedInvoiceId">clicked Invoice GUID</param>
        /// <param name="additionalFields">Columns needed for task code activities</param>
        /// <param name="moreFieldIds">Columns needed for master list</param>
        /// <param name="invoiceMoreFieldIds">Columns needed for Invoice level </param>
        /// <param name="groupPayments">A value indicating whether grouping payments by matter is required.</param>
        /// <param name="forPrint">A value indicating whether the model is generated for printing invoice.</param>
        /// <param name="getDocument">A value indicating whether to include Document Model</param>
        /// <returns>returns model of all invoice details</returns>
        public InvoiceModel GetModelDetails(Guid clickedInvoiceId, GridColumn[] additionalFields, GridColumn[] moreFieldIds, GridColumn[] invoiceMoreFieldIds, bool groupPayments, bool forPrint = false, bool getDocument = false)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetInvoiceModelDetails" });

            // Add invoice id along with the other params
            request.Add(clickedInvoiceId);
            // additionalFields and moreFieldIds are separate column lists: task code activities
            // first, master list fields second.
            request.Add(additionalFields);
            request.Add(moreFieldIds);   // add other Master Lists activity more fields
            // groupPayments is sent before invoiceMoreFieldIds, although the parameter list has
            // them the other way round. Get_GetInvoiceModelDetails reads by position, so keep this
            // sequence when adding or moving arguments.
            request.Add(groupPayments);

            // add invoice more fields.
            request.Add(invoiceMoreFieldIds);

            request.Add(forPrint);

            request.Add(getDocument);

            // send the request  
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Get the response model
            return response.Get(0) as InvoiceModel;
        }

        /// <summary>
        /// Get Invoice model's disabled fields and Task codes current user does not have permission to view.
        /// </summary>
        /// <returns>Returns model of invoice settings which includes columns ids user does not have permission to view.</returns>
        public InvoiceModel GetInvoiceModelSettings()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetInvoiceModelSettings" });

            // send the request
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Get the response model
            return response.Get(0) as InvoiceModel;
        }

        /// <summary>
        /// Gets the trust accounts with calculated values. Note that the trust balances are taken from the global calculated balances (not adjusted for report criteria).
        /// </summary>
        /// <param name="billableId">The billable id.</param>
        /// <param name="invoiceId">The invoice id to use for Trust calculations. Empty guid if this is not an update invoice.</param>
        /// <param name="allAccounts">Whether to get all accounts (rather than just trust accounts).</param>
        /// <param name="onlyTrust">whether all trust accounts should be calculated and gotten.</param>
        /// <returns>A list of invoice trust accounts.</returns>
        public List<InvoiceTrustModel> GetTrustAccountsWithCalculatedBal(Guid billableId, Guid invoiceId, bool allAccounts = true, bool onlyTrust = false)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetTrustAccountsWithCalculatedBal" });

            // Add the billable and invoice ids along with the other params
            request.Add(billableId);
            request.Add(invoiceId);
            // allAccounts defaults to true and onlyTrust to false. They are sent as two positional
            // flags after the ids.
            request.Add(allAccounts);
            request.Add(onlyTrust);

            // send the request
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Get the response accounts
            var data = response.GetArray<InvoiceTrustModel>(0);
            List<InvoiceTrustModel> list = new List<InvoiceTrustModel>();
            // A null and an empty reply both end in an empty list. The returned list is always a
            // new instance that the caller owns.
            if (data != null && data.Any())
            {
                list.AddRange(data);
            }

            return list;
        }
    }
}

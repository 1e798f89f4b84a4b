namespace Domain
{
    using MesaUtilities;
    using MesaUtilities.EntityFramework;
    using MesaUtilities.InvoiceModels;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        public WebFormModel GetWebFormByName(string webFormName)
        {
            // Uses the name-only GetRequest overload. GetWebFormFields, by contrast, passes
            // RequestType.Get explicitly.
            CBAPIRequest request = this.GetRequest("Get_GetWebFormByName");
            request.Add(webFormName);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // The "as" cast yields null when the first result is not a WebFormModel.
            return response.Get(0) as WebFormModel;
        }

        public WebFormField[] GetWebFormFields(Int32 webFormId)
        {
            CBAPIRequest request = this.GetRequest("Get_GetWebFormFields", RequestType.Get);
            request.Add(webFormId);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<WebFormField>(0);
        }

        /// <summary>
        /// generatedOn is a string and is sent as given. No date parsing or formatting happens
        /// here.
        /// </summary>
        public void SaveWebFormToken(Int32 webFormId, string jwt, string generatedOn)
        {
            CBAPIRequest request = this.GetRequest("Set_SaveWebFormToken", RequestType.Set);
            request.Add(webFormId);
            request.Add(jwt);
            request.Add(generatedOn);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Returns the payment billing entries for the given invoices, read from the first result.
        /// </summary>
        public PaymentBillingEntry[] GetPaymentBillingEntryHasNoTimeKeeper(Guid[] invoiceIds)
        {
            CBAPIRequest request = this.GetRequest("Get_GetPaymentBillingEntryHasNoTimeKeeper", RequestType.Get);
            // ToList throws ArgumentNullException on a null invoiceIds before any request is
            // built. The ids go out as a List, not as the array passed in.
            request.Add(invoiceIds.ToList());
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<PaymentBillingEntry>(0);
        }

        /// <summary>
        /// Saves the deposit to database. Time entries, Expense entries or Payments will be written with Trust Funds paid to client. Once deposited the statuses of the entries will be set to Deposited
        /// </summary>
        /// <param name="depositSaveModel">Model must have CheckNumber, CheckPath, CheckDate, CheckBankAccountId, MemoNumber, MemoPath, MemoDate, SendToBankDate, List<EntryId>, EntryType</param>
        /// <param name="checkRequiredFields">If true, function will evaluate if time entry total and expense entry total is less than or equal Client Trust Held Amount. If functions, right now this only applies to time entries. Payment entries are checked against client trust amount at the time the payment<br />event was made.</param>
        public CBObjectData SaveDeposit(DepositsSaveModel depositSaveModel, bool checkRequiredFields = false)
        {
            // checkRequiredFields is always sent, even when false. If the first result is not a
            // CBObjectData, the "as" cast returns null rather than throwing.
            CBAPIRequest request = this.GetRequest(new RequestMethod() { MethodName = "Set_SaveDeposit", RequestType = RequestType.Set });
            request.Add(depositSaveModel);
            request.Add(checkRequiredFields);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response[0] as CBObjectData;
        }

        /// <summary>
        /// Save trust bank transfer check data to db and DMS, if writeCheck is true.
        /// -> Does not remove taxes from entries, because they have been classified for a new client if this service is used.
        /// -> Does not remove taxes from collections associated to time entries, because collections not yet recorded in custom trust bank transfer. It is recording it live.
        /// </summary>
        /// <param name="trustBankTransferSaveModel">Model to save, most of the data is on checkMemoTrustBankTransferViewData / TrustBankTransferSaveModel</param>
        /// <param name="checkRequiredFields">true, funciton cheacks if the transfer amount is greater than the balance.</param>
        /// <param name="onlyValidate">true, function stops before saving after the required fields are checked.</param>
        /// <param name="writeCheck">true, csbr file is writen with the check. false, csbr only commits transaction to database.</param>
        public CBObjectData SaveTrustBankTransfer(TrustBankTransferSaveModel trustBankTransferSaveModel,
                                                  bool checkRequiredFields = false, bool onlyValidate = false,
                                                  bool writeCheck         = true)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
                                                       {
                                                           MethodName  = "Set_SaveTrustBankTransfer",
                                                           RequestType = RequestType.Set
                                                       });
            // All three flags are always sent after the model, in the order checkRequiredFields,
            // onlyValidate, writeCheck. Keep that order if the signature changes.
            request.Add(trustBankTransferSaveModel);
            request.Add(checkRequiredFields);
            request.Add(onlyValidate);
            request.Add(writeCheck);
            
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response[0] as CBObjectData;
        }

        /// <summary>
        /// The whole array is sent in a single request rather than one call per model.
        /// </summary>
        public void AddPayrixPaymentTransactionTracking(PaymentTransactionTrackingModel[] models)
        {
            var request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_AddPaymentTransactionTracking",
                RequestType = RequestType.Set
            });
            request.Add(models);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Both flags default to false and are always sent, after transactionId and updatedId, in
        /// this order.
        /// </summary>
        public void UpdatePayrixPaymentTransactionTracking(string transactionId, Guid updatedId, bool isForTransactionRelated = false, bool updateTrustTransaction = false)
        {
            var request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_UpdatePaymentTransactionTracking",
                RequestType = RequestType.Set
            });
            request.Add(transactionId);
            request.Add(updatedId);
            request.Add(isForTransactionRelated);
            request.Add(updateTrustTransaction);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Returns the subset of transactionIds that the server reports for transferId, parsed from
        /// strings into Guids.
        /// </summary>
        public Guid[] GetIsOnTrustBankTransferIds(List<Guid> transactionIds, Guid transferId)
        {
            var request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_GetIsOnTrustBankTransferIds",
                RequestType = RequestType.Get
            });
            request.Add(transactionIds);
            request.Add(transferId);
            var response = this.Request(request);
            this.HandleResponse(response);
            var trustBalanceIds = response.GetArray<string>(0);
            List<Guid> onTrustBankTransferIds = new List<Guid>();
            // A null array from the response gives an empty result, so this method never returns
            // null.
            if (trustBalanceIds != null)
            {
                foreach (string id in trustBalanceIds)
                {
                    // Guid.Parse throws FormatException on any string that is not a valid Guid.
                    // That aborts the whole call instead of skipping the one id.
                    onTrustBankTransferIds.Add(Guid.Parse(id.ToString()));
                }
            }
            return onTrustBankTransferIds.ToArray();
        }

        /// <summary>
        /// Runs the matter billing statement filter using the provided settings.
        /// </summary>
        /// <param name="settings">The filter's settings.</param>
        /// <param name="offset">An offset, used to offset the filter results by a specific number of minutes. Accepts positive and negative values.</param>
        /// <returns>An object containing information about the results of the filter query, including a unique identifier used to fetch the results in batches.</returns>
         public FilterResult FilterMatterStatmentObjects(MatterStatementBillingSettings settings, Int32 offset = 0)
        {
            // No RequestType is set, so whatever default GetRequest applies is used. The remote
            // name is a literal that is independent of this method's name, so renaming one does
            // not rename the other.
            var request = this.GetRequest(new RequestMethod()
                                          {
                                              MethodName = "Get_FilterMatteStatementObjects"
                                          });
            request.Add(settings);
            request.Add(offset);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response[0] as FilterResult;
        }

        /// <summary>
        /// Returns more results for a specific matter statement filter.
        /// </summary>
        /// <param name="settings">The settings for the filter.</param>
        /// <param name="resultsId">Results Unique ID</param>
        /// <param name="startIndex">Start index</param>
        /// <param name="pageSize">Page size</param>
        /// <param name="moreColumns">More columns</param>
        /// <returns>A list of paged, sorted, matter statement results.</returns>
        public List<MatterStatementBillableObject> GetPageOfMatterStatementObjects(MatterStatementBillingSettings settings,
                                                                                  Guid resultsId, int startIndex,
                                                                                  int pageSize,
                                                                                  List<GridColumn> moreColumns)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
                                                   {
                                                       MethodName = "Get_GetPageOfMatterStatementObjects"
                                                   });
            request.Add(settings);
            request.Add(resultsId);
            request.Add(startIndex);
            request.Add(pageSize);

            object columns = null;
            // A null column list and an empty one are both sent as null, never as an empty array.
            if (!NorleNiaBase.CollectionIsNullOrEmpty(moreColumns))
            {
                columns = moreColumns.ToArray();
            }

            request.Add(columns);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            var objects = response.GetArray<MatterStatementBillableObject>(0);
            var result = new List<MatterStatementBillableObject>();
            // Callers always get a list. A null or empty result becomes an empty list.
            if (objects != null && objects.Any())
            {
                result.AddRange(objects);
            }
            return result;
        }

        /// <summary>
        /// htmlBrowserWidth defaults to 800 and is sent after the HTML and baseUrl. The result is
        /// null unless the first result is a MesaFile.
        /// </summary>
        public MesaFile GenerateStatementPdfToMemory(string fileName, string htmlString, string baseUrl,
                                                     int htmlBrowserWidth = 800)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_GenerateStatementPdfToMemory",
                RequestType = RequestType.Set
            });
            request.Add(fileName);
            request.Add(htmlString);
            request.Add(baseUrl);
            request.Add(htmlBrowserWidth);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response[0] as MesaFile;
        }

        /// <summary>
        /// Sets an item value for an object.<br />
        /// Currently only supports event types, as that is the only case that requires this at the moment.
        /// </summary>
        public void Set_ObjectItemValue(Guid objectId, int objectType, int itemType, string value)
        {
            // The remote method name comes from nameof. Renaming this C# method therefore also
            // changes the name sent in the request.
            var request = this.GetRequest(new RequestMethod
                                          {
                                              MethodName = nameof(Set_ObjectItemValue),
                                              RequestType = RequestType.Set
                                          });
            request.Add(objectId);
            request.Add(objectType);
            request.Add(itemType);
            request.Add(value);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Checks to see if the recurring event that is about to be saved will have conflicts with currently scheduled events.
        /// </summary>
        /// <param name="startDate">The Start Of the Event.</param>
        /// <param name="endDate">The End Of The Event.</param>
        /// <param name="allDayEvent">Is the event an all day event?</param>
        /// <param name="scheduledUsers">The list of users to see if they are busy.</param>
        /// <param name="activityId">The activity id of the event -- used to keep from getting conflicts with the currently saved event dates.</param>
        /// <param name="utcOffset">The timezonoe offset --  may be null if not passed in.</param>
        /// <param name="checkForRecurConflict">
        /// When checking for conflicts from the Type Event in This matter page, because we cant pass back custom widgets on a failed save on this page,
        /// we have to allow them to save, but if a conflict was found on the client side, we need to check for this on this save, and if conflict found, then show this modal.
        /// </param>
        /// <param name="originalStartDate">The original Start date of the full events series.</param>
        /// <param name="originalEndDate">The original end date of the full events series.</param>
        /// <returns>The list of conflicts.</returns>
        public ConflictInfo[] CheckForRecurringSchedConflict(DateTime startDate, DateTime endDate, bool allDayEvent, List<Guid> scheduledUsers, Guid activityId, RecurrenceSettings recurrence, Int32 utcOffset, bool checkForRecurConflict, DateTime originalStartDate, DateTime originalEndDate)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod() {MethodName = "Get_CheckForRecurringSchedConflict", RequestType = RequestType.Get});
            // The Add sequence does not follow the parameter list. scheduledUsers, activityId and
            // recurrence come before allDayEvent, and utcOffset follows it. Arguments carry no
            // names, so keep this exact sequence when either side changes.
            request.Add(startDate);
            request.Add(endDate);
            request.Add(scheduledUsers);
            request.Add(activityId);
            request.Add(recurrence);
            request.Add(allDayEvent);
            request.Add(utcOffset);
            request.Add(checkForRecurConflict);
            request.Add(originalStartDate);
            request.Add(originalEndDate);
            CBAPIResponse response = this.Request(request);
            HandleResponse(response);
            var conflicts = response.GetArray<ConflictInfo>(0);
            // Callers get an empty array instead of null when no conflicts come back.
            if (conflicts == null)
            {
                return new ConflictInfo[0];
            }
            return conflicts;
        }

        /// <summary>
        /// Gets the Timekeeper's name from the Id.
        /// </summary>
        /// <param name="timekeeperId">The id of the timekeeper.</param>
        /// <returns>The timekeeper's name.</returns>
        public string GetTimekeeperName(Guid timekeeperId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod() { MethodName = "Get_TimekeeperName", RequestType = RequestType.Get });
            request.Add(timekeeperId);
            CBAPIResponse response = this.Request(request);
            HandleResponse(response);
            // The "as" cast gives null when the first result is not a string.
            return response[0] as string;
        }

        /// <summary>
        /// Gets all the saved bills filters
        /// </summary>
        public BillsFilterSettingsList GetAllBillsFilterSettings()
        {
            // No arguments are added and no RequestType is set. The first result is cast to
            // BillsFilterSettingsList, and any other type gives null.
            CBAPIRequest request = this.GetRequest(new RequestMethod
                                          {
                                                MethodName = "Get_GetAllBillsFilterSettings"
                                          });
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response[0] as BillsFilterSettingsList;
        }

        /// <summary>
        /// Gets all the saved bills filters specific to the given report
        /// </summary>
        /// <param name="reportActionKey">The report that the filter is for</param>
        /// <param name="settingsId">Specify a Setting Id to retrieve a specific filter setting by the Settings Id</param>
        /// <param name="getDefaultSetting">Set to True to retrieve the default setting</param>
        public List<BillsFilterSettings> GetBillsFilterSettings(string reportActionKey, Int32 settingsId = -1, bool getDefaultSetting = false)
        {
            CBAPIRequest request = this.GetRequest("Get_GetBillsFilterSettings", RequestType.Get);
            request.Add(reportActionKey);
            // The default -1 and getDefaultSetting false are sent as they are when the caller
            // omits them.
            request.Add(settingsId);
            request.Add(getDefaultSetting);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            var bills = response.GetArray<BillsFilterSettings>(0);
            // A null result becomes an empty list, so callers never receive null.
            if (bills == null)
            {
                return new List<BillsFilterSettings>();
            }
            return bills.ToList();
        }

        /// <summary>
        /// Gets all the saved Bills Filter setting names for a report
        /// </summary>
        /// <param name="reportActionKey">Report action key</param>
        public List<BillsFilterSettings> GetBillsFiltersSettingNames(string reportActionKey)
        {
            CBAPIRequest request = this.GetRequest("Get_GetBillsFilterSettingNames", RequestType.Get);
            request.Add(reportActionKey);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            var bills = response.GetArray<BillsFilterSettings>(0);
            if (bills == null)
            {
                return new List<BillsFilterSettings>();
            }
            // Sorts by Name with the default string comparer. That comparison is culture-sensitive
            // and places null names before all others.
            return bills.OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// Sets the Bills Filter setting as the default for the user.
        /// </summary>
        /// <param name="settingsId">Settings Id</param>
        /// <param name="reportActionKey">The report that the filter is for</param>
        public void SetBillsFilterSettingDefault(Int32 settingsId, string reportActionKey)
        {
            // settingsId goes before reportActionKey, which is the reverse of
            // GetBillsFilterSettings. Keep each method's own order.
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_SaveBillsFilterSettingDefault",
                RequestType = RequestType.Set
            });
            request.Add(settingsId);
            request.Add(reportActionKey);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Saves new Bills Filter setting for one or multiple users.
        /// </summary>
        /// <param name="settings">Settings to be saved</param>
        public List<Int32> SaveBillsFilterSettings(BillsFilterSettingsList settings)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_SaveBillsFilterSettings",
                RequestType = RequestType.Set
            });
            request.Add(settings);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            var result = new List<Int32>();
            var filterIds = response.GetArray<Int32>(0);
            // Returns an empty list, never null, when no filter ids come back.
            if (filterIds != null && filterIds.Any())
            {
                result.AddRange(filterIds);
            }
            return result;
        }

        /// <summary>
        /// Deletes a Bills Filter setting.
        /// </summary>
        /// <param name="settingId">Setting ID</param>
        public void DeleteBillsFilterSetting(Int32 settingId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_DeleteBillsFilterSetting",
                RequestType = RequestType.Set
            });
            request.Add(settingId);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Gets a list of category models.
        /// </summary>
        public List<CategoryModel> GetCategoriesList()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod() { MethodName = "Get_GetCategoriesList", RequestType = RequestType.Get });
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            var apiResult = new List<CategoryModel>();
            var categoryModel = response.GetArray<CategoryModel>(0);
            // A null or zero-length result leaves apiResult as the empty list created above.
            if (categoryModel != null && categoryModel.Length > 0)
            {
                apiResult = categoryModel.ToList();
            }
            return apiResult;
        }

        /// <summary>
        /// Gets the one to many burden accounts and the associated burden versions.
        /// </summary>
        /// <param name="accountId">The one to many account id.</param>
        /// <param name="burdenId">The burden id. (OPTIONAL)</param>
        /// <returns>The list of associated burden versions.</returns>
        public BurdenVersion[] GetBurdenVersions(int[] accountId, Guid? burdenId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod() {MethodName = "Get_GetBurdenVersions", RequestType = RequestType.Get});
            request.Add(accountId);
            // A null burdenId is sent as it is. Only accountId is always supplied.
            request.Add(burdenId);
            var response = this.Request(request);
            this.HandleResponse(response);
            var burdens = response.GetArray<BurdenVersion>(0);
            // CollectionIsNullOrEmpty covers both null and zero length. Either case yields a fresh
            // empty array rather than the response's own array.
            if (burdens.CollectionIsNullOrEmpty())
            {
                return new BurdenVersion[0];
            }
            return burdens;
        }

        /// <summary>
        /// Gets the burden version details based on a burden id.
        /// </summary>
        /// <param name="burdenId">The burden version id.</param>
        /// <returns>An array of burden version details.</returns>
        public BurdenDetailNamed[] GetBurdenDetails(Guid burdenId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod() {MethodName = "Get_GetBurdenVersionDetailsByGuid", RequestType = RequestType.Get});
            request.Add(burdenId);
            var response = this.Request(request);
            this.HandleResponse(response);
            var versions = response.GetArray<BurdenDetailNamed>(0);
            // Returns an empty array for a null result, so the scaling below never sees null.
            if (versions == null)
            {
                return new BurdenDetailNamed[0];
            }
            // Scales each stored fraction to a percentage on the returned objects themselves, e.g.
            // 0.125 becomes 12.5. ToArray runs the lambda once per item, so each value is
            // multiplied exactly once.
            return versions.Select(s =>
                                   {
                                       s.BurdenPercent *= 100;
                                       return s;
                                   }).ToArray();
        }

        /// <summary>
        /// Gets the burden version details based on the one to many account Id and the burden date given.
        /// </summary>
        /// <param name="accountId">The one to many Account Id</param>
        /// <param name="date">The burden date.</param>
        public BurdenDetailNamed[] GetBurdenDetailsAccount(int accountId, DateTime date)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod
            {
                MethodName = "Get_GetBurdenVersionDetailsByAccount",
                RequestType = RequestType.Get
            });
            request.Add(accountId);
            request.Add(date);
            var response = this.Request(request);
            this.HandleResponse(response);
            var versions = response.GetArray<BurdenDetailNamed>(0);
            if (versions == null)
            {
                return new BurdenDetailNamed[0];
            }
            // Uses the same in-place scaling as GetBurdenDetails, e.g. 0.2 becomes 20. Keep both
            // methods in step so callers see one unit for BurdenPercent.
            return versions.Select(s =>
            {
                s.BurdenPercent *= 100;
                return s;
            }).ToArray();
        }

        /// <summary>
        /// Deletes a burden version, based on the burden id.
        /// </summary>
        /// <param name="burdenId">The burden version id.</param>
        public void DeleteBurdenVersion(Guid burdenId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod() {MethodName = "Set_DeleteBurdenVersion", RequestType = RequestType.Set});
            request.Add(burdenId);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Inserts/Updates a burden version, based on if it exists in the database already.
        /// </summary>
        /// <param name="version">The burden version.</param>
        /// <param name="details">The burden version details.</param>
        public void InsertUpdateBurdenVersion(BurdenVersion version, BurdenDetail[] details)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
                                                   {
                                                       MethodName = "Set_SaveBurdenVersion",
                                                       RequestType = RequestType.Set
                                                   });
            request.Add(version);
            request.Add(details);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// receiptsThreshold is passed as a string, so any numeric conversion is left to the
        /// receiving side.
        /// </summary>
        public void SetClientReceiptDocumentSetting(Guid objectId, bool includeReceiptWithBill, string receiptsThreshold, bool useClientSetting)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
                                                   {
                                                       RequestType = RequestType.Set,
                                                       MethodName = "Set_SetClientReceiptDocumentSetting"
                                                   });
            request.Add(objectId);
            request.Add(includeReceiptWithBill);
            request.Add(receiptsThreshold);
            request.Add(useClientSetting);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Returns the first result as a bool, and ParseBoolean is given false here.
        /// </summary>
        public bool ConvertNegativeInvoiceBalance(Guid invoiceId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
                                                   {
                                                       MethodName = "Set_ConvertNegativeInvoiceBalance",
                                                       RequestType = RequestType.Set
                                                   });
            request.Add(invoiceId);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response[0].ParseBoolean(false);
        }

        /// <summary>
        /// Gets the user grid settings specifically for the invoices action grid.
        /// </summary>
        /// <returns>User invoice grid Model</returns>
        public InvoiceGridSettings GetInvoiceGridSettings()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_InvoiceGrid_Settings",
                RequestType = RequestType.Get
            });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as InvoiceGridSettings;
        }

        /// <summary>
        /// Retrieve a URL to an invoice's statement and all attached documents.
        /// </summary>
        /// <param name="invoiceId">The ID of the invoice.</param>
        /// <param name="fileName">The name of the file, without the extension.</param>
        /// <param name="directory">The name of the directory to save the file to, relative to the user's data share/files.</param>
        public string GetInvoiceAttatchedDocumentsAsPdf(Guid invoiceId, string fileName, string directory = "")
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod
            {
                RequestType = RequestType.Get,
                MethodName = "Get_GetInvoiceAttatchedDocumentsAsPdf"
            });
            request.Add(invoiceId);
            request.Add(fileName);
            request.Add(directory);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The first result is converted with ParseString(false). directory defaults to an
            // empty string and is always sent.
            return response.Get(0).ParseString(false);
        }

        /// <summary>
        /// Checks to see if Matter Metrics Date Range Start and End Date overlap
        /// </summary>
        /// <param name="objectId">Matter id</param>
        /// <returns>true, matter metrics dates overlap <br /> false, Date ranges do not overlap </returns>
        public bool CheckMatterMetricsDateRange(Guid objectId)
        {
            // No RequestType is set, the same as in FilterMatterStatmentObjects.
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_CheckMatterMetricsDateRange"
            });
            request.Add(objectId);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response[0].ParseBoolean(false);
        }

        /// <summary>
        /// Saves the frequently used Prebill Approval report filters
        /// </summary>
        /// <param name="title">the value in the Title text box</param>
        /// <param name="startDate">the value in the Start Date date picker</param>
        /// <param name="endDate">the value in the End Date date picker</param>
        /// <param name="errorMessage">if there was an error message with the filter</param>
        public void WritePrebillApprovalLogToDatabase(string title, DateTime startDate, DateTime endDate,
            string errorMessage)
        {
            // errorMessage is sent even when null. The dates go out as DateTime values without
            // conversion.
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                RequestType = RequestType.Set,
                MethodName = "Set_WritePrebillApprovalLogToDatabase"
            });
            request.Add(title);
            request.Add(startDate);
            request.Add(endDate);
            request.Add(errorMessage);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }


        /// <summary>
        /// Gets the Billable Event ID from the given Timer Id.
        /// </summary>
        /// <param name="timerId">The Timer ID.</param>
        /// <returns>The BillableEventId associated with the Timer. If the Timer is not associated with an event, returns an empty <see cref="Guid"/>.</returns>
        public Guid GetBillableEventFromTimer(Guid timerId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod
                                                   {
                                                       MethodName = "Get_GetBillableEventFromTimer"
                                                   });
            request.Add(timerId);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // Reads the first result as a Guid. Per the summary, a timer with no event comes back
            // as an empty Guid.
            return response[0].ParseGuid();
        }

        /// <summary>
        /// Retreives the system settings for LEDES based on the setting group for non-defined settings.
        /// </summary>
        /// <param name="groupName">The group name</param>
        /// <returns>Represents a group of Mesa settings that are winthin a certain catagory.</returns>
        public CBSettingsGroup GetSystemSettingsForNonDefinedGroupLedes(string groupName)
        {
            // Uses the name-only GetRequest overload. A first result of any other type gives null.
            CBAPIRequest request = this.GetRequest("Get_GetSystemSettingsForNonDefinedGroupLedes");
            request.Add(groupName);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response[0] as CBSettingsGroup;
        }

        /// <summary>
        /// Gets a Mattersphere for Sharepoint matter by the specified Site IDs.
        /// </summary>
        public List<SharepointMatterModel> GetMattersBySiteIDs(string[] siteIds)
        {
            var request = this.GetRequest(new RequestMethod
            {
                MethodName = "Get_GetMattersBySiteIDs",
                RequestType = RequestType.Get
            });
            request.Add(siteIds);
            var response = this.Request(request);
            this.HandleResponse(response);
            var matterModels = response.GetArray<SharepointMatterModel>(0);
            // Both null and empty results become a new empty list.
            return matterModels.CollectionIsNullOrEmpty() ? new List<SharepointMatterModel>() : matterModels.ToList();
        }

        /// <summary>
        /// Returns the billable event associated with a given time or expense entry
        /// </summary>
        public Guid GetBillableEventFromTimeExpense(Guid timeExpenseId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_GetBillableEventFromTimeExpense"
            });
            request.Add(timeExpenseId);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // The first result is read as a Guid, in the same way as GetBillableEventFromTimer.
            return response[0].ParseGuid();
        }

        /// <summary>
        /// Checks if an object has an AR ceiling amount that is equal to or higher than the current AR due (from all linked objects of a matter).
        /// </summary>
        /// <param name="objectId">ID of the matter</param>
        /// <param name="objectType">Type of the matter</param>
        public bool CheckArCeiling(Guid objectId, int objectType)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_CheckArCeiling"
            });
            request.Add(objectId);
            request.Add(objectType);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // Passes true to ParseBoolean, while the other boolean results in this file pass
            // false. Keep that difference when copying this pattern.
            return response[0].ParseBoolean(true);
        }

        /// <summary>
        /// Saves the DocuSign authentication information to the Windows Registry.
        /// </summary>
        /// <param name="token">Token information recieved from DocuSign.</param>
        public bool SaveDocuSignAuthInformation(DocuSignAccessToken token)
        {
            CBAPIRequest request = this.GetRequest("Set_SetDocuSignAuthInformation", RequestType.Set);
            // The token is sent field by field in this order. A null token throws
            // NullReferenceException here, before any request is made.
            request.Add(token.access_token);
            request.Add(token.token_type);
            request.Add(token.refresh_token);
            request.Add(token.expires_in);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0).ParseBoolean(false);
        }
    }
}

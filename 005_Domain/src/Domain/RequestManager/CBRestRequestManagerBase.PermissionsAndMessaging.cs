/*
 * Wraps calls to server-side methods as remote requests, one method per call. Each one names a
 * server method, adds its arguments one by one in a fixed order, sends the request, and passes the
 * response to HandleResponse before reading anything from it. The calls cover user permissions,
 * receivable balances, generic entity load and save, auto-naming, statement PDFs, consolidated
 * bills, billing history paging, e-billing and bill template settings, matter triggers, deadlines,
 * tagging, schema objects and fields, chat messages and notifications. Every server name starting
 * with Set_ is built with RequestType.Set, and the one Run_ name with RequestType.Run. No state is
 * shared between the methods. Some turn a missing array into an empty collection, while others
 * return it as is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using MesaUtilities.EntityFramework;
using MesaUtilities.PracticePacksModels;
using MesaUtilities.InvoiceModels;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        /// <summary>
        /// Sends the whole id array as one argument and reads the answer from slot 0 as a boolean;
        /// the method does no checking of the ids itself.
        /// </summary>
        public bool EnsurePaymentUnallocatedAccountHasValue(int[] unallocatedIds)
        {
            var request = this.GetRequest("Set_EnsurePaymentUnallocatedAccountHasValue", RequestType.Set);
            request.Add(unallocatedIds);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.Get(0).ParseBoolean();
        }

        /// <summary>
        /// Never returns null: when slot 0 yields no array, an empty UserPermission array is
        /// returned, so callers can loop over the result without a null check.
        /// </summary>
        public UserPermission[] GetUserPermissions(Guid userId)
        {
            var request = this.GetRequest("Get_GetPerUserAllPermissions");
            request.Add(userId);

            var response = this.Request(request);
            this.HandleResponse(response);

            var result = response.GetArray<UserPermission>(0);
            return result != null ? result : new UserPermission[0];
        }

        /// <summary>
        /// The `as` cast yields null both when slot 0 is null and when it holds an object of
        /// another type, so a null return does not tell the two cases apart.
        /// </summary>
        public UserTitleHistory GetUserTitleHistory(Guid userId)
        {
            var request = this.GetRequest("Get_GetUserTitleHistory");
            request.Add(userId);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.Get(0) as UserTitleHistory;
        }

        /// <summary>
        /// parentId defaults to -1 and allChildren to false, and all three values are sent in this
        /// order whether or not the caller set them. As in GetUserPermissions, a missing array
        /// becomes an empty one.
        /// </summary>
        public CBKeyValuePair[] GetSubTypesForObjectType(int objectType, int parentId = -1, bool allChildren = false)
        {
            var request = this.GetRequest("Get_GetSubTypesForObjectType");
            request.Add(objectType);
            request.Add(parentId);
            request.Add(allChildren);

            var response = this.Request(request);
            this.HandleResponse(response);

            var result = response.GetArray<CBKeyValuePair>(0);
            return result != null ? result : new CBKeyValuePair[0];
        }

        /// <summary>
        /// permissions.ToArray() runs before anything is sent, so a null list throws
        /// NullReferenceException and no request is made; the user id follows the array as the
        /// second argument.
        /// </summary>
        public void SaveUserPermissions(List<UserPermission> permissions, Guid userId)
        {
            var request = this.GetRequest("Set_SetPermissionsPerUser", RequestType.Set);
            request.Add(permissions.ToArray());
            request.Add(userId);          

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Sends the permission array, the security settings and the profile id as three arguments
        /// in that order. No result is read, so the response only goes through HandleResponse. A
        /// null list fails at ToArray, as in SaveUserPermissions.
        /// </summary>
        public void SaveProfilePermissions(List<UserPermission> permissions, CBUserSecuritySettings settings, int profileid)
        {
            var request = this.GetRequest("Set_SaveProfilePermissions", RequestType.Set);            
            request.Add(permissions.ToArray());
            request.Add(settings);
            request.Add(profileid);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// The balance is read from slot 0 with ParseDecimal. GetClientArBalance below follows the
        /// same steps against another server method, so the two differ only in the method name and
        /// the id they send.
        /// </summary>
        public decimal GetBillableArBalance(Guid billableId)
        {
            var request = this.GetRequest("Get_GetBillableArBalance");
            request.Add(billableId);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0].ParseDecimal();
        }

        public decimal GetClientArBalance(Guid clientId)
        {
            var request = this.GetRequest("Get_GetClientArBalance");
            request.Add(clientId);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0].ParseDecimal();
        }

        /// <summary>
        /// Returns slot 0 parsed with ParseInteger and does no range check of its own.
        /// </summary>
        public int GetOldestArAge(Guid objectId)
        {
            var request = this.GetRequest("Get_GetOldestArAge");
            request.Add(objectId);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0].ParseInteger();
        }

        /// <summary>
        /// The entity type travels as its assembly-qualified name string, followed by the id and
        /// the include array, so one server method name serves any IEntityObject type. With no
        /// include names, params gives an empty array rather than null. The result goes through
        /// `as`, so a slot holding another type gives null instead of an exception.
        /// </summary>
        public T GetEntityById<T>(int entityId, params string[] include) where T : class, IEntityObject
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetEntityById" });
            var type = typeof(T);
            request.Add(type.AssemblyQualifiedName);
            request.Add(entityId);
            request.Add(include);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0] as T;
        }

        /// <summary>
        /// The returned value is the object read from slot 0, not entityToSave itself; the `as`
        /// cast gives null if that slot holds something other than T.
        /// </summary>
        public T SaveEntity<T>(T entityToSave) where T : class, IEntityObject
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_SaveEntity", RequestType = RequestType.Set });
            request.Add(entityToSave);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0] as T;
        }

        /// <summary>
        /// Unlike the array getters above, the GetArray result is returned without replacing null
        /// by an empty array. checkForExisting defaults to false and is sent after the array.
        /// </summary>
        public T[] AddMultipleEntities<T>(T[] entitiesToAdd, bool checkForExisting = false) where T : class, IEntityObject
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_AddMultipleEntities", RequestType = RequestType.Set });
            request.Add(entitiesToAdd);
            request.Add(checkForExisting);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.GetArray<T>(0);
        }

        public ImportAutoNaming GetAutonamingForObjectType(int objectType)
        {
            var request = this.GetRequest("Get_GetAutonamingForObjectType");
            request.Add(objectType);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.Get(0) as ImportAutoNaming;
        }

        /// <summary>
        /// Counterpart of GetAutonamingForObjectType: the whole model is sent as one argument and
        /// nothing is read back.
        /// </summary>
        public void SetAutonamingForObjectType(ImportAutoNaming autoNamingModel)
        {
            var request = this.GetRequest("Set_SetAutonamingForObjectType", RequestType.Set);
            request.Add(autoNamingModel);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        public void StopAutoNamingForMatter()
        {
            // No arguments are added; the request name alone selects the action.
            var request = this.GetRequest("Set_ClearAutoNamingForMatter", RequestType.Set);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// The file name, the HTML, its base URL and the render width are sent in that order;
        /// htmlBrowserWidth is 800 unless the caller passes another value. The file description
        /// comes back in slot 0, and the method returns null if that slot does not hold a
        /// CBFileInfo.
        /// </summary>
        public CBFileInfo GenerateStatementPdf(string fileName, string htmlString, string baseUrl, int htmlBrowserWidth = 800)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_GenerateStatementPdf", RequestType = RequestType.Set });
            request.Add(fileName);
            request.Add(htmlString);
            request.Add(baseUrl);
            request.Add(htmlBrowserWidth);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0] as CBFileInfo;
        }

        /// <summary>
        /// consolidatedBillIds is a single string, sent as is; the method neither splits nor checks
        /// it. A new list is returned on every call and is empty when no array comes back, so the
        /// caller owns it and may change it.
        /// </summary>
        public List<Invoice> Get_GetInvoicesByConsolidatedBill(string consolidatedBillIds)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetInvoicesByConsolidatedBill" });
            request.Add(consolidatedBillIds);
            var response = this.Request(request);
            this.HandleResponse(response);

            var result = response.GetArray<Invoice>(0);
            var output = new List<Invoice>();
            if (result != null && result.Any())
                output.AddRange(result);            

            return output;
        }

        /// <summary>
        /// Same shape as the method above but keyed by one bill Guid; a null or empty result also
        /// yields an empty list.
        /// </summary>
        public List<Invoice> GetInvoicesToBeAdded(Guid consolidatedBillId)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetInvoicesToBeAdded" });
            request.Add(consolidatedBillId);
            var response = this.Request(request);
            this.HandleResponse(response);

            var result = response.GetArray<Invoice>(0);
            var output = new List<Invoice>();
            if (result != null && result.Any())
                output.AddRange(result);            

            return output;
        }

        /// <summary>
        /// Slot 0 is converted with `as`, so a missing or mistyped model gives null.
        /// </summary>
        public ConsolidatedBillModel GetConsolidatedBillData(Guid consolidatedBillId)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetConsolidatedBillData", RequestType = RequestType.Get });
            request.Add(consolidatedBillId);
            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0] as ConsolidatedBillModel;
        }

        /// <summary>
        /// Sends the bill id, the payment amount and the isCredit flag in that order. For example,
        /// a call with paymentAmount 100 and no flag sends 100 and then false. The distributions
        /// come back as a list that is empty, never null, when the server returns none.
        /// </summary>
        public List<PaymentCreditDistribution> GetConsolidatedBillTypeFirstDistributions(Guid consolidatedBillId, decimal paymentAmount, bool isCredit = false)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetConsolidatedBillTypeFirstDistributions", RequestType = RequestType.Get });
            request.Add(consolidatedBillId);
            request.Add(paymentAmount);
            request.Add(isCredit);

            var response = this.Request(request);
            this.HandleResponse(response);

            var result = response.GetArray<PaymentCreditDistribution>(0);
            var output = new List<PaymentCreditDistribution>();
            if (result != null && result.Any())
                output.AddRange(result);

            return output;
        }

        /// <summary>
        /// The array from slot 0 is returned as is, so it can be null where the other getters here
        /// would substitute an empty collection.
        /// </summary>
        public ClientsVendorsModel[] GetClientsAndVendors(string searchText)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetClientsAndVendors", RequestType = RequestType.Get });
            request.Add(searchText);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.GetArray<ClientsVendorsModel>(0);
        }

        /// <summary>
        /// invoiceIds is converted to a List before sending, so a null array throws
        /// ArgumentNullException from ToList before any request is made. deleteInvoices defaults to
        /// false.
        /// </summary>
        public void UpdateDeleteConsolidatedBillData(Guid consolidatedBillId, Guid[] invoiceIds, bool deleteInvoices = false)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_UpdateDeleteConsolidatedBillData", RequestType = RequestType.Set });
            request.Add(consolidatedBillId);
            request.Add(invoiceIds.ToList());
            request.Add(deleteInvoices);

            var response = this.Request(request);
            this.HandleResponse(response); 
        }

        /// <summary>
        /// Paging is carried through the ref parameters. start and take go out as the fourth and
        /// fifth arguments, and on return they are overwritten with the values in response slots 2
        /// and 3; slot 1 is not read. For example, a caller passing start 0 and take 50 afterwards
        /// holds in both variables whatever the server put in those slots.
        /// </summary>
        public List<LineItemModel> Get_GetHistoryBillEntries(BillHistoryEntryFilter billHistoryFilter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, ref int start, ref int take)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "GetBillingHistoryEntries" });
            request.Add(billHistoryFilter);
            request.Add(additionalFields);
            request.Add(moreFieldIds);
            request.Add(start);
            request.Add(take);

            var response = this.Request(request);
            this.HandleResponse(response);

            var result = response.GetArray<LineItemModel>(0);
            // start and take are overwritten even when slot 0 holds no rows, so after an empty
            // page the variables hold the server's values, not the ones the caller passed in.
            start = response.Get(2).ParseInteger();
            take = response.Get(3).ParseInteger();

            var output = new List<LineItemModel>();
            if (result != null && result.Any())
                output.AddRange(result);            

            return output; 

        }

        /// <summary>
        /// inactive defaults to false; the new user's id is read from slot 0 with ParseGuid.
        /// </summary>
        public Guid CreateNewUser(string userName, string displayName, bool inactive = false)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_UsersCreateNew", RequestType = RequestType.Set });
            request.Add(userName);
            request.Add(displayName);
            request.Add(inactive);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0].ParseGuid();
        }

        /// <summary>
        /// Nothing is returned and no slot is read, so any effect of a refused permission can only
        /// surface through Request or HandleResponse. actionTaken is always sent, using its default
        /// when the caller omits it.
        /// </summary>
        public void ThrowIfNotPermitted(string permissionKey, string permissionSubKey, string actionTaken = "")
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_ThrowIfNotPermitted", RequestType = RequestType.Get });
            request.Add(permissionKey);
            request.Add(permissionSubKey);
            request.Add(actionTaken);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// The settings readers come in pairs. One reads all settings with an includeDetails flag
        /// that defaults to true, and the other reads one template id. Each converts slot 0 with
        /// `as`, so a wrong or missing type gives null.
        /// </summary>
        public EbillSystemSettings GetEBillingSettings(bool includeDetails = true)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetEBillingSettings", RequestType = RequestType.Get });
            request.Add(includeDetails);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.Get(0) as EbillSystemSettings;
        }

        public EBillSetting GetEBillingSetting(int templateId, bool includeDetails = true)
        {
            var request = this.GetRequest("Get_GetEBillingSetting");
            request.Add(templateId);
            request.Add(includeDetails);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.Get(0) as EBillSetting;
        }

        public BillTemplateSystemSettings GetBillingTemplatesSettings(bool includeDetails = true)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetBillingTemplatesSettings", RequestType = RequestType.Get });
            request.Add(includeDetails);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.Get(0) as BillTemplateSystemSettings;
        }

        public BillTemplateSetting GetBillingTemplateSetting(int templateId, bool includeDetails = true)
        {
            var request = this.GetRequest("Get_GetBillingTemplateSetting");
            request.Add(templateId);
            request.Add(includeDetails);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.Get(0) as BillTemplateSetting;
        }

        public CBKeyValuePairCollection GetMultipleSettings(List<string> settingsKeys, Guid? objectId = null, params int[] lookupFields)
        {

            // A null or empty key list is rejected with ArgumentNullException before any request
            // is built, so the server is never called with no keys. objectId may be null and is
            // sent as is; lookupFields is an empty array when none are given.
            if (NorleNiaBase.CollectionIsNullOrEmpty(settingsKeys))
                throw new ArgumentNullException("settingsKeys", "No valid settings keys were specified.");

            var request = GetRequest(new RequestMethod { MethodName = "Get_GetMultipleSettings", RequestType = RequestType.Get });

            request.Add(settingsKeys.ToArray());
            request.Add(objectId);
            request.Add(lookupFields);

            var response = Request(request);
            HandleResponse(response);

            // The array from slot 0 is handed straight to the CBKeyValuePairCollection
            // constructor, without the null-to-empty step the other array readers use.
            return new CBKeyValuePairCollection( response.GetArray<CBKeyValuePair>(0));
        }

        /// <summary>
        /// Sends the billable id and then the trigger model in one Set request, and nothing is
        /// returned.
        /// </summary>
        public void Set_InsertUpdateTriggerInfo(Guid billableId, TriggerInfoForMatter triggerInfoToSave)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_InsertUpdateTriggerInfo", RequestType = RequestType.Set });
            request.Add(billableId);
            request.Add(triggerInfoToSave);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        public void DeleteTriggerForMatter(int TriggerID)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_DeleteTriggerForMatter", RequestType = RequestType.Set });
            request.Add(TriggerID);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// billableId is nullable and sent as given. The list is empty rather than null when no
        /// triggers come back; the Length &gt; 0 check gives the same result for an array as the
        /// Any() used elsewhere.
        /// </summary>
        public List<TriggerInfoForMatter> Get_GetTriggersForMatter(Guid? billableId)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetTriggersForMatter", RequestType = RequestType.Get });
            request.Add(billableId);

            var response = this.Request(request);
            this.HandleResponse(response);

            var result = response.GetArray<TriggerInfoForMatter>(0);
            var output = new List<TriggerInfoForMatter>();
            if (result != null && result.Length > 0)
                output.AddRange(result);

            return output;
        }

        /// <summary>
        /// Uses a direct cast rather than `as`: a null slot gives null, but an object of another
        /// type throws InvalidCastException.
        /// </summary>
        public TriggerInfoForMatter GetTriggerInfoForTriggerDateActivity(Guid activityId)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetTriggerInfoForTriggerDateActivity", RequestType = RequestType.Get });
            request.Add(activityId);

            var response = this.Request(request);
            this.HandleResponse(response);

            return (TriggerInfoForMatter)response[0];
        }

        /// <summary>
        /// Follows the same empty-list rule as Get_GetTriggersForMatter.
        /// </summary>
        public List<ExistingAppointments> GetExistingAppointments(int ID)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetExistingAppointments", RequestType = RequestType.Get });
            request.Add(ID);
            var response = this.Request(request);
            this.HandleResponse(response);

            var result = response.GetArray<ExistingAppointments>(0);
            var output = new List<ExistingAppointments>();
            if (result != null && result.Length > 0)
                output.AddRange(result);

            return output;
        }

        /// <summary>
        /// startDate is sent as a string, so its format is whatever the caller produces. The id
        /// list is sent as the List&lt;Guid&gt; itself, with no conversion.
        /// </summary>
        public void ScheduleUsersOnExistingDeadlines(Guid parentId, List<Guid> objectIds, string startDate, bool pushToOutlook)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_ScheduleUsersOnExistingDeadlines", RequestType = RequestType.Set });
            request.Add(parentId);
            request.Add(objectIds);
            request.Add(startDate);
            request.Add(pushToOutlook);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        public void SetObjectTaggingSetting(Guid parentId, List<Guid> objectIds, ObjectTaggingTypes type)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Set_SetObjectTaggingSetting", RequestType = RequestType.Set });
            request.Add(parentId);
            request.Add(objectIds);
            request.Add(type);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// The tags come back as strings, and each is turned into a Guid by ParseGuid; a null array
        /// gives an empty list. GetSubscriberList below does the same job with Guid.Parse.
        /// </summary>
        public List<Guid> GetObjectTaggingSetting(Guid parentId, ObjectTaggingTypes tagType)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetObjectTaggingSetting", RequestType = RequestType.Get });
            request.Add(parentId);
            request.Add(tagType);

            var response = this.Request(request);
            this.HandleResponse(response);

            var result = response.GetArray<string>(0);
            var output = new List<Guid>();
            if (result != null)
                output = result.Select(x => x.ParseGuid()).ToList();

            return output;
        }

        public string GetDeadlineCodeDescription(int deadlineCode)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetDeadlineDescription", RequestType = RequestType.Get });
            request.Add(deadlineCode);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0].ParseString(false);
        }

        /// <summary>
        /// The only request here built with RequestType.Run. It sends the process type and its data
        /// string and reads nothing back.
        /// </summary>
        public void QueueProcess(ProcessType processType, string data)
        {
            var request = this.GetRequest(new RequestMethod { RequestType = RequestType.Run, MethodName = "Run_QueueProcess" });
            request.Add(processType);
            request.Add(data);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Returns the Guid from slot 0 as soon as the single request has been sent and handled;
        /// the method itself does no waiting or polling.
        /// </summary>
        public Guid Set_AddAllSchemaNoWait(string schemaId)
        {
            var request = this.GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AddAllSchemaNoWait" });
            request.Add(schemaId);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0].ParseGuid();
        }

        /// <summary>
        /// Fills an ImportObjectModel from the loose arguments and delegates to the model overload,
        /// so both paths send the same request. The braces after the constructor only form a scope
        /// block: the properties are set by ordinary assignments, not by an object initializer. id
        /// defaults to -1 and is stored as ObjectType.
        /// </summary>
        public int Set_AddObject(string singularName, string pluralName, int showMode, int hideMode, string iconKey, bool trackDeletion, int id = -1)
        {
            var obj = new ImportObjectModel();
            {
                obj.SingularName = singularName;
                obj.PluralName = pluralName;
                obj.ShowMode = showMode;
                obj.HideMode = hideMode;
                obj.IconKey = iconKey;
                obj.TrackDeletion = trackDeletion;
                obj.ObjectType = id;
            };

            return this.Set_AddObject(obj);
        }

        public int Set_AddObject(ImportObjectModel obj)
        {
            var request = this.GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AddObject" });
            request.Add(obj);

            var response = this.Request(request);
            this.HandleResponse(response);

            // ParseInteger is given -1, the same value the loose-argument overload uses as its
            // default id.
            return response[0].ParseInteger(-1);
        }

        /// <summary>
        /// Same pattern as Set_AddObject: the loose arguments fill an ImportFieldModel that is
        /// handed to the model overload, and itemType defaults to 0. Unlike Set_AddObject, nothing
        /// is returned.
        /// </summary>
        public void Set_AddField(int objectType, string label, int lookupType, int lookupOptions, ItemCtrlType bulkType, string ctsDataType, int validations, bool required, bool trackChanges, int itemType = 0)
        {

            var field = new ImportFieldModel();
            {
                field.ObjectType = objectType;
                field.Label = label;
                field.LookupType = lookupType;
                field.LookupOptions = lookupOptions;
                field.BulkType = bulkType;
                field.CtsDataType = ctsDataType;
                field.Validations = validations;
                field.Required = required;
                field.TrackChanges = trackChanges;
                field.ItemType = itemType;
            };

            this.Set_AddField(field);
        }

        public void Set_AddField(ImportFieldModel field)
        {
            var request = this.GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AddField" });
            request.Add(field);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// onlyActiveUsers defaults to false. The array from slot 0 is returned as is and may be
        /// null, as in GetMessageList below.
        /// </summary>
        public MessageUserModel[] GetMessageUserList(bool onlyActiveUsers = false)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetMessageUserList" });
            request.Add(onlyActiveUsers);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.GetArray<MessageUserModel>(0);
        }

        public MessageModel[] GetMessageList(Guid chatId)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetMessageList" });
            request.Add(chatId);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.GetArray<MessageModel>(0);
        }

        /// <summary>
        /// Sends no arguments and reads slot 0 as a string with ParseString(false), as
        /// GetDeadlineCodeDescription does.
        /// </summary>
        public string GetMessageOption()
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetMessageOption" });

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0].ParseString(false);
        }

        /// <summary>
        /// message_id is a string here, while user and chat ids elsewhere are Guids. The Guid comes
        /// back in slot 0 through ParseGuid.
        /// </summary>
        public Guid GetMessageUser(string message_id)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetMessageUser" });
            request.Add(message_id);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0].ParseGuid();
        }

        /// <summary>
        /// SaveMessage and UpdateMessage send the same three arguments in the same order and differ
        /// only in the server method name.
        /// </summary>
        public void SaveMessage(MessageModel message, Guid chat_id, string id)
        {
            var request = this.GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SaveMessage" });
            request.Add(message);
            request.Add(chat_id);
            request.Add(id);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        public void UpdateMessage(MessageModel message, Guid chat_id, string id)
        {
            var request = this.GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UpdateMessage" });
            request.Add(message);
            request.Add(chat_id);
            request.Add(id);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// message_id is dynamic, so the call to request.Add is bound at run time to whichever
        /// overload matches the value's actual type.
        /// </summary>
        public void DeleteMessage(dynamic message_id)
        {
            var request = this.GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteMessage" });
            request.Add(message_id);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Direct cast: a slot holding another type throws InvalidCastException instead of yielding
        /// null.
        /// </summary>
        public MessageModel GetMessageInfo(string message_id)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetMessageInfo" });
            request.Add(message_id);

            var response = this.Request(request);
            this.HandleResponse(response);

            return (MessageModel)response[0];
        }

        /// <summary>
        /// Each string is turned into a Guid with Guid.Parse, which throws FormatException on a
        /// string that is not a Guid, so one bad entry fails the whole call. A null array gives an
        /// empty array.
        /// </summary>
        public Guid[] GetSubscriberList(Guid chat_id)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetSubscriberList" });
            request.Add(chat_id);

            var response = this.Request(request);
            this.HandleResponse(response);

            var result = response.GetArray<string>(0);
            var output = new List<Guid>();
            if (result != null)
            {

                foreach (var id in result)
                {
                    output.Add(Guid.Parse(id.ToString()));
                }

            }

            return output.ToArray();

        }

        /// <summary>
        /// Both checks send the user or message id first and the chat id second, and read slot 0
        /// with ParseBoolean(false).
        /// </summary>
        public bool CheckSubscription(Guid user_id, Guid chat_id)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_CheckSubscription" });
            request.Add(user_id);
            request.Add(chat_id);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0].ParseBoolean(false);
        }

        public bool CheckMessageSaved(string message_id, Guid chat_id)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_CheckMessageSaved" });
            request.Add(message_id);
            request.Add(chat_id);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0].ParseBoolean(false);
        }

        /// <summary>
        /// Subscribe and unsubscribe both send the user id and then the chat id, and neither reads
        /// a result.
        /// </summary>
        public void ChatSubscribe(Guid user_id, Guid chat_id)
        {
            var request = this.GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ChatSubscribe" });
            request.Add(user_id);
            request.Add(chat_id);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        public void ChatUnsubscribe(Guid user_id, Guid chat_id)
        {
            var request = this.GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ChatUnsubscribe" });
            request.Add(user_id);
            request.Add(chat_id);

            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// The three notification readers differ only in the server method name. Each returns the
        /// slot 0 array as is, so it may be null.
        /// </summary>
        public Notification[] GetNotificationList(Guid userId)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetNotificationList" });
            request.Add(userId);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.GetArray<Notification>(0);
        }

        public Notification[] GetUnreadNotificationList(Guid userId)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetUnreadNotificationList" });
            request.Add(userId);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.GetArray<Notification>(0);
        }

        public Notification[] GetSystemNotificationList(Guid userId)
        {
            var request = this.GetRequest(new RequestMethod { MethodName = "Get_GetSystemNotificationList" });
            request.Add(userId);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.GetArray<Notification>(0);
        }

    }
}

/*
 * Wraps named server methods for AP center summaries, vendor bill payment distributions, billing
 * and tax codes, expense assignment, Office 365 calendar sync, NetDocuments and QuickBooks behind
 * typed calls. Every method follows one pattern: GetRequest builds a CBAPIRequest from a method
 * name and request type, Add appends arguments, Request sends it, and HandleResponse receives the
 * response before any value is read from it. Results come back by position, through Get(n), the
 * indexer or GetArray, then are cast with "as" or converted with the Parse helpers. Callers and
 * the named server method must therefore agree on the order of arguments and result slots.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Web;
using System.Xml.Serialization;
using MesaUtilities.VendorModels;
using System.IO.Compression;
using System.Web.UI;
using System.Drawing.Drawing2D;
using System.Web.UI.WebControls;
using System.Runtime.InteropServices;
using Models;
using System.ServiceModel;
using System.ServiceModel.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Mail;
using RestSharp;
using System.Data.Common;


namespace Domain {
    /// <summary>
    /// request manager to preform requests to a Torlaro server and retrieve parsed response values
    /// </summary>
    public partial class CBRestRequestManagerBase : ICBRequestManager {

        #region AP Center

        public List<APCenterAtAGlanceModel> GetAPCenterAtAGlance()
        {
            // Only MethodName is set, so RequestType is left at whatever RequestMethod defaults
            // to; Set and Run calls elsewhere name their type explicitly.
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_GetAPCenterAtAGlance" }); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);

            // Starts from an empty list so callers get an empty list rather than null when the
            // server returns no rows.
            List<APCenterAtAGlanceModel> result = new List<APCenterAtAGlanceModel>();
            APCenterAtAGlanceModel[] retVal = response.GetArray<APCenterAtAGlanceModel>();

            // Guards both a null array and a zero-length one before copying; either case leaves
            // the result empty.
            if (retVal != null && retVal.Length > 0)
            {
                result.AddRange(retVal);
            }

            return result;
        }

        #endregion AP Center


        #region VendorBillPaymentDistribution

        public void SaveVendorBillPaymentAllocations(VendorBillPaymentDistribution distribution)
        {
            // The single-item overload uses a different server method name from the bulk overload
            // below, so each call carries exactly one distribution object.
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_SaveVendorBillPaymentAllocations", RequestType = RequestType.Set}); 
            rqst.Add(distribution);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        public void SaveVendorBillPaymentAllocations(VendorBillPaymentDistribution[] distributions)
        {
            // Sends the whole array as one request argument under the bulk method name rather than
            // looping over the single-item call.
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_SaveVendorBillPaymentAllocationsInBulk", RequestType = RequestType.Set }); 
            rqst.Add(distributions);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        public VendorBillPaymentDistribution GetVendorBillPaymentDistribution(Guid distributionId)
        {
            // Uses the string-only GetRequest overload, so no RequestType is passed here.
            CBAPIRequest rqst = GetRequest("Get_GetVendorBillPaymentDistribution"); 
            rqst.Add(distributionId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // The "as" cast yields null when slot 0 is empty or holds another type, so callers
            // must handle a null distribution.
            return response.Get(0) as VendorBillPaymentDistribution;
        }

        public List<VendorBillPaymentDistribution> GetConnectedVendorBillPaymentDistributions(Guid distributionId)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_GetConnectedVendorBillPaymentDistributions", RequestType = RequestType.Get});
            rqst.Add(distributionId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // A null array from GetArray is replaced with an empty one before ToList, so the
            // result is never null.
            return (response.GetArray<VendorBillPaymentDistribution>() ?? new VendorBillPaymentDistribution[] { }).ToList();
        }


        public void CreateNegativeVendorBillDistributions(Guid vendorBillGuid)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_CreateNegativeVendorBillDistributions", RequestType = RequestType.Set});
            rqst.Add(vendorBillGuid);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        public void SaveVendorBillPaymentsUnallocated(List<VendorBillPaymentUnallocated> unallocateds, bool recalcPayments=true)
        {
            // This method name starts with "Crm_" rather than "Get_" or "Set_", but the request is
            // still marked as a Set.
            CBAPIRequest rqst = GetRequest("Crm_SaveVendorbillPaymentsUnallocated", RequestType.Set); 
            // ToArray is an instance call on the list, so a null list fails here before anything
            // is sent.
            rqst.Add(unallocateds.ToArray());
            // recalcPayments is appended second; it defaults to true when the caller omits it.
            rqst.Add(recalcPayments);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        public void DeleteVendorBillPaymentUnallocated(int unallocatedId)
        {
            CBAPIRequest rqst = GetRequest("Set_DeleteVendorBillPaymentUnallocated", RequestType.Set); 
            rqst.Add(unallocatedId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        public void EnsureVendorBillPaymentCreditsInBalance(List<Guid> pcObjectIds, string billableFieldIds = null)
        {
            // String.Join over the Guid list gives a comma-separated string, e.g. two ids become
            // "id1,id2"; an empty list gives an empty string, which is still sent.
            var ids = String.Join(",", pcObjectIds);
            CBAPIRequest rqst = GetRequest("Set_EnsureVendorBillPaymentCreditsInBalance", RequestType.Set); 
            rqst.Add(ids);
            // billableFieldIds is appended only when it is neither null nor empty, so the request
            // carries either one argument or two.
            if (billableFieldIds != "" && billableFieldIds != null)
            {
                rqst.Add(billableFieldIds);
            }
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        public VendorBillPaymentUnallocated[] GetVendorBillPaymentsUnallocated(Guid? paymentId, Guid? vendorId = null)
        {
            CBAPIRequest rqst = GetRequest("Crm_GetVendorBillPaymentsUnallocated", RequestType.Get); 
            // Both nullable ids are added even when null, so the server always receives two
            // arguments in this order.
            rqst.Add(paymentId);
            rqst.Add(vendorId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Falls back to an empty array so callers can iterate the result without a null check.
            return response.GetArray<VendorBillPaymentUnallocated>() ?? new VendorBillPaymentUnallocated[] { };
        }

        #endregion VendorBillPaymentDistribution


        #region Billable

        public BillingCodeMissingAccountModel[] GetBillingCodesMissingAccounts()
        {
            CBAPIRequest rqst = GetRequest("Get_GetBillingCodesMissingAccounts", RequestType.Get); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Same empty-array fallback as the other array getters; the result is never null.
            return response.GetArray<BillingCodeMissingAccountModel>() ?? new BillingCodeMissingAccountModel[] { };
        }

        /// <summary>
        /// The -1 defaults for productType, expenseType and category are sent as-is, so the server
        /// receives -1 whenever a filter is omitted.
        /// </summary>
        public List<ProductModel> GetBillingProducts(out int totalRows, int productType = -1, int expenseType = -1, int category = -1, bool getIsInUse = false, DataTableRequestModel requestModel = null)
        {
            CBAPIRequest rqst = GetRequest("Get_GetBillingProducts");
            // Arguments go out as category, productType, expenseType, which is not the parameter
            // order; the server reads them in this sent order.
            rqst.Add(category);
            rqst.Add(productType);
            rqst.Add(expenseType);
            rqst.Add(getIsInUse);
            // The paging and sorting model is appended only when supplied, so the request has four
            // or five arguments.
            if (requestModel != null)
            {
                rqst.Add(requestModel);
            }
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);

            ProductModel[] retval = response.GetArray<ProductModel>();
            // totalRows comes from slot 1 and is assigned before the null check below, so the out
            // value is set even when no products come back.
            totalRows = response.Get(1).ParseInteger();

            // A null array becomes an empty list, so callers never receive null.
            if (retval == null) return new List<ProductModel>();
            return retval.ToList();
        }

        public ProductModel GetBillingProduct(Guid productId)
        {
            CBAPIRequest rqst = GetRequest("Get_GetBillingProduct"); 
            rqst.Add(productId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // An empty slot 0 returns a new blank ProductModel instead of null; a slot 0 value of
            // another type still gives null through the "as" cast.
            if (response.Get(0) == null) return new ProductModel();
            return response.Get(0) as ProductModel;
        }

        public LocationCodeModel GetLocationCode(Guid locationId)
        {
            CBAPIRequest rqst = GetRequest("Get_GetLocationCode"); 
            rqst.Add(locationId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Mirrors GetBillingProduct: an empty slot 0 yields a new blank LocationCodeModel.
            if (response.Get(0) == null) return new LocationCodeModel();
            return response.Get(0) as LocationCodeModel;
        }

        public bool GetBillingCodeInUse(Guid productId)
        {
            CBAPIRequest rqst = GetRequest("Get_BillingCodeInUse", RequestType.Get); 
            rqst.Add(productId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Slot 0 is converted with ParseBoolean, passing true as its argument.
            return response.Get(0).ParseBoolean(true);
        }

        public List<TaxItemModel> GetTaxItems()
        {
            // Same call shape as GetTaxItemList below but a different server method name, so the
            // two can return different sets of tax items.
            CBAPIRequest rqst = GetRequest("Get_GetTaxItems"); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);

            TaxItemModel[] retval = response.GetArray<TaxItemModel>();
            // A null array becomes an empty list.
            if (retval == null) return new List<TaxItemModel>();
            return retval.ToList();
        }

        public List<TaxItemModel> GetTaxItemList()
        {
            CBAPIRequest rqst = GetRequest("Get_GetTaxItemList"); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);

            TaxItemModel[] retval = response.GetArray<TaxItemModel>();
            // A null array becomes an empty list.
            if (retval == null) return new List<TaxItemModel>();
            return retval.ToList();
        }

        public List<TaxItemModel> GetTaxGroupMembers(Guid groupId)
        {
            CBAPIRequest rqst = GetRequest("Get_GetTaxGroupMembers"); 
            // Only the group id is sent; the members come back as a TaxItemModel array.
            rqst.Add(groupId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);

            TaxItemModel[] retval = response.GetArray<TaxItemModel>();
            // A null array becomes an empty list.
            if (retval == null) return new List<TaxItemModel>();
            return retval.ToList();
        }

        public TaxItemModel GetTaxItem(Guid taxItemId)
        {
            CBAPIRequest rqst = GetRequest("Get_GetTaxItem"); 
            rqst.Add(taxItemId);

            CBAPIResponse response = Request(rqst);
            HandleResponse(response);

            // Returns null when slot 0 is empty or not a TaxItemModel, unlike GetBillingProduct,
            // which returns a blank model.
            return response.Get(0) as TaxItemModel;
        }

        public List<LocationCodeModel> GetLocationCodes(int category = -1)
        {
            CBAPIRequest rqst = GetRequest("Get_GetLocationCodes"); 
            // category defaults to -1 and is always sent, even when no filter is wanted.
            rqst.Add(category);

            CBAPIResponse response = Request(rqst);
            HandleResponse(response);

            LocationCodeModel[] retval = response.GetArray<LocationCodeModel>();
            // A null array becomes an empty list.
            if (retval == null) return new List<LocationCodeModel>();
            return retval.ToList();
        }
        #endregion Billable

        #region Assign Expense

        /// <summary>
        /// updates expense line item's billable global information
        /// </summary>
        /// <param name="assignLineItems"></param>
        /// <param name="expenseId"></param>
        /// <returns>AssignExpense</returns>
        public AssignExpense UpdateAssignExpense(AssignExpenseLineItem[] assignLineItems, Guid expenseId)
        {
            CBAPIRequest rqst = GetRequest("Set_UpdateAssignExpense", RequestType.Set);
            // The line items are sent as one array argument, followed by the expense id.
            rqst.Add(assignLineItems);
            rqst.Add(expenseId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Reads slot 0 through the response indexer rather than Get(0); the "as" cast yields
            // null if that slot holds something else.
            return response[0] as AssignExpense;
        }

        /// <summary>
        /// deletes the expense expenseId
        /// </summary>
        /// <param name="expenseId"></param>
        public void DeleteAssignExpense(Guid expenseId)
        {
            CBAPIRequest rqst = GetRequest("Set_DeleteAssignExpense", RequestType.Set);
            rqst.Add(expenseId);
            CBAPIResponse response = Request(rqst);
            // Nothing is returned, so completion of HandleResponse is the only signal the caller
            // gets.
            HandleResponse(response);                             
        }

        /// <summary>
        /// gets the expense expenseId, and its expense lineitems
        /// </summary>
        /// <param name="expenseId"></param>
        /// <returns></returns>
        public AssignExpense GetAssignExpense(Guid expenseId)
        {
            CBAPIRequest rqst = GetRequest("Get_GetAssignExpense", RequestType.Get);
            rqst.Add(expenseId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // The "as" cast gives null when the server returns no AssignExpense in slot 0.
            return response[0] as AssignExpense;
        }

        #endregion Assign Expense

        #region Office 365

        public O365ApplicationSettings O365_GetSettings()
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_O365Settings" }); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Null is returned when slot 0 is empty or not an O365ApplicationSettings.
            return response.Get(0) as O365ApplicationSettings;
        }

        public string O365_SetAutoActivityToOutlook(bool autoActivityToOutlook)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365_AutoActivityToOutlook", RequestType = RequestType.Set}); 
            rqst.Add(autoActivityToOutlook);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // The server's reply in slot 0 is returned as a string through ParseString.
            return response.Get(0).ParseString();
        }

        public string O365_SetAutoAppointmentToOutlook(bool autoActivityToOutlook)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365_AutoAppointmentToOutlook", RequestType = RequestType.Set}); 
            // The parameter is named autoActivityToOutlook here too, but it is sent under the
            // appointment method name.
            rqst.Add(autoActivityToOutlook);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            return response.Get(0).ParseString();
        }

        public string O365_SetAutoTaskToOutlook(bool autoActivityToOutlook)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365_AutoTaskToOutlook", RequestType = RequestType.Set}); 
            // The same flag parameter is sent under the task method name.
            rqst.Add(autoActivityToOutlook);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            return response.Get(0).ParseString();
        }

        public int O365_SyncAllActivities(Guid userId, DateTime? startDate, int subTypes, bool userIsOrganizer)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365_SyncAllActivities", RequestType = RequestType.Set}); 
            rqst.Add(userId);
            // startDate is converted with ToIsoString(false) before sending, so the server
            // receives a string rather than a DateTime.
            rqst.Add(startDate.ToIsoString(false));
            rqst.Add(subTypes);
            rqst.Add(userIsOrganizer);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Slot 0 is read as an integer count through ParseInteger.
            return response.Get(0).ParseInteger();
        }

        /// <summary>sync Activities (Events) to Office 365 Calendar</summary>
        /// <param name="activityIds">delimited list of Activity Ids</param>
        /// <param name="subTypes">Activity Subtype Flags (Task|Appointment)</param>
        /// <param name="userId">user Id of the activity owner</param>
        /// <returns>n/a</returns>
        public void O365_SyncActivities(List<Guid> activityIds, int subTypes, Guid? userId = null)
        {
            CBAPIRequest rqst = GetRequest("Set_O365_SyncActivities", RequestType.Set);
            // The ids are sent as a list object, not joined into a delimited string as
            // EnsureVendorBillPaymentCreditsInBalance does.
            rqst.Add(activityIds);
            rqst.Add(subTypes);
            // A missing user is replaced with Guid.Empty so the request always carries three
            // arguments.
            if (userId == null) userId = Guid.Empty;
            rqst.Add(userId); //null guid if no user passed
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            return;
        }

        public int O365_PullAllActivities(Guid userId, DateTime? startDate, string token)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365_PullAllActivities", RequestType = RequestType.Set}); 
            rqst.Add(userId);
            // Dates are sent as strings through ToIsoString(false), matching
            // O365_SyncAllActivities.
            rqst.Add(startDate.ToIsoString(false));
            // token is appended as the third argument after the user id and date.
            rqst.Add(token);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            return response.Get(0).ParseInteger();
        }

        public O365User O365_GetUser(Guid userId, bool isAlias = false)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_O365User" }); 
            rqst.Add(userId);
            // isAlias is always sent, defaulting to false.
            rqst.Add(isAlias);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            return response.Get(0) as O365User;
        }       
        
        public O365Users O365_GetUsers()
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_O365Users" }); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Returns the whole O365Users object from slot 0, or null through the "as" cast.
            return response.Get(0) as O365Users;
        }

        public O365User O365_SetUser(O365User o365User, bool isAlias = false, bool isSystemAdmin = false)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365User", RequestType = RequestType.Set}); 
            // The user object is followed by the two flags, in the order isAlias then
            // isSystemAdmin.
            rqst.Add(o365User);
            rqst.Add(isAlias);
            rqst.Add(isSystemAdmin);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            return response.Get(0) as O365User;
        }

        /// <summary>Insert O365 user user id must be guid.empty</summary>
        /// <param name="o365User"></param>
        /// <returns>O365User</returns>
        public O365User O365_SetUserInfo(O365User o365User, bool forAlias = false, bool forSystemAdmin = false)
        {
            // Sends the same three-argument shape as O365_SetUser but under a different server
            // method name.
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365UserInfo", RequestType = RequestType.Set}); 
            rqst.Add(o365User);
            rqst.Add(forAlias);
            rqst.Add(forSystemAdmin);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Returns the user from slot 0; null if the slot is empty or holds another type.
            return response.Get(0) as O365User;
        }

        public O365User O365_SetUserSubscription(O365User o365User)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365UserSubscription", RequestType = RequestType.Set}); 
            // Only the user object is sent; the updated user comes back in slot 0.
            rqst.Add(o365User);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            return response.Get(0) as O365User;
        }

        public string O365_ExpireUserAuthentication(Guid o365User)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365ExpireUserAuthentication", RequestType = RequestType.Set}); 
            // Despite its O365User name, the argument is a Guid.
            rqst.Add(o365User);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            return response.Get(0).ParseString();
        }

        public string O365_DeleteUser(Guid o365User, bool forAlias = false, bool forSystemAdmin = false)
        {
            // The Guid is followed by the alias and system-admin flags, both defaulting to false.
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365DeleteUser", RequestType = RequestType.Set}); 
            rqst.Add(o365User);
            rqst.Add(forAlias);
            rqst.Add(forSystemAdmin);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            return response.Get(0).ParseString();
        }

        public List<Activity_O365Event> O365_GetEventsByActivityId(Guid activityId)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_O365_GetEventsByActivityId" }); 
            rqst.Add(activityId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);

            // Starts empty so an absent or empty event array returns an empty list rather than
            // null.
            List<Activity_O365Event> result = new List<Activity_O365Event>();
            Activity_O365Event[] retVal = response.GetArray<Activity_O365Event>();

            // Copies the events only when the array is non-null and non-empty.
            if (retVal != null && retVal.Length > 0)
            {
                result.AddRange(retVal);
            }

            return result;
        }

        public Guid O365_GetActivityIdByEventId(Guid userId, string eventId)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_O365_GetActivityIdByEventId" }); 
            rqst.Add(userId);
            rqst.Add(eventId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Slot 0 is converted to a Guid with ParseGuid.
            return response.Get(0).ParseGuid();
        }

        public void O365_Delete_ActivityO365Events_ByActivityId(Guid activityId)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365_Delete_ActivityO365Events_ByActivityId", RequestType = RequestType.Set}); 
            // Removes event links by activity id; the two methods below do the same by event id
            // and by user id.
            rqst.Add(activityId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        public void O365_Delete_ActivityO365Events_ByEventId(string eventId)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365_Delete_ActivityO365Events_ByEventId", RequestType = RequestType.Set}); 
            // The event id is a string, unlike the Guid keys used by the sibling delete methods.
            rqst.Add(eventId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        public void O365_Delete_ActivityO365Events_ByUserId(Guid userId)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365_Delete_ActivityO365Events_ByUserId", RequestType = RequestType.Set}); 
            rqst.Add(userId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        public void O365_Insert_ActivityO365Event(Guid activityId, Guid userId, string eventId, string changeKey)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365_Insert_ActivityO365Event", RequestType = RequestType.Set}); 
            // The four values go out in the order activityId, userId, eventId, changeKey.
            rqst.Add(activityId);
            rqst.Add(userId);
            rqst.Add(eventId);
            rqst.Add(changeKey);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        public void O365_Update_ActivityO365Event(string eventId, string changeKey)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365_Update_ActivityO365Event", RequestType = RequestType.Set}); 
            // Only the event id and its new change key are sent; the activity and user are not.
            rqst.Add(eventId);
            rqst.Add(changeKey);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        public void O365_ProcessEvents(O365Notifications notifications)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365_ProcessEvents", RequestType = RequestType.Set}); 
            // The whole notifications object is sent as one argument.
            rqst.Add(notifications);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        public int O365_ActivitySyncCount(Guid userId, DateTime? startDate, int subTypes)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_O365_ActivitySyncCount", RequestType = RequestType.Get}); 
            rqst.Add(userId);
            // startDate is sent with ToString(), which gives an empty string when it is null and
            // otherwise the current culture's format, unlike the ToIsoString(false) used by the
            // sync calls.
            rqst.Add(startDate.ToString());
            rqst.Add(subTypes);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Slot 0 is read as an integer count.
            return response.Get(0).ParseInteger();
        }

        public CBKeyValuePair[] O365_GetResyncNumbers()
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_O365_GetResyncNumbers", RequestType = RequestType.Get}); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // There is no empty-array fallback here, so callers receive whatever GetArray yields,
            // including null.
            return response.GetArray<CBKeyValuePair>();
        }

        public void O365_SetTimeZone(string timeZoneId)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_O365_SetTimeZone", RequestType = RequestType.Set}); 
            // The time zone id is sent as a plain string with no conversion.
            rqst.Add(timeZoneId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }
        public void O365_RenewSubscriptionAllNoWait()
        {
            // Uses RequestType.Run, as NetDocuments_SyncAll does, rather than Set.
            CBAPIRequest rqst = GetRequest(new RequestMethod { RequestType = RequestType.Run, MethodName = "Run_O365_RenewSubscriptionAllNoWait" }); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        #endregion Office 365

        #region Net Documents

        public NetDocumentsSettings NetDocuments_GetSettings()
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_NetDocuments_Settings" }); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Null comes back when slot 0 is empty or not a NetDocumentsSettings.
            return response.Get(0) as NetDocumentsSettings;
        }

        public void NetDocuments_GetAccessToken(ref NetDocumentsSettings settings, ref string status, ref string errMsg)
        {
            // The request carries no arguments; the incoming settings are not sent to the server.
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_NetDocuments_GetAccessToken" }); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Slot 0 is dereferenced directly below, so a null result fails before any ref value
            // is changed.
            NetDocumentsSettings retVal = response.Get(0) as NetDocumentsSettings;
            // Only the two token properties are copied onto the caller's existing settings object;
            // its other properties and the reference itself are left unchanged.
            settings.AccessToken = retVal.AccessToken;
            settings.RefreshToken = retVal.RefreshToken;
            // status and errMsg are set only after HandleResponse returns, so they always read
            // "OK" and empty on the path that reaches this line.
            status = "OK";
            errMsg = String.Empty;
        }

        public NetDocumentsSettings NetDocuments_Connect(bool connect)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_NetDocuments_Connect", RequestType = RequestType.Set}); 
            // connect is the only argument; the resulting settings come back in slot 0.
            rqst.Add(connect);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            return response.Get(0) as NetDocumentsSettings;
        }

        public NetDocumentsSettings NetDocuments_Authorize(NetDocumentsSettings settings)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_NetDocuments_Authorize", RequestType = RequestType.Set}); 
            // The full settings object is sent, and the server's copy is returned from slot 0.
            rqst.Add(settings);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            return response.Get(0) as NetDocumentsSettings;
        }

        public NetDocumentsSettings NetDocuments_SetOptions(NetDocumentsSettings settings)
        {
            // Same shape as Authorize: send the settings, read the updated settings from slot 0.
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_NetDocuments_Options", RequestType = RequestType.Set}); 
            rqst.Add(settings);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            return response.Get(0) as NetDocumentsSettings;
        }

        public NetDocumentsSettings NetDocuments_DeAuthorize(NetDocumentsSettings settings)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_NetDocuments_DeAuthorize", RequestType = RequestType.Set}); 
            // The settings are sent and the updated copy is read back from slot 0.
            rqst.Add(settings);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            return response.Get(0) as NetDocumentsSettings;
        }

        public NetDocumentsLookupTable NetDocuments_GetList(ref string errMessage, string clientVal)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_NetDocuments_List" }); 
            rqst.Add(clientVal);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Slot 0 carries the error message and slot 1 the lookup table, so both are read from
            // one response.
            errMessage = response.Get(0).ParseString();
            return response.Get(1) as NetDocumentsLookupTable;
        }

        public CBKeyValuePair[] NetDocuments_Cabinets(string repositoryId, ref bool success, ref string errMessage)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_NetDocuments_Cabinets" }); 
            rqst.Add(repositoryId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Slots 1 and 2 carry the success flag and error message, while the cabinet list comes
            // from GetArray.
            success = response.Get(1).ParseBoolean();
            errMessage = response.Get(2).ParseString();
            return response.GetArray<CBKeyValuePair>();
        }

        public NetDocumentsCustomAttribute[] NetDocuments_Attributes(string cabinetId, ref bool success, ref string errMessage)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_NetDocuments_Attributes" }); 
            rqst.Add(cabinetId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Same layout as NetDocuments_Cabinets: slot 1 success, slot 2 message, attributes via
            // GetArray.
            success = response.Get(1).ParseBoolean();
            errMessage = response.Get(2).ParseString();
            return response.GetArray<NetDocumentsCustomAttribute>();
        }

        public string NetDocuments_GetWorkspace(int objectType, Guid objectId, ref bool success, ref string parentId, ref string childId)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_NetDocuments_Workspace" }); 
            rqst.Add(objectType);
            rqst.Add(objectId);
            // The current values of the three ref arguments are also sent, after the object type
            // and id.
            rqst.Add(success);
            rqst.Add(parentId);
            rqst.Add(childId);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Results map by slot: 0 is the returned string, 1 success, 2 parentId and 3 childId.
            childId = response.Get(3).ParseString();
            parentId = response.Get(2).ParseString();
            success = response.Get(1).ParseBoolean();
            return response.Get(0).ParseString();
        }

        public string NetDocuments_CreateWorkspace(int objectType, Guid objectId, ref bool success)
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_NetDocuments_CreateWorkspace", RequestType = RequestType.Set}); 
            rqst.Add(objectType);
            rqst.Add(objectId);
            // The current success value is sent as the third argument and then overwritten from
            // slot 1.
            rqst.Add(success);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            success = response.Get(1).ParseBoolean();
            // Slot 0 is returned as a string once success has been updated.
            return response.Get(0).ParseString();
        }

        public Guid NetDocuments_SyncAll()
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Run_NetDocuments_SyncAll", RequestType = RequestType.Run}); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // A Run request whose slot 0 is parsed into a Guid and returned.
            return response.Get(0).ParseGuid();
        }

        #endregion

        #region quickbooks

        public void QBTest()
        {
            // Sends no arguments and reads nothing back; only HandleResponse sees the result.
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "QB_Test" }); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        public bool IsValidQuickbooks()
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_IsValidQuickbooks" }); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Slot 0 is read through the indexer and converted with ParseBoolean.
            return response[0].ParseBoolean();
        }

        public bool QuickbooksVerifyAuthorization()
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "QuickbooksVerifyAuthorization" }); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // Same read as IsValidQuickbooks: slot 0 converted to a boolean.
            return response[0].ParseBoolean();
        }

        public QuickbooksAuthentication GetQuickbooksAuthentication()
        {
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Get_QuickbooksAuthentication" }); 
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
            // The "as" cast yields null if slot 0 is empty or holds another type.
            return response[0] as QuickbooksAuthentication;
        }

        public void SetQuickbooksAuthentication(QuickbooksAuthentication qbAuth)
        {
            // No RequestType is set, unlike the OAuth2 variant below, so this request goes out
            // with RequestMethod's default type.
            CBAPIRequest rqst = GetRequest(new RequestMethod { MethodName = "Set_QuickbooksAuthentication" });
            rqst.Add(qbAuth);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        public void SetQuickbooksOauth2Authentication(QuickbooksAuthentication qbAuth)
        {
            // Marked explicitly as a Set request, and it sends the same QuickbooksAuthentication
            // argument shape as the method above.
            CBAPIRequest rqst = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_QuickbooksOauth2Authentication" });
            rqst.Add(qbAuth);
            CBAPIResponse response = Request(rqst);
            HandleResponse(response);
        }

        #endregion

    }
}

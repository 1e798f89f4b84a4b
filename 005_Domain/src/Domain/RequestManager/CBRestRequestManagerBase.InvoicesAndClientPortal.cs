/*
 * Supplies the invoice, billing split, tax, client portal, trust, licensing, payment, refund and
 * prebill-total calls of the request manager, each as a thin wrapper over one remote call pattern.
 * Each method builds a request from a remote method name, and for most a Get or Set type, then
 * adds its arguments one by one. It sends the request with Request and passes the response to
 * HandleResponse, and only then reads results from the response by position. Every method that
 * returns something takes its main result from index 0, and a few also read index 1 or 2 for
 * counts or a second settings object. The methods touch no fields of their own, so none needs
 * another to be called first.
 */
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        /// <summary>
        /// Returns Invoice Line Items Model
        /// </summary>
        /// <param name="clickedInvoiceId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="filterUser"></param>
        /// <param name="filterMatter"></param>
        /// <param name="additionalFields"></param>
        /// <param name="moreFieldIds"></param>
        /// <param name="start"></param>
        /// <param name="take"></param>
        /// <returns></returns>
        public InvoiceModel GetInvoiceLineItems(Guid clickedInvoiceId, DateTime? startDate, DateTime? endDate, Guid? filterUser, Guid? filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take)
        {
            // The request is built from a RequestMethod that names the remote method and marks it
            // as a Get. The nine Add calls that follow run in this fixed order, so adding,
            // removing or reordering one shifts the position of every later value in the request.
            var request = GetRequest(new RequestMethod() { RequestType = RequestType.Get, MethodName = "Get_GetInvoiceLineItems" });
            request.Add(clickedInvoiceId);
            // Nullable dates become ISO text through ToIsoString(true) before they are added, so
            // the request carries strings rather than DateTime values. A null date still goes
            // through the same helper rather than being skipped, which keeps the later arguments
            // at their positions.
            request.Add(startDate.ToIsoString(true));
            request.Add(endDate.ToIsoString(true));
            // The optional user and matter filters are added as they are, null included, so a
            // missing filter still occupies its slot in the argument sequence.
            request.Add(filterUser);
            request.Add(filterMatter);
            // Both GridColumn arrays are passed through unchanged; null or empty arrays are not
            // checked or replaced here.
            request.Add(additionalFields);
            request.Add(moreFieldIds);
            // The start and take paging values are not range-checked here, so zero or negative
            // values reach the request exactly as the caller gave them.
            request.Add(start);
            request.Add(take);

            var response = Request(request);

            // HandleResponse runs before any result is read, so whatever it does with a failed
            // response happens before Get(0) is touched.
            HandleResponse(response);

            // The as cast yields null when index 0 is null or holds something other than an
            // InvoiceModel, so callers must handle a null model rather than expect an exception.
            var returnValue = response.Get(0) as InvoiceModel;

            return returnValue;
        }
        /// <summary>
        /// Returns Invoice Line Items Model
        /// </summary>
        /// <param name="invoiceId">Can be null when being used for pre-bill</param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="filterUser"></param>
        /// <param name="filterMatter"></param>
        /// <param name="additionalFields"></param>
        /// <param name="moreFieldIds"></param>
        /// <param name="start"></param>
        /// <param name="take"></param>
        /// <returns></returns>
        public InvoiceModel GetUnbilledLineItems(Guid? invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterUser, Guid? filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take)
        {
            // The argument layout matches GetInvoiceLineItems position for position. Only the
            // remote method name and the nullable first argument differ, so a change to one
            // method's argument order leaves the two layouts different.
            var request = GetRequest(new RequestMethod() { RequestType = RequestType.Get, MethodName = "Get_GetUnbilledLineItems" });
            // A null invoice id is still added, so the dates, filters, columns and paging values
            // after it keep the same positions as in GetInvoiceLineItems.
            request.Add(invoiceId);
            request.Add(startDate.ToIsoString(true));
            request.Add(endDate.ToIsoString(true));
            request.Add(filterUser);
            request.Add(filterMatter);
            request.Add(additionalFields);
            request.Add(moreFieldIds);
            request.Add(start);
            request.Add(take);

            var response = Request(request);

            HandleResponse(response);

            var returnValue = response.Get(0) as InvoiceModel;

            return returnValue;
        }

        /// <summary>
        /// Returns latest invoice id for a matter.
        /// Returns guid.empty if no invoices exist for a matter
        /// </summary>
        /// <param name="matterId"></param>
        /// <param name="getLatestPostedInvoice"></param>
        /// <returns></returns>
        public Guid GetLatestInvoiceForMatter(Guid matterId, bool getLatestPostedInvoice = false)
        {
            // This uses the GetRequest overload that takes only a method name, with no request
            // type supplied, unlike the RequestMethod-based calls above.
            var request = GetRequest("Get_GetLatestInvoiceForMatter");
            request.Add(matterId);
            // The flag defaults to false, so a caller that omits it sends false rather than
            // leaving the argument out of the request.
            request.Add(getLatestPostedInvoice);

            var response = Request(request);
            HandleResponse(response);
            // The raw value at index 0 is converted with ParseGuid instead of being cast. Guid is
            // a value type, so this method cannot return null.
            var invoiceId = response.Get(0).ParseGuid();
            return invoiceId;
        }

        /// <summary>
        /// Checks to see if the matter has any payments before the current closing date.
        /// </summary>
        /// <param name="billableId"></param>
        /// <returns></returns>
        public bool GetMatterHasPaymentsBeforeClosingDate(Guid billableId)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_MatterHasPaymentsBeforeClosingDate",
                RequestType = RequestType.Get
            });
            request.Add(billableId);

            var response = Request(request);
            HandleResponse(response);

            // This is a direct unboxing cast rather than an as cast or ParseBoolean. A null or
            // non-bool value at index 0 throws here instead of turning into false.
            var returnValue = (bool)response.Get(0);
            return returnValue;
        }
        #region BillingSplits

        /// <summary>
        /// Gets the billing split model for the billable id.  If null returned is for default settings.
        /// </summary>
        /// <param name="billableId"></param>
        /// <param name="usePartners"></param>
        /// <param name="effectiveDate">Date when the split settings is in effect</param>
        /// <returns></returns>
        public BillingSplitModel GetBillableSplits(Guid? billableId, bool usePartners, string effectiveDate)
        {
            // The effective date is a string sent as given, not converted with ToIsoString like
            // the line-item dates, so its text format is up to the caller.
            var request = GetRequest("Get_GetBillableSplits");
            request.Add(billableId);
            request.Add(usePartners);
            request.Add(effectiveDate);

            var response = Request(request);
            HandleResponse(response);
            // A null billableId is still added as the first argument, and a missing or mistyped
            // result comes back as null through the as cast.
            var returnValue = response.Get(0) as BillingSplitModel;
            return returnValue;
        }

        /// <summary>
        /// This is the counterpart of GetBillableSplits. It uses the two-argument GetRequest
        /// overload to mark the call as a Set, and because nothing is read back, the only outcome
        /// the caller sees is whatever HandleResponse does.
        /// </summary>
        public void SetBillableSplits(BillingSplitModel settings)
        {
            var request = GetRequest("Set_SetBillableSplits", RequestType.Set);
            request.Add(settings);

            var response = Request(request);
            HandleResponse(response);
        }

        #endregion
        #region Other

        /// <summary>
        /// This reads split-bill settings for one billable. The as cast returns null if index 0
        /// does not hold a SplitBillSettings.
        /// </summary>
        public SplitBillSettings GetSplitBillSettings(Guid billableId)
        {
            var request = GetRequest("Get_GetSplitBillingSettings");
            request.Add(billableId);

            var response = Request(request);
            HandleResponse(response);
            var returnValue = response.Get(0) as SplitBillSettings;
            return returnValue;
        }
        /// <summary>
        /// This is the write counterpart of GetSplitBillSettings. It sends the whole settings
        /// object as the single argument and reads no result.
        /// </summary>
        public void SetSplitBillingSettings(SplitBillSettings splitBillSettings)
        {
            var request = GetRequest("Set_SetSplitBillingSettings", RequestType.Set);
            request.Add(splitBillSettings);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The optional billableId defaults to null but is still added, so the request carries
        /// exactly one argument whether or not the caller passes an id.
        /// </summary>
        public PostInvoiceModel GetPostInvoiceModel(Guid? billableId = null)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetPostInvoiceModel", RequestType = RequestType.Get });
            request.Add(billableId);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PostInvoiceModel;
        }

        /// <summary>
        /// This sends the whole PostInvoiceModel as the single argument of a Set request and reads
        /// nothing back.
        /// </summary>
        public void SetPostInvoiceModel(PostInvoiceModel settings)
        {
            var request = GetRequest(new RequestMethod() { RequestType = RequestType.Set, MethodName = "Set_SetPostInvoiceModel" });
            request.Add(settings);

            var response = Request(request);
            HandleResponse(response);
        }
        /// <summary>
        /// It follows the same optional-id pattern as GetPostInvoiceModel. Its write counterpart is
        /// SetBillingCodeSettingsModel, further down.
        /// </summary>
        public BillingCodeAndFriendsSettingsModel GetBillingCodeSettingsModel(Guid? billableId = null)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetBillingCodeSettingsModel", RequestType = RequestType.Get });
            request.Add(billableId);

            var response = Request(request);
            HandleResponse(response);

            var returnValue = response.Get(0) as BillingCodeAndFriendsSettingsModel;
            return returnValue;
        }
        /// <summary>
        /// It differs from GetDefaultVatTaxSettingsModel only in the remote method name and in not
        /// sending an isBillableObject flag, so the request has a single argument.
        /// </summary>
        public VatTaxSettingsModel GetVatTaxSettingsModel(Guid? objectId = null)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetVatTaxSettingsModel", RequestType = RequestType.Get });
            request.Add(objectId);

            var response = Request(request);
            HandleResponse(response);

            var returnValue = response.Get(0) as VatTaxSettingsModel;
            return returnValue;
        }

        /// <summary>
        /// Returns settings taking into account overriding logc for the specified object.
        /// </summary>
        /// <param name="objectId">Guid of object to get settings for.  If null then return global default settings</param>
        /// <param name="isBillableObject"></param>
        /// <returns></returns>
        public VatTaxSettingsModel GetDefaultVatTaxSettingsModel(Guid? objectId = null, bool isBillableObject = false)
        {
            // Both arguments are always added, a null objectId included, so the flag stays in the
            // second position.
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetDefaultVatTaxSettingsModel", RequestType = RequestType.Get });
            request.Add(objectId);
            request.Add(isBillableObject);

            var response = Request(request);
            HandleResponse(response);

            var returnValue = response.Get(0) as VatTaxSettingsModel;
            return returnValue;
        }

        #endregion
        #region SetSynchronize
        /// <summary>
        /// This writes the settings object that GetAutoIncrementSettings reads. It is a Set request
        /// with no result read.
        /// </summary>
        public void SetAutoIncrementSettings(AutoIncrementSettings settings)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetAutoIncrementSettingsModel" });
            request.Add(settings);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The object id and the integer item type are sent as given; itemType is not validated or
        /// mapped to anything here.
        /// </summary>
        public void RemoveAutoIncrementValue(Guid objectId, int itemType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_RemoveAutoIncrementValue" });
            request.Add(objectId);
            request.Add(itemType);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// This is the write counterpart of GetBillingCodeSettingsModel. It sends the whole
        /// settings object as the only argument.
        /// </summary>
        public void SetBillingCodeSettingsModel(BillingCodeAndFriendsSettingsModel settings)
        {
            var request = GetRequest(new RequestMethod
            {
                RequestType = RequestType.Set,
                MethodName = "Set_SetBillingCodeSettingsModel"
            });
            request.Add(settings);

            var response = Request(request);
            HandleResponse(response);
        }

        //Sharing
        /// <summary>
        /// Returns information about a shared document via a document ID.
        /// If the document does not exist or the user does not have permission
        /// to see the object it is shared on, returns CBFileInfo.Empty
        /// </summary>
        public CBFileInfo GetSharedDocument(Guid objectid)
        {
            // Only MethodName is set on the RequestMethod, so the request type is whatever
            // RequestMethod holds when none is assigned.
            var request = GetRequest(new RequestMethod()
            {
                MethodName = "Get_GetSharedDocument"
            });
            request.Add(objectid);

            var response = Request(request);
            HandleResponse(response);

            // The value comes back through an as cast, so anything at index 0 that is not a
            // CBFileInfo becomes null.
            CBFileInfo returnValue = response.Get(0) as CBFileInfo;
            return returnValue;
        }

        /// <summary>
        /// Although this is a Set request, it still reads a PortalEmailVerification from index 0.
        /// The email text is not checked here before it is added.
        /// </summary>
        public PortalEmailVerification SendClientPortalEmail(string email, Guid matterId, bool isResend)
        {
            var request = GetRequest("Set_SendClientPortalEmail", RequestType.Set);
            request.Add(email);
            request.Add(matterId);
            request.Add(isResend);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PortalEmailVerification;
        }
        /// <summary>
        /// The portal user is identified by both an integer id and an email. Activation and
        /// deactivation go through the same remote method, and makeActive chooses between them.
        /// </summary>
        public PortalEmailVerification ToggleClientPortalUserActive(int portalUserID, string email, bool makeActive)
        {
            var request = GetRequest("Set_ToggleClientPortalUserActive", RequestType.Set);
            request.Add(portalUserID);
            request.Add(email);
            request.Add(makeActive);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PortalEmailVerification;
        }

        /// <summary>
        /// The object type is a plain integer sent alongside the id. No mapping or range check
        /// happens on this side.
        /// </summary>
        public ClientPortalShareObjectModel GetClientPortalSharingData(Guid objectId, int objectType)
        {
            var request = GetRequest("Get_GetClientPortalSharingData");
            request.Add(objectId);
            request.Add(objectType);

            var response = Request(request);
            HandleResponse(response);

            var returnValue = response.Get(0) as ClientPortalShareObjectModel;
            return returnValue;
        }

        /// <summary>
        /// The result at index 0 is turned into text with ParseString rather than cast, so the
        /// string returned is whatever that helper produces from the raw value.
        /// </summary>
        public string SaveClientPortalSharingData(ClientPortalShareObjectModel model)
        {
            var request = GetRequest("Set_SaveClientPortalSharingData", RequestType.Set);
            request.Add(model);

            var response = Request(request);
            HandleResponse(response);

            var returnValue = response.Get(0).ParseString();
            return returnValue;
        }

        /// <summary>
        /// No arguments are added. The flag is read with ParseBoolean, unlike the direct bool cast
        /// in GetMatterHasPaymentsBeforeClosingDate.
        /// </summary>
        public bool GetClientPortalSystemEnabled()
        {
            var request = GetRequest("Get_GetClientPortalSystemEnabled");

            var response = Request(request);
            HandleResponse(response);

            var returnValue = response.Get(0).ParseBoolean();
            return returnValue;
        }

        /// <summary>
        /// There are no arguments, and the URL is taken from index 0 through ParseString.
        /// </summary>
        public string GetClientPortalURL()
        {
            var request = GetRequest("Get_GetClientPortalURL");

            var response = Request(request);
            HandleResponse(response);

            var returnValue = response.Get(0).ParseString();
            return returnValue;
        }

        /// <summary>
        /// Two results come back from one request, and both out parameters are filled from it after
        /// HandleResponse has run.
        /// </summary>
        public void GetGeneralPaymentSettings(Guid? objectId, out GeneralPaymentObjectSettings paymentSettings, out GeneralPaymentObjectSettings globalSettings)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetGeneralPaymentSettings" });
            request.Add(objectId);

            var response = Request(request);
            HandleResponse(response);

            // The indexer is used here instead of Get, reading index 0 for the object's settings
            // and index 1 for the global settings. Both use as casts, so either one can be null
            // independently.
            paymentSettings = response[0] as GeneralPaymentObjectSettings;
            globalSettings = response[1] as GeneralPaymentObjectSettings;
        }

        /// <summary>
        /// The settings are added before the object id, the reverse of SetVatTaxObjectSettings, so
        /// the order must be kept per method rather than copied between them.
        /// </summary>
        public void SetPaymentProcessorSettings(GeneralPaymentObjectSettings settings, Guid objectId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetPaymentProcessorSettings" });
            request.Add(settings);
            request.Add(objectId);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// The object id comes first, followed by the settings and then the two flags. Both flags
        /// are always sent, whatever the settings contain.
        /// </summary>
        public void SetVatTaxObjectSettings(Guid objectId, VatTaxSettingsModel settings, bool useDefault, bool useClient)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetVatTaxObjectSettings" });
            request.Add(objectId);
            request.Add(settings);
            request.Add(useDefault);
            request.Add(useClient);

            var response = Request(request);
            HandleResponse(response);
        }
        /// <summary>
        /// This sends the bill generation settings as the only argument of a Set request and reads
        /// no result.
        /// </summary>
        public void SetBillGenerationSettings(BillGenerationSettings settings)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SetBillGenerationSettings" });
            request.Add(settings);

            var response = Request(request);
            HandleResponse(response);
        }

        #endregion

        #region TrustStuff
        /// <summary>
        /// There are no arguments. The as cast returns null if index 0 is not a TrustReplenishment.
        /// </summary>
        public TrustReplenishment GetGlobalTrustReplenishment()
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetGlobalTrustReplenishment", RequestType = RequestType.Get });

            var response = Request(request);
            HandleResponse(response);

            var returnValue = response.Get(0) as TrustReplenishment;
            return returnValue;
        }

        /// <summary>
        /// All three optional parameters are added even when left at their defaults, so the request
        /// always carries four arguments, with trustId as -1 and trustIdList as null if omitted.
        /// </summary>
        public List<TrustAccount> GetTrustAccounts(Guid matterId, int trustId = -1, bool withBalance = true, int[] trustIdList = null)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetTrustAccounts", RequestType = RequestType.Get });
            request.Add(matterId);
            request.Add(trustId);
            request.Add(withBalance);
            request.Add(trustIdList);

            var response = Request(request);
            HandleResponse(response);

            // The array read from index 0 may be null, which is why it is not returned directly.
            var trustAccounts = response.GetArray<TrustAccount>(0);

            var returnValue = new List<TrustAccount>();
            // A null or empty array leaves the new list empty, so callers never receive null. For
            // example, three accounts in the response give a list of three, and none gives an
            // empty list.
            if (trustAccounts != null && trustAccounts.Any())
                returnValue.AddRange(trustAccounts);

            return returnValue;
        }
        #endregion

        /// <summary>
        /// The optional billableId is still added when null. The template comes back through an as
        /// cast.
        /// </summary>
        public InvoiceTemplate GetInvoiceTemplate(Guid? billableId = null)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetInvoiceTemplate", RequestType = RequestType.Get });
            request.Add(billableId);

            var response = Request(request);
            HandleResponse(response);

            var returnValue = response.Get(0) as InvoiceTemplate;
            return returnValue;
        }

        /// <summary>
        /// The remote method name here differs from this method's name, and no arguments are sent.
        /// </summary>
        public QuickBooksSettings GetQuickBooksSettings()
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetQuickBooksSystemSettings", RequestType = RequestType.Get });

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as QuickBooksSettings;
        }
        /// <summary>
        /// There are no arguments, and the result at index 0 is cast with as to
        /// BillingSystemSettings.
        /// </summary>
        public BillingSystemSettings GetBillingSystemSettings()
        {
            var request = GetRequest("Get_GetBillingSystemSettings");

            var response = Request(request);
            HandleResponse(response);

            var returnValue = response.Get(0) as BillingSystemSettings;
            return returnValue;
        }

        /// <summary>
        /// A null matterId is still sent as the single argument.
        /// </summary>
        public ClientPortalSettingsView GetClientPortalSettings(Guid? matterId = null)
        {
            var request = GetRequest("Get_GetClientPortalSettings");
            request.Add(matterId);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as ClientPortalSettingsView;
        }

        /// <summary>
        /// Unlike GetTrustAccounts, the array from GetArray is returned as is, with no null guard,
        /// so callers may receive null.
        /// </summary>
        public ClientPortalUser[] GetPortalUsersForMatter(Guid matterId)
        {
            var request = GetRequest("Get_GetPortalUsersForMatter");
            request.Add(matterId);

            var response = Request(request);
            HandleResponse(response);

            return response.GetArray<ClientPortalUser>(0);
        }

        /// <summary>
        /// serverLevelSave defaults to true and is always sent after the settings object.
        /// </summary>
        public void SetClientPortalSettings(ClientPortalSettings settings, bool serverLevelSave = true)
        {
            var request = GetRequest("Set_SetClientPortalSettings", RequestType.Set);
            request.Add(settings);
            request.Add(serverLevelSave);

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// This is a Set request that returns text. The value at index 0 goes through ParseString.
        /// </summary>
        public string CreateSessionToViewPortal(Guid matterId)
        {
            var request = GetRequest("Set_CreateSessionToViewPortal", RequestType.Set);
            request.Add(matterId);

            var response = Request(request);
            HandleResponse(response);

            var returnValue = response.Get(0).ParseString();
            return returnValue;
        }

        /// <summary>
        /// This is the read counterpart of SetAutoIncrementSettings. It sends no arguments.
        /// </summary>
        public AutoIncrementSettings GetAutoIncrementSettings()
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetAutoIncrementSettings", RequestType = RequestType.Get });

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as AutoIncrementSettings;
        }

        /// <summary>
        /// No arguments are sent, and the model at index 0 is cast with as.
        /// </summary>
        public FileSystemSettingsModel GetFileSystemSystemSettings()
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetFileSystemSystemSettings", RequestType = RequestType.Get });

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as FileSystemSettingsModel;
        }
        #region Licensing
        /// <summary>
        /// The out count is taken from index 1 by direct unboxing before the license is read from
        /// index 0. A null or non-int value at index 1 throws here instead of defaulting.
        /// </summary>
        public PrebillApprovalLicense GetPrebillApprovalLicenseSettings(out int prebillApprovalUsers)
        {
            var request = GetRequest(
                new RequestMethod() { MethodName = "Get_GetPrebillApprovalLicenseSettings", RequestType = RequestType.Get });

            var response = Request(request);

            HandleResponse(response);

            prebillApprovalUsers = (int)response.Get(1);
            return response.Get(0) as PrebillApprovalLicense;
        }

        /// <summary>
        /// Three results are read by position: the license at index 0, active users at 1 and active
        /// prebill users at 2. For example, a response of license, 12 and 4 sets activeUsers to 12
        /// and activePrebillUsers to 4.
        /// </summary>
        public TorlaroLicense GetLicenseSettings(out int activeUsers, out int activePrebillUsers)
        {
            var request = GetRequest(
                new RequestMethod() { MethodName = "Get_GetLicenseSettings", RequestType = RequestType.Get });

            var response = Request(request);

            HandleResponse(response);

            // Both counts use direct int casts, so a missing or differently typed value at index 1
            // or 2 throws.
            activeUsers = (int)response.Get(1);
            activePrebillUsers = (int)response.Get(2);
            return response.Get(0) as TorlaroLicense;
        }

        /// <summary>
        /// The license count and notes are sent in that order, and nothing is read from the
        /// response.
        /// </summary>
        public void UpdateLicenseSettings(int licenseCount, string notes)
        {
            var request = GetRequest(
                new RequestMethod() { MethodName = "Set_UpdateLicenseSettings", RequestType = RequestType.Get }
                );

            request.Add(licenseCount);
            request.Add(notes);

            var response = Request(request);

            HandleResponse(response);
        }
        #endregion Licensing

        #region Settings
        /// <summary>
        /// No arguments are sent, and the whole settings model comes back from index 0 through an
        /// as cast.
        /// </summary>
        public SettingsModel GetSettingsModel()
        {
            var request = GetRequest(
                new RequestMethod() { MethodName = "Get_SettingsModel", RequestType = RequestType.Get });

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as SettingsModel;
        }

        /// <summary>
        /// The key is sent as given, and the id is produced by ParseInteger from the raw value at
        /// index 0.
        /// </summary>
        public int GetSettingIdByKey(string settingKey)
        {
            var request = GetRequest("Get_GetSettingIdByKey");
            request.Add(settingKey);

            var response = Request(request);
            HandleResponse(response);

            int returnValue = response.Get(0).ParseInteger();
            return returnValue;
        }

        #endregion Settings

        /// <summary>
        /// The issue date is sent as a string, not converted with ToIsoString. The optional
        /// accountIds array is added even when null, keeping four arguments.
        /// </summary>
        public InvoiceModel GeneratePossiblePrebillPayoff(Guid invoiceId, string issueDate, decimal balance, int[] accountIds = null)
        {
            var request = GetRequest(new RequestMethod() { RequestType = RequestType.Get, MethodName = "Get_GeneratePossiblePrebillPayoff" });
            request.Add(invoiceId);
            request.Add(issueDate);
            request.Add(balance);
            request.Add(accountIds);

            var response = Request(request);

            HandleResponse(response);

            var invoiceModel = response.Get(0) as InvoiceModel;
            return invoiceModel;
        }

        /// <summary>
        /// The answer at index 0 is converted with ParseBoolean, not a direct cast.
        /// </summary>
        public bool GetInvoiceHasAnyInactiveEntries(Guid invoiceId)
        {
            var request = GetRequest(new RequestMethod() { RequestType = RequestType.Get, MethodName = "Get_GetInvoiceHasAnyInactiveEntries" });
            request.Add(invoiceId);

            var response = Request(request);
            HandleResponse(response);

            bool returnValue = response.Get(0).ParseBoolean();
            return returnValue;
        }

        /// <summary>
        /// isCredit is sent as a flag after the lookup id. The result is cast with as to
        /// PaymentCredit.
        /// </summary>
        public PaymentCredit GetNewPayment(Guid lookupObjectId, bool isCredit)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetNewPayment" });
            request.Add(lookupObjectId);
            request.Add(isCredit);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PaymentCredit;
        }

        /// <summary>
        /// The unallocated payment id and the distributed amount are sent in that order, and the
        /// result is cast to CBObjectData.
        /// </summary>
        public CBObjectData GetPaymentCreditForDistributedUnallocatedPayment(int billingPaymentUnallocatedId, decimal distributedAmount)
        {
            var request = GetRequest("Get_GetPaymentCreditForDistributedUnallocatedPayment");
            request.Add(billingPaymentUnallocatedId);
            request.Add(distributedAmount);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as CBObjectData;
        }

        /// <summary>
        /// Returns a new payment or null if not found
        /// </summary>
        /// <param name="paymentId"></param>
        /// <returns></returns>
        public PaymentCredit GetPayment(Guid? paymentId, int billableObjectField = 0)
        {
            // billableObjectField defaults to 0 and is always added after the possibly null
            // payment id.
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetPayment" });
            request.Add(paymentId);
            request.Add(billableObjectField);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PaymentCredit;
        }

        /// <summary>
        /// Returns a new payment or null if not found
        /// </summary>
        /// <param name="creditId"></param>
        /// <returns></returns>
        public PaymentCredit GetCredit(Guid? creditId, int billableObjectField = 0)
        {
            // This mirrors GetPayment argument for argument, differing only in the remote method
            // name.
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetCredit" });
            request.Add(creditId);
            request.Add(billableObjectField);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PaymentCredit;
        }

        /// <summary>
        /// The filter object is the only argument. GetPaymentTypesDistinct sends the same filter
        /// shape to a different remote method.
        /// </summary>
        public PaymentTypes GetPaymentTypes(PaymentTypesFilter filter)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetPaymentTypes" });
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PaymentTypes;
        }

        /// <summary>
        /// This differs from GetPaymentTypes only in the remote method name and returns the same
        /// PaymentTypes shape.
        /// </summary>
        public PaymentTypes GetPaymentTypesDistinct(PaymentTypesFilter filter)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetPaymentTypesDistinct" });
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PaymentTypes;
        }

        public PaymentCreditDistribution GetPaymentDistribution(Guid distributionId)
        {
            // One distribution id is sent, and the single distribution comes back through an as
            // cast.
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetPaymentDistribution", RequestType = RequestType.Get });
            request.Add(distributionId);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as PaymentCreditDistribution;
        }

        public List<PaymentCreditDistribution> GetConnectedPaymentDistributions(Guid distributionId)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetConnectedPaymentDistributions", RequestType = RequestType.Get });
            request.Add(distributionId);

            var response = Request(request);
            HandleResponse(response);

            // A null array is replaced by an empty one before ToList, so the returned list is
            // never null.
            return (response.GetArray<PaymentCreditDistribution>(0) ?? new PaymentCreditDistribution[] { }).ToList();
        }

        #region Vendors


        public List<VendorViewModel> GetClientsForClientsCenter(APCenterFilter filter, DataTableRequestModel requestModel, out int totalRows)
        {
            // The out parameter is set to zero before any request is made and is overwritten from
            // index 1 once the response has been handled.
            totalRows = 0;
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetClientsForClientsCenter" });
            request.Add(filter);
            request.Add(requestModel);

            var response = Request(request);
            HandleResponse(response);

            var myBillList = new List<VendorViewModel>();
            var billModels = response.GetArray<VendorViewModel>(0);
            // totalRows comes from index 1 through ParseInteger, not from the length of the array
            // at index 0.
            totalRows = response.Get(1).ParseInteger();

            // A null or empty array leaves the list empty, so callers get a list in both cases.
            if (billModels != null && billModels.Length > 0)
                myBillList.AddRange(billModels);

            return myBillList;
        }

        public List<APCenterAtAGlanceModel> GetClientsCenterAtAGlance()
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetClientsCenterAtAGlance" });

            var response = Request(request);
            HandleResponse(response);

            var myBillList = new List<APCenterAtAGlanceModel>();
            // The at-a-glance rows are read from index 0 and copied into a new list only when the
            // array is non-null and non-empty.
            var atAGlanceModels = response.GetArray<APCenterAtAGlanceModel>(0);

            if (atAGlanceModels != null && atAGlanceModels.Length > 0)
                myBillList.AddRange(atAGlanceModels);

            return myBillList;
        }

        #endregion
        #region Refund
        public Refund GetNewRefund(Guid lookupObjectId)
        {
            // Only the lookup object id is sent. The result is cast with as to Refund.
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetNewRefund" });
            request.Add(lookupObjectId);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as Refund;
        }
        public Refund GetRefund(Guid? refundId, int billableObjectField = 0)
        {
            // The refund id may be null. billableObjectField defaults to 0 and is always added
            // second.
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetRefund" });
            request.Add(refundId);
            request.Add(billableObjectField);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as Refund;
        }
        #endregion

        #region VendorBillRefund
        public VendorBillRefund GetNewVendorBillRefund(Guid lookupObjectId)
        {
            // This sends the lookup id and casts the result at index 0 to VendorBillRefund.
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetNewVendorBillRefund" });
            request.Add(lookupObjectId);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as VendorBillRefund;
        }
        public VendorBillRefund GetVendorBillRefund(Guid? refundId)
        {
            // The nullable refund id is the single argument, and there is no billableObjectField
            // as there is in GetRefund.
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetVendorBillRefund" });
            request.Add(refundId);

            var response = Request(request);
            HandleResponse(response);

            return response.Get(0) as VendorBillRefund;
        }
        #endregion refund

        public List<InvoiceEntryAggregate> GetInvoiceEntryAggregates(Guid invoiceId)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetInvoiceEntryAggregates", RequestType = RequestType.Get });
            request.Add(invoiceId);

            var response = Request(request);
            HandleResponse(response);

            // The array may be null, so it is copied into a fresh list rather than returned
            // directly.
            var aggregates = response.GetArray<InvoiceEntryAggregate>(0);

            var returnValue = new List<InvoiceEntryAggregate>();
            // Null and empty arrays both leave the list empty, so the method returns a list in
            // every case.
            if (aggregates != null && aggregates.Any())
                returnValue.AddRange(aggregates);

            return returnValue;
        }

        public decimal GetTaxPercentageOfInvoiceTotal(Guid invoiceId)
        {
            var request = GetRequest("Get_GetTaxPercentageOfInvoiceTotal");
            request.Add(invoiceId);

            var response = Request(request);
            HandleResponse(response);

            // The percentage is produced by ParseDecimal from the raw value at index 0.
            var returnValue = response.Get(0).ParseDecimal();
            return returnValue;
        }

        #region Prebills - Aggregate Totals
        public Dictionary<Guid, decimal> GetTotalAllocatedByBillingCodeAndUser(Guid billableId)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetTotalAllocatedByBillingCodeAndUser", RequestType = RequestType.Get });
            request.Add(billableId);

            var response = Request(request);
            HandleResponse(response);

            // The totals arrive as NameGuidType pairs, with the Guid as the key and the amount
            // carried as text in Name.
            var guids = response.GetArray<NameGuidType>(0);

            if (guids != null && guids.Any())
            {
                Dictionary<Guid, decimal> totalAllocatedByBillingCodeAndUser = new Dictionary<Guid, decimal>();
                for (int i = 0; i < guids.Length; i++)
                {
                    // Name is cast to string and parsed with ParseDecimal. For example, an item
                    // with Name "250.75" stores 250.75 under its GuidId.
                    decimal value = ((string)guids[i].Name).ParseDecimal();
                    // Dictionary.Add throws ArgumentException if two items share a GuidId, so keys
                    // in the response must be distinct.
                    totalAllocatedByBillingCodeAndUser.Add(guids[i].GuidId, value);
                }
                return totalAllocatedByBillingCodeAndUser;
            }

            // A null or empty array gives an empty dictionary, so the method never returns null.
            return new Dictionary<Guid, decimal>();
        }

        public Dictionary<Guid, decimal> GetTotalTaxAllocatedByTaxItem(Guid billableId)
        {
            var request = GetRequest(new RequestMethod() { MethodName = "Get_GetTotalTaxAllocatedByTaxItem", RequestType = RequestType.Get });
            request.Add(billableId);

            var response = Request(request);
            HandleResponse(response);

            // The tax totals use the same NameGuidType layout as
            // GetTotalAllocatedByBillingCodeAndUser, keyed by Guid with the amount as text in
            // Name.
            var guids = response.GetArray<NameGuidType>(0);

            if (guids != null && guids.Any())
            {
                Dictionary<Guid, decimal> totalAllocatedByBillingCodeAndUser = new Dictionary<Guid, decimal>();
                for (int i = 0; i < guids.Length; i++)
                {
                    // Each Name is cast to string and parsed with ParseDecimal. A repeated GuidId
                    // makes the following Add throw.
                    decimal value = ((string)guids[i].Name).ParseDecimal();
                    totalAllocatedByBillingCodeAndUser.Add(guids[i].GuidId, value);
                }
                return totalAllocatedByBillingCodeAndUser;
            }

            return new Dictionary<Guid, decimal>();
        }
        #endregion
    }
}

/*
 * Wraps calls to remote service methods, each named by a string such as "Get_GetColors" and, where
 * given, tagged with a Get, Set or Run request type. Every method follows the same path:
 * GetRequest builds the request, Add appends the arguments one at a time, Request sends it, and
 * HandleResponse receives the reply before any result is read. Results are then pulled from
 * numbered response slots with GetArray, Get, the indexer and the Parse helpers. The topics
 * covered include system settings and logs, payments and refunds, trust transactions, ledgers,
 * lookups, users and timekeepers, AR reports, statements, bill generation, bulk email and time and
 * expense entries.
 */
using MesaUtilities;
using InvoiceModels = MesaUtilities.InvoiceModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Web;
using Models;
using Newtonsoft.Json;
using RestSharp;
using Mesa;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        /// <summary>
        /// Converts each enum key to its name string with ToString and delegates to the
        /// string-array overload. A null or empty list returns an empty array without any remote
        /// call, so callers can pass nothing and still iterate the result.
        /// </summary>
        public MesaUtilities.Setting[] GetSystemSettingsWithDetails(List<MesaSysSettingsKeys> settingKeys)
        {
            if (settingKeys != null && settingKeys.Count > 0)
            {
                var keys = settingKeys.Select(x => x.ToString()).ToArray();
                return GetSystemSettingsWithDetails(keys);
            }
            return new MesaUtilities.Setting[0];
        }
        /// <summary>
        /// Sends the whole key array as a single argument and reads slot 0 as a Setting array. This
        /// overload has no empty check, so a null or empty array still goes out as a request.
        /// </summary>
        public MesaUtilities.Setting[] GetSystemSettingsWithDetails(string[] settingKeys)
        {
            var restRequest = GetRequest("Get_GetSystemSettingsWithDetails");
            restRequest.Add(settingKeys);
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<MesaUtilities.Setting>(0);
        }

        /// <summary>
        /// Sends the paging model, then the start date, then the end date; the dates pass through
        /// as strings unchecked. Slot 0 is cast with as, so a slot holding another type yields null
        /// rather than an exception.
        /// </summary>
        public MesaUtilities.SystemLogModel GetSystemLogs(DataTableRequestModel request, string startDate, string endDate)
        {
            var restRequest = GetRequest("Get_GetSystemLogsForView");
            restRequest.Add(request);
            restRequest.Add(startDate);
            restRequest.Add(endDate);
            var response = Request(restRequest);
            HandleResponse(response);
            return response[0] as SystemLogModel;
        }

        /// <summary>
        /// Sends the key/value collection as one Set request; nothing is read back, so the only
        /// outcome the caller sees is whatever HandleResponse does with the reply.
        /// </summary>
        public void SaveSystemSettings(CBKeyValuePairCollection settingsToSave)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Set_SaveSystemSettings", RequestType = RequestType.Set });
            restRequest.Add(settingsToSave);
            var response = Request(restRequest);
            HandleResponse(response);
        }

        /// <summary>
        /// The list is copied to an array before sending, so a null list makes ToArray throw
        /// ArgumentNullException before any request goes out.
        /// </summary>
        public void SaveVariableInterestRates(List<VariableInterestRates> variableInterestRates)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Set_SaveVariableInterestRates", RequestType = RequestType.Set });
            restRequest.Add(variableInterestRates.ToArray());
            var response = Request(restRequest);
            HandleResponse(response);
        }
        /// <summary>
        /// Deletes by integer id through a Set request; no result is read from the reply.
        /// </summary>
        public void DeleteVariableInterestRate(int id)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Set_DeleteVariableInterestRate", RequestType = RequestType.Set });
            restRequest.Add(id);
            var response = Request(restRequest);
            HandleResponse(response);
        }

        /// <summary>
        /// The four arguments are sent in signature order; replaceValueAtDestination defaults to
        /// false but is always sent, so the argument count is always four. Slot 0 is cast to
        /// MultiResultMessage and becomes null if it holds another type.
        /// </summary>
        public MultiResultMessage CopyFieldValue(int objectType, int sourceFieldValue, int destinationFieldValue, bool replaceValueAtDestination = false)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Set_CopyFieldValue", RequestType = RequestType.Set });
            restRequest.Add(objectType);
            restRequest.Add(sourceFieldValue);
            restRequest.Add(destinationFieldValue);
            restRequest.Add(replaceValueAtDestination);
            var response = Request(restRequest);
            HandleResponse(response);
            return response[0] as MultiResultMessage;
        }

        /// <summary>
        /// originationFieldsString is forwarded as one opaque string; it is neither parsed nor
        /// checked here.
        /// </summary>
        public MultiResultMessage SetOrigination(string originationFieldsString, bool replaceValueAtOriginator)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Set_SetOrigination", RequestType = RequestType.Set });
            restRequest.Add(originationFieldsString);
            restRequest.Add(replaceValueAtOriginator);
            var response = Request(restRequest);
            HandleResponse(response);
            return response[0] as MultiResultMessage;
        }

        public Guid SavePaymentCredit(PaymentCredit pcObject, bool unlockUnallocation, bool fromPaymentProcessor, out string errorMsg)
        {
            // Gives the out parameter a value before the request is built, so it is assigned on
            // every path that returns normally.
            errorMsg = String.Empty;
            var restRequest = GetRequest(new RequestMethod { MethodName = "Set_SavePaymentCredit", RequestType = RequestType.Set });
            restRequest.Add(pcObject);
            restRequest.Add(unlockUnallocation);
            restRequest.Add(fromPaymentProcessor);
            var response = Request(restRequest);
            HandleResponse(response);
            // The reply carries two slots: slot 0 is the saved id parsed as a Guid and slot 1 is
            // the message text, read only after HandleResponse.
            var id = response.Get(0).ParseGuid();
            errorMsg = response.Get(1).ParseString();

            return id;
        }

        /// <summary>
        /// Sends the payment object and the unlock flag as two Set arguments; no result is read.
        /// </summary>
        public void SavePaymentUnallocatedByPayment(PaymentCredit pcObject, bool unlockUnallocation)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Set_SavePaymentUnallocatedByPayment", RequestType = RequestType.Set });
            restRequest.Add(pcObject);
            restRequest.Add(unlockUnallocation);
            var response = Request(restRequest);
            HandleResponse(response);
        }

        /// <summary>
        /// allowTrustOverdraw and onlyValidate default to false but are always appended, keeping
        /// four positional arguments. Slot 0 is cast to CBObjectData, null if it holds another
        /// type.
        /// </summary>
        public CBObjectData SaveTrustTransaction(MesaUtilities.AccountTransaction transaction, string notes, bool allowTrustOverdraw = false, bool onlyValidate = false)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Set_SaveTrustTransaction", RequestType = RequestType.Set });
            restRequest.Add(transaction);
            restRequest.Add(notes);
            restRequest.Add(allowTrustOverdraw);
            restRequest.Add(onlyValidate);
            var response = Request(restRequest);
            HandleResponse(response);
            return response.Get(0) as CBObjectData;
        }

        /// <summary>
        /// The check number and notes default to empty strings and are still sent, so the request
        /// always carries four arguments in this order; slot 0 is returned as a Guid.
        /// </summary>
        public Guid SaveTrustTransactionCheck(MesaUtilities.AccountTransaction transaction, bool canSaveCheckNumber = false, string checkNumber = "", string notes = "")
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Set_SaveTrustTransactionCheck", RequestType = RequestType.Set });
            restRequest.Add(transaction);
            restRequest.Add(canSaveCheckNumber);
            restRequest.Add(checkNumber);
            restRequest.Add(notes);
            var response = Request(restRequest);
            HandleResponse(response);
            return response.Get(0).ParseGuid();
        }

        public Refund SaveRefund(Refund refund, bool onlyValidate, out string errorMsg, bool doNotSaveCheck = false)
        {
            // Assigned before anything else so the out parameter has a value before the request is
            // made.
            errorMsg = string.Empty;

            CBAPIRequest restRequest = GetRequest(new RequestMethod { MethodName = "Set_SaveRefund", RequestType = RequestType.Set });
            restRequest.Add(refund);
            restRequest.Add(onlyValidate);
            restRequest.Add(doNotSaveCheck);

            CBAPIResponse response = Request(restRequest);
            HandleResponse(response);

            // Same two-slot reply as SavePaymentCredit: slot 0 is cast to Refund with as, slot 1
            // is parsed as the message string.
            var newRefund = response.Get(0) as Refund;
            errorMsg = response.Get(1).ParseString();

            return newRefund;
        }

        /// <summary>
        /// Sends the whole NavBar array as a single argument; no result is read.
        /// </summary>
        public void Set_updateNavBar(NavBar[] navBar)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Set_updateNavBar", RequestType = RequestType.Set });
            restRequest.Add(navBar);
            CBAPIResponse response = Request(restRequest);
            HandleResponse(response);
        }
        /// <summary>
        /// The id array goes out as one argument rather than one argument per id.
        /// </summary>
        public void Set_deleteNavBar(int[] id)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Set_deleteNavBar", RequestType = RequestType.Set });
            restRequest.Add(id);
            CBAPIResponse response = Request(restRequest);
            HandleResponse(response);
        }

        /// <summary>
        /// Five arguments in signature order; sortColumn and ascdesc are forwarded as strings with
        /// no checks here. Slot 0 is read as a Ledger array.
        /// </summary>
        public Ledger[] GetMatterLedgerSettings(Guid billableId, string sortColumn, string ascdesc, bool showPreBills, bool onlyOpenItems)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Get_GetMatterLedgerSettings" });
            restRequest.Add(billableId);
            restRequest.Add(sortColumn);
            restRequest.Add(ascdesc);
            restRequest.Add(showPreBills);
            restRequest.Add(onlyOpenItems);
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<Ledger>(0);
        }

        /// <summary>
        /// filter defaults to null and is appended even then, so its positional slot exists whether
        /// or not a filter is given.
        /// </summary>
        public Ledger[] GetClientLedgerSettings(Guid clientId, string sortColumn, string ascdesc, bool showPreBills, bool onlyOpenItems = false, MesaUtilities.InvoiceModels.ClientStatementFilterModel filter = null)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Get_GetClientLedgerSettings" });
            restRequest.Add(clientId);
            restRequest.Add(sortColumn);
            restRequest.Add(ascdesc);
            restRequest.Add(showPreBills);
            restRequest.Add(onlyOpenItems);
            restRequest.Add(filter);
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<Ledger>(0);
        }

        /// <summary>
        /// Takes no arguments; slot 0 is read as a NavBarSettingsModel array.
        /// </summary>
        public NavBarSettingsModel[] NavBarSettings()
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Get_NavBarSettings" });
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<NavBarSettingsModel>(0);
        }
        /// <summary>
        /// Uses the name-plus-RequestType overload of GetRequest with RequestType.Run and returns
        /// slot 0 parsed as a Guid.
        /// </summary>
        public Guid RepopulateBillingNoWait()
        {
            var restRequest = GetRequest("Run_RepopulateBillingNoWait", RequestType.Run);
            var response = Request(restRequest);
            HandleResponse(response);
            return response[0].ParseGuid();
        }

        /// <summary>
        /// Same Run pattern as RepopulateBillingNoWait: no arguments, and slot 0 parsed as a Guid
        /// is the result.
        /// </summary>
        public Guid DeleteDuplicateActivitiesNoWait()
        {
            var restRequest = GetRequest("Run_DeleteDuplicateActivitiesNoWait", RequestType.Run);
            var response = Request(restRequest);
            HandleResponse(response);
            return response[0].ParseGuid();
        }

        /// <summary>
        /// Builds the request from a RequestMethod with only MethodName set, sends no arguments and
        /// reads slot 0 as key/value pairs.
        /// </summary>
        public CBKeyValuePair[] displayObjectTypes()
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Get_displayObjectType" });
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }
        /// <summary>
        /// ObjectType is appended before SubType; swapping the two Add calls would swap their
        /// meaning on the remote side.
        /// </summary>
        public CBKeyValuePair[] displayObjectNames(int ObjectType, int SubType)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Get_displayObjectName" });
            restRequest.Add(ObjectType);
            restRequest.Add(SubType);
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// No arguments; slot 0 read as key/value pairs.
        /// </summary>
        public CBKeyValuePair[] getdropdown()
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Get_getdropdown" });
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// ObjectType first, BulkType second, then slot 0 read as key/value pairs.
        /// </summary>
        public CBKeyValuePair[] displayItemTypes(int ObjectType, int BulkType)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Get_displayItemType" });
            restRequest.Add(ObjectType);
            restRequest.Add(BulkType);
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Uses the plain string overload of GetRequest and sends no arguments.
        /// </summary>
        public CBKeyValuePair[] GetChartableObjectTypes()
        {
            var restRequest = GetRequest("Get_GetChartableObjectTypes");
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Same shape as GetChartableObjectTypes: no arguments, key/value pairs from slot 0.
        /// </summary>
        public CBKeyValuePair[] DisplayWidgetCreators()
        {
            var restRequest = GetRequest("Get_DisplayWidgetCreators");
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Sends the web form model as one Set argument and returns one save result per entry in
        /// slot 0's array.
        /// </summary>
        public WebFormObjectSaveResult[] SubmitWebForm(WebFormModel model)
        {
            var restRequest = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SubmitWebForm" });
            restRequest.Add(model);
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<WebFormObjectSaveResult>(0);
        }

        /// <summary>
        /// Sends the object id then the item type; slot 0 is cast to NameGuidType and becomes null
        /// if it holds another type.
        /// </summary>
        public NameGuidType GetLookupValue(Guid objectId, int itemType)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Get_GetLookupValue", RequestType = RequestType.Get });
            restRequest.Add(objectId);
            restRequest.Add(itemType);
            var response = Request(restRequest);
            HandleResponse(response);
            return response[0] as NameGuidType;
        }

        /// <summary>
        /// Five arguments in signature order, with the HTML and base URL passed as plain strings;
        /// the returned value is slot 0 parsed as a Guid.
        /// </summary>
        public Guid GenerateInvoiceDocumentAttachment(Guid invoiceId, string fileName, string htmlString, string baseUrl, int lookupFieldToSet)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Set_GenerateInvoiceDocumentAttachment", RequestType = RequestType.Set });
            restRequest.Add(invoiceId);
            restRequest.Add(fileName);
            restRequest.Add(htmlString);
            restRequest.Add(baseUrl);
            restRequest.Add(lookupFieldToSet);

            var response = Request(restRequest);
            HandleResponse(response);
            var docGuid = response[0].ParseGuid();
            return docGuid;
        }

        /// <summary>
        /// invoiceStyle defaults to "Consolidated File" and is always sent as the fifth argument;
        /// no result is read from the reply.
        /// </summary>
        public void MergeDocumentAttachmentsNoWait(Guid attachmentResultSet, Guid statusId, string resultRegistryKey, string resultRegistrySubKey, string invoiceStyle = "Consolidated File")
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Set_MergeDocumentAttachmentsNoWait", RequestType = RequestType.Set });
            restRequest.Add(attachmentResultSet);
            restRequest.Add(statusId);
            restRequest.Add(resultRegistryKey);
            restRequest.Add(resultRegistrySubKey);
            restRequest.Add(invoiceStyle);
            var response = Request(restRequest);
            HandleResponse(response);
        }

        /// <summary>
        /// Sends the result-set id and registry key, then returns slot 0 parsed as a Guid.
        /// </summary>
        public Guid CreateDocumentAttachment(Guid attachmentResultSet, string resultRegistryKey)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Set_CreateDocumentAttachment", RequestType = RequestType.Set });
            restRequest.Add(attachmentResultSet);
            restRequest.Add(resultRegistryKey);
            var response = Request(restRequest);
            HandleResponse(response);
            var docGuid = response[0].ParseGuid();
            return docGuid;
        }

        /// <summary>
        /// withDetails defaults to false but is always appended, so the request always carries one
        /// argument.
        /// </summary>
        public ActiveUserListViewModel[] GetActiveUsers(bool withDetails = false)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Get_GetActiveUsers" });
            restRequest.Add(withDetails);
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<ActiveUserListViewModel>(0);
        }

        /// <summary>
        /// No arguments; slot 0 is read as key/value pairs.
        /// </summary>
        public CBKeyValuePair[] GetActiveTimekeepers()
        {
            var restRequest = GetRequest("Get_GetActiveTimekeepers");
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// groupId defaults to null and is appended even then, keeping one positional argument.
        /// </summary>
        public CBKeyValuePair[] GetGrouplessTimekeepers(Guid? groupId = null)
        {
            var restRequest = GetRequest("Get_GetGrouplessTimekeepers");
            restRequest.Add(groupId);
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// The filter object is sent whole; slot 0 is cast to ARReportPartialData, null if it holds
        /// another type.
        /// </summary>
        public ARReportPartialData FilterARReportData(ARReportFilter filterData)
        {
            var restRequest = GetRequest("Get_FilterARReportData");
            restRequest.Add(filterData);
            var response = Request(restRequest);
            HandleResponse(response);
            return response[0] as ARReportPartialData;
        }

        /// <summary>
        /// startIndex and pageSize are passed through without range checks; endDate stays a string,
        /// and the six arguments keep signature order.
        /// </summary>
        public ARReportPartialData GetARReportData(string resultSetId, int startIndex, int pageSize, int paymentClientType, string viewMode, string endDate)
        {
            var restRequest = GetRequest("Get_GetARReportData");
            restRequest.Add(resultSetId);
            restRequest.Add(startIndex);
            restRequest.Add(pageSize);
            restRequest.Add(paymentClientType);
            restRequest.Add(viewMode);
            restRequest.Add(endDate);
            var response = Request(restRequest);
            HandleResponse(response);
            return response[0] as ARReportPartialData;
        }

        /// <summary>
        /// Built from a RequestMethod with only MethodName set; roleId is the single argument.
        /// </summary>
        public CBUser[] GetActiveUsersInGroup(int roleId)
        {
            var restRequest = GetRequest( new RequestMethod { MethodName = "Get_GetActiveUsersInGroup" });
            restRequest.Add(roleId);
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<CBUser>(0);
        }

        /// <summary>
        /// No arguments; slot 0 read as a CBUser array.
        /// </summary>
        public CBUser[] GetUsersAndGroups()
        {
            var restRequest = GetRequest("Get_GetUsersAndGroups");
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<CBUser>(0);
        }

        /// <summary>
        /// No arguments; slot 0 read as a CBColor array.
        /// </summary>
        public CBColor[] GetColors()
        {
            var restRequest = GetRequest("Get_GetColors");
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<CBColor>(0);
        }

        public List<string> GetDropDownValuesForField(int objectType, int itemType)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Crm_GetDropdownFieldValues" });
            restRequest.Add(objectType);
            restRequest.Add(itemType);
            var response = Request(restRequest);
            HandleResponse(response);
            // A null slot becomes an empty list, so callers always get a list they can enumerate.
            var values = response.GetArray<string>(0);
            if (values == null) return new List<string>();
            return values.ToList();
        }

        /// <summary>
        /// Sends the user id and returns slot 0 parsed as a boolean.
        /// </summary>
        public bool IsUserAdmin(Guid userId)
        {
            var restRequest = GetRequest("Get_IsUserAdmin");
            restRequest.Add(userId);
            var response = Request(restRequest);
            HandleResponse(response);
            return response[0].ParseBoolean();
        }


        public Guid GetStatementsByDate(string dateStart, string dateEnd, out int rowCount)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Get_GetStatementsByDate", RequestType = RequestType.Get });
            restRequest.Add(dateStart);
            restRequest.Add(dateEnd);
            var response = Request(restRequest);
            HandleResponse(response);

            // The row count is in slot 1 and the Guid in slot 0; both are read only after
            // HandleResponse.
            rowCount = response[1].ParseInteger();
            return response[0].ParseGuid();
        }

        /// <summary>
        /// Same two-slot reply as GetStatementsByDate, with minPaymentDate and an integer
        /// sortColumn added after the two dates.
        /// </summary>
        public Guid FilterStatements(string dateStart, string dateEnd, string minPaymentDate, int sortColumn, out int rowCount)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Get_FilterStatements", RequestType = RequestType.Get });
            restRequest.Add(dateStart);
            restRequest.Add(dateEnd);
            restRequest.Add(minPaymentDate);
            restRequest.Add(sortColumn);
            var response = Request(restRequest);
            HandleResponse(response);

            rowCount = response[1].ParseInteger();
            return response[0].ParseGuid();
        }

        /// <summary>
        /// No arguments; slot 0 is parsed as the path string.
        /// </summary>
        public string GetLedesFileLocationPath()
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Get_LedesFileLocationPath", RequestType = RequestType.Get });
            var response = Request(restRequest);
            HandleResponse(response);
            return response[0].ParseString();
        }

        /// <summary>
        /// The settings object is sent whole as the third argument; slot 0 parsed as a Guid is
        /// returned.
        /// </summary>
        public Guid GenerateBillsNoWait(Guid resultsId, Guid invoiceResultsId, BillingSettings settings)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod { MethodName = "Run_GenerateBillsNoWait", RequestType = RequestType.Run });
            restRequest.Add(resultsId);
            restRequest.Add(invoiceResultsId);
            restRequest.Add(settings);

            CBAPIResponse response = Request(restRequest);
            HandleResponse(response);
            return response[0].ParseGuid();

        }

        public Guid GenerateConsolidatedBill(Guid resultsId, List<InvoicesToConsolidate> bills,
            String issueDate, bool isPosted, String status, ref bool success, ref string errMessage)
        {
            // The outcome reaches the caller through the ref parameters as well as the returned
            // id.
            CBAPIRequest restRequest = GetRequest(new RequestMethod { MethodName = "Set_GenerateConsolidatedBill", RequestType = RequestType.Set });

            restRequest.Add(resultsId);
            // The bills list is copied to an array, so a null list throws ArgumentNullException
            // before the request is sent.
            restRequest.Add(bills.ToArray());
            restRequest.Add(issueDate);
            restRequest.Add(isPosted);
            restRequest.Add(status);

            CBAPIResponse response = Request(restRequest);

            // Slot 1 is parsed as the success flag and slot 2 as the error message, both read
            // straight from the response; slot 0 supplies the returned Guid.
            success = response.Get(1).ParseBoolean();
            errMessage = response.Get(2).ParseString();

            return response[0].ParseGuid();
        }

        public Guid GeneratePrebillPreview(Guid resultsId, List<GridColumn> additionalFields, List<GridColumn> moreFieldIds, BillingSettings settings)
        {
            // Both GridColumn lists are copied to arrays below, so each must be non-null.
            CBAPIRequest restRequest = GetRequest(new RequestMethod { MethodName = "Run_GeneratePrebillPreview", RequestType = RequestType.Run });

            restRequest.Add(resultsId);
            restRequest.Add(additionalFields.ToArray());
            restRequest.Add(moreFieldIds.ToArray());
            restRequest.Add(settings);

            CBAPIResponse response = Request(restRequest);
            HandleResponse(response);

            return response.Get(0).ParseGuid();
        }

        /// <summary>
        /// Slot 0 is cast to InvoiceModel and becomes null if it holds another type.
        /// </summary>
        public InvoiceModels.InvoiceModel RetrievePrebillPreview(Guid resultsId)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod { MethodName = "Get_RetrievePrebillPreview", RequestType = RequestType.Get });
            restRequest.Add(resultsId);

            CBAPIResponse response = Request(restRequest);
            HandleResponse(response);

            return response.Get(0) as InvoiceModels.InvoiceModel;
        }

        /// <summary>
        /// Five arguments in signature order; slot 0 parsed as a Guid is returned.
        /// </summary>
        public Guid EmailInvoicesInBulk(Guid resultsId, int templateId, int clientFieldForBillableObject, string emailFromAddress, string emailFromName)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod { MethodName = "Run_EmailInvoicesInBulk", RequestType = RequestType.Run });

            restRequest.Add(resultsId);
            restRequest.Add(templateId);
            restRequest.Add(clientFieldForBillableObject);
            restRequest.Add(emailFromAddress);
            restRequest.Add(emailFromName);

            CBAPIResponse response = Request(restRequest);
            HandleResponse(response);

            return response[0].ParseGuid();
        }

        /// <summary>
        /// objectType is appended last, after the sender fields, unlike its place in the signature;
        /// it travels as the sixth argument, so reordering these Add calls changes what the remote
        /// side receives. allFields is copied to an array and must be non-null.
        /// </summary>
        public Guid EmailMergeInBulk(Guid resultsId, int templateId, List<string> allFields, int objectType, string emailFromAddress, string emailFromName)
        {
            CBAPIRequest restRequest = GetRequest(new RequestMethod { MethodName = "Run_EmailMergeInBulk", RequestType = RequestType.Run });

            restRequest.Add(resultsId);
            restRequest.Add(templateId);
            restRequest.Add(allFields.ToArray());
            restRequest.Add(emailFromAddress);
            restRequest.Add(emailFromName);
            restRequest.Add(objectType);

            CBAPIResponse response = Request(restRequest);
            HandleResponse(response);

            return response[0].ParseGuid();
        }

        /// <summary>
        /// The entry strings go out as a single array argument; slot 0 is read as key/value pairs.
        /// </summary>
        public CBKeyValuePair[] GetTimeExpenseEntryRateSources(string[] entries)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Crm_GetTimeExpenseEntryRateSources", RequestType = RequestType.Get });
            restRequest.Add(entries);
            var response = Request(restRequest);
            HandleResponse(response);
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// objectId is sent second and productId third, the reverse of the signature. objectId
        /// defaults to Guid.Empty through new Guid() and entryDate to an empty string, and both are
        /// always sent.
        /// </summary>
        public InvoiceModels.TimeExpenseAdditionalInfo GetTimeExpenseAddlInfo(Guid userId, Guid productId, Guid objectId = new Guid(), string entryDate = "")
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Crm_GetTimeExpenseAddlInfo", RequestType = RequestType.Get });
            restRequest.Add(userId);
            restRequest.Add(objectId);
            restRequest.Add(productId);
            restRequest.Add(entryDate);

            var response = Request(restRequest);
            HandleResponse(response);
            return response[0] as InvoiceModels.TimeExpenseAdditionalInfo;
        }

        /// <summary>
        /// Slot 0 holds timekeepers and slot 1 holds groups; each null slot becomes an empty list,
        /// so both out parameters are non-null whenever the method returns.
        /// </summary>
        public void GetAllTimekeepersAndGroups(bool defaultRate, out List<UserOrGroupWithRate> timekeepers, out List<UserOrGroupWithRate> groups)
        {
            var restRequest = GetRequest("Get_GetAllTimekeepersAndGroups");
            restRequest.Add(defaultRate);
            var response = Request(restRequest);
            HandleResponse(response);


            // Gives groups an empty list up front; it is reassigned below on both branches.
            groups = new List<UserOrGroupWithRate>();
            var timekeeperArray = response.GetArray<UserOrGroupWithRate>(0);
            if (timekeeperArray == null)
            {
                timekeepers = new List<UserOrGroupWithRate>();
            }
            else
            {
                timekeepers = timekeeperArray.ToList();
            }

            var groupArray = response.GetArray<UserOrGroupWithRate>(1);
            if (groupArray == null)
            {
                groups = new List<UserOrGroupWithRate>();
            }
            else
            {
                groups = groupArray.ToList();
            }

        }

        /// <summary>
        /// Sends the entry model whole; a null slot 0 becomes an empty list, so an empty result and
        /// a missing result look the same to the caller.
        /// </summary>
        public List<string> ValidateTimeExpenseForm(InvoiceModels.TimeExpense timeExpenseEntry)
        {
            var restRequest = GetRequest("Crm_ValidateTimeExpense");
            restRequest.Add(timeExpenseEntry);
            var response = Request(restRequest);
            HandleResponse(response);
            var values = response.GetArray<string>(0);
            if (values == null) return new List<string>();
            return values.ToList();
        }

        /// <summary>
        /// Deletes by integer id through a Set request; no result is read.
        /// </summary>
        public void DeletePaymentUnallocated(int unallocatedId)
        {
            var restRequest = GetRequest("Set_DeletePaymentUnallocated", RequestType.Set);
            restRequest.Add(unallocatedId);
            var response = Request(restRequest);
            HandleResponse(response);
        }

        /// <summary>
        /// Sends plaidId and returns slot 0 parsed as an integer.
        /// </summary>
        public int GetNumDaysFirstConnect(int plaidId)
        {
            CBAPIRequest restRequest = GetRequest("Get_NumDaysFirstConnect", RequestType.Get);
            restRequest.Add(plaidId);
            CBAPIResponse response = Request(restRequest);
            HandleResponse(response);
            return response[0].ParseInteger();
        }

        /// <summary>
        /// Sends plaidId through a Set request; no result is read.
        /// </summary>
        public void UpdatePlaidAccount(int plaidId)
        {
            CBAPIRequest restRequest = GetRequest("Set_UpdatePlaidAccount", RequestType.Set);
            restRequest.Add(plaidId);
            CBAPIResponse response = Request(restRequest);
            HandleResponse(response);
        }

        /// <summary>
        /// plaidTransactionId defaults to an empty string and is always sent as the third argument;
        /// slot 0 is cast to TimeExpense.
        /// </summary>
        public InvoiceModels.TimeExpense GetTimeExpenseModel(Guid timeExpenseId, Guid linkedObjectId, string plaidTransactionId = "")
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Crm_GetTimeExpenseModel", RequestType = RequestType.Get });
            restRequest.Add(timeExpenseId);
            restRequest.Add(linkedObjectId);
            restRequest.Add(plaidTransactionId);
            var response = Request(restRequest);
            HandleResponse(response);
            return response[0] as InvoiceModels.TimeExpense;
        }

        /// <summary>
        /// Nine arguments go out in signature order, the enum rateType included as given.
        /// isClassTime and hasTimekeeperChanged default to true but are always sent. Slot 0 is cast
        /// to CBObjectData, null if it holds another type.
        /// </summary>
        public CBObjectData SaveTimeExpense(Guid entryId, CBKeyValuePairCollection fieldChanges, Guid linkedObjectId, bool startTimer, InvoiceModels.BillingRateTypes rateType, Guid sourceRateTableId, string plaidTransactionId, bool isClassTime = true, bool hasTimekeeperChanged = true)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Crm_SaveTimeExpense", RequestType = RequestType.Set });
            restRequest.Add(entryId);
            restRequest.Add(fieldChanges);
            restRequest.Add(linkedObjectId);
            restRequest.Add(startTimer);
            restRequest.Add(rateType);
            restRequest.Add(sourceRateTableId);
            restRequest.Add(plaidTransactionId);
            restRequest.Add(isClassTime);
            restRequest.Add(hasTimekeeperChanged);

            var response = Request(restRequest);
            HandleResponse(response);
            return response[0] as CBObjectData;
        }

        /// <summary>
        /// Three arguments in signature order; no result is read.
        /// </summary>
        public void UpdateLinkedObject(Guid objectId, Guid linkedObjectId, int objectTypeId)
        {
            var restRequest = GetRequest(new RequestMethod { MethodName = "Crm_UpdateLinkedObject", RequestType = RequestType.Set });
            restRequest.Add(objectId);
            restRequest.Add(linkedObjectId);
            restRequest.Add(objectTypeId);
            var response = Request(restRequest);
            HandleResponse(response);
        }

        /// <summary>
        /// Sends the invoice id and returns slot 0 as the number string.
        /// </summary>
        public String SetInvoiceAutoNumber(Guid invoiceId)
        {
            var restRequest = GetRequest("Set_SetInvoiceAutoNumber", RequestType.Set);
            restRequest.Add(invoiceId);
            var response = Request(restRequest);
            HandleResponse(response);
            return response[0].ParseString();
        }

        /// <summary>
        /// The list is copied to an array, so a null list throws ArgumentNullException.
        /// recalcPayments defaults to true and unlockUnallocation to false, and both are always
        /// sent.
        /// </summary>
        public void SavePaymentsUnallocated(List<PaymentUnallocated> unallocateds,
            bool recalcPayments = true, bool unlockUnallocation = false)
        {
            var restRequest = GetRequest("Crm_SavePaymentsUnallocated", RequestType.Set);
            restRequest.Add(unallocateds.ToArray());
            restRequest.Add(recalcPayments);
            restRequest.Add(unlockUnallocation);
            var response = Request(restRequest);
            HandleResponse(response);

        }

        /// <summary>
        /// All three ids are nullable and are appended even when null, keeping three positions. A
        /// null slot 0 becomes an empty array so callers can iterate without a null check.
        /// </summary>
        public PaymentUnallocated[] GetPaymentsUnallocated(Guid? paymentId, Guid? clientId = null, Guid? matterId = null)
        {
            var restRequest = GetRequest("Crm_GetPaymentsUnallocated", RequestType.Get);
            restRequest.Add(paymentId);
            restRequest.Add(clientId);
            restRequest.Add(matterId);
            var response = Request(restRequest);
            HandleResponse(response);

            var unallocateds = response.GetArray<PaymentUnallocated>(0);

            if (unallocateds == null)
            {
                return new PaymentUnallocated[] { };
            }
            else
            {
                return unallocateds;
            }
        }

        /// <summary>
        /// start and take are passed through unchecked; includePrebillse defaults to true and is
        /// always sent. Slot 0 is cast to TransactionTabViewModel.
        /// </summary>
        public TransactionTabViewModel GetClientOrVendorTransactions(Guid objectId, int start, int take, bool includePrebillse = true)
        {
            var restRequest = GetRequest("Get_GetClientOrVendorTransactions", RequestType.Get);
            restRequest.Add(objectId);
            restRequest.Add(start);
            restRequest.Add(take);
            restRequest.Add(includePrebillse);
            var response = Request(restRequest);
            HandleResponse(response);
            return response[0] as TransactionTabViewModel;

        }

    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using VendorModels = MesaUtilities.VendorModels;

namespace Domain
{
    /// <summary>
    /// Base class for CBRequestManager implementations that use the CB API over http through API methods.
    /// </summary>
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        #region Payments

        /// <summary>
        /// Arguments are positional: payment amount, credit amount, the distribution ids as one
        /// string, then the invoice id. Reordering the Add calls changes what the API receives. The
        /// ids travel as a comma-joined string, not as an array.
        /// </summary>
        public List<PaymentDistributionAllocation> AutoAllocate(decimal paymentAmount, decimal creditAmount, Guid invoiceId, List<Guid> distributionids = null)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetAutoAllocations" });
            request.Add(paymentAmount);
            request.Add(creditAmount);

            // Starting from "" means the id slot is always filled. Both a null list and an empty
            // list send "", so the API cannot tell them apart.
            var distributionIdsString = "";
            if (distributionids != null)
            {
                // Joined with "," and no spaces. Two ids give "id1,id2"; one id gives that id
                // alone with no trailing comma.
                distributionIdsString = string.Join(",", distributionids);
            }
            request.Add(distributionIdsString);
            request.Add(invoiceId);

            var response = Request(request);
            HandleResponse(response);

            var allocations = response.GetArray<PaymentDistributionAllocation>(0);
            // A null array from the response becomes an empty list, so callers never get null from
            // this method.
            return allocations != null ? allocations.ToList() : new List<PaymentDistributionAllocation>();
        }
        public void SavePaymentDistributionAllocations(PaymentCreditDistribution distribution)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Set_SavePaymentDistributionAllocations",
                RequestType = RequestType.Set
            });
            request.Add(distribution);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);
        }
        /// <summary>
        /// reversalOf is added even when null, so the distribution array and the reversal id always
        /// occupy two positions.
        /// </summary>
        public void SavePaymentDistributionAllocations(PaymentCreditDistribution[] paymentDistributions, Guid? reversalOf = null)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Set_SavePaymentDistributionAllocationsInBulk",
                RequestType = RequestType.Set
            });
            request.Add(paymentDistributions);
            request.Add(reversalOf);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);
        }
        public bool ValidateInvoiceForAllocation(Guid invoiceId, out string errorMessage)
        {
            // An out parameter must be assigned on every path that returns, so it starts empty.
            // The value from the response then replaces it.
            errorMessage = string.Empty;

            CBAPIRequest request = GetRequest("Get_ValidateInvoiceForAllocation");
            request.Add(invoiceId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Slot 0 holds the validity flag and slot 1 the message. The message is read even when
            // the invoice is valid.
            bool valid = NorleNiaBase.ParseBoolean(response.Get(0));
            errorMessage = NorleNiaBase.ParseString(response.Get(1));

            return valid;
        }
        public List<PaymentHistoryByInvoice> GetPaymentHistoryByInvoice(Guid invoiceId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetPaymentHistoryByInvoice" });
            request.Add(invoiceId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Starts empty and is filled only when the array is non-null and non-empty. The method
            // therefore never returns null.
            List<PaymentHistoryByInvoice> list = new List<PaymentHistoryByInvoice>();

            PaymentHistoryByInvoice[] arr = response.GetArray<PaymentHistoryByInvoice>(0);

            if (arr != null && arr.Length > 0)
                list.AddRange(arr);

            return list;
        }
        /// <summary>
        /// Gets the payment invoice details.
        /// </summary>
        public PaymentInvoice GetPaymentInvoice(Guid invoiceId)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetPaymentInvoice"
            });
            request.Add(invoiceId);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            // The as cast yields null when slot 0 is not a PaymentInvoice, so callers must handle
            // a null result.
            return response.Get(0) as PaymentInvoice;
        }
        #endregion // Payments

        #region Memorize
        /// <summary>
        /// Arguments are sent in declaration order, with reminderlist last. The ref memorizedGuid
        /// is overwritten from the response whatever the caller passed in. The bool result and the
        /// Guid come from slots 0 and 1 respectively.
        /// </summary>
        public bool Memorize(Guid objectid, string objectname
                           , int recurrencenum, string recurrencetype, string nextgenerate
                           , int remindernum, string reminderunit, bool reminderactive, Guid[] reminderlist
                           , ref Guid memorizedGuid)
        {
            // ToList on a null array throws ArgumentNullException, so a missing reminder list is
            // replaced with an empty one before it is added.
            if (reminderlist == null)
            {
                reminderlist = new Guid[] { };
            }
            CBAPIRequest request = GetRequest("Set_MemorizeItemDetail", RequestType.Set);
            request.Add(objectid);
            request.Add(objectname);
            request.Add(recurrencenum);
            request.Add(recurrencetype);
            request.Add(nextgenerate);
            request.Add(remindernum);
            request.Add(reminderunit);
            request.Add(reminderactive);
            // The reminders are sent as a List, not the array the caller passed.
            request.Add(reminderlist.ToList());

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // There may be a memorizeGuid in the template.
            // If there was, return that guid.
            memorizedGuid = NorleNiaBase.ParseGuid(response.Get(1));
            return NorleNiaBase.ParseBoolean(response.Get(0));
        }
        #endregion // Memorize

        #region VendorBills

        /// <summary>
        /// Gets all of the vendor bills for the selected vendor ID and/or partial bill payment.
        /// </summary>
        /// <param name="vendorId">The vendor ID.</param>
        /// <param name="billPaymentId">The bill payment ID.</param>
        public List<VendorModels.PaymentVendorBill> GetPaymentVendorBills(Guid? vendorId = null, Guid? billPaymentId = null)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest("Get_GetPaymentVendorBills");
            // Both filters are added even when null, so vendorId always sits in the first slot and
            // billPaymentId in the second.
            request.Add(vendorId);
            request.Add(billPaymentId);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            // And return whatever the API sent us.
            VendorModels.PaymentVendorBill[] arr = response.GetArray<VendorModels.PaymentVendorBill>(0);
            return arr != null ? arr.ToList() : new List<VendorModels.PaymentVendorBill>();
        }

        /// <summary>
        /// Ensures that payment credits which have been saved already are in balance with their associated entries.
        /// </summary>
        public void EnsurePaymentCreditsInBalance(List<Guid> pcObjectIds)
        {
            // The ids go as a single comma-joined string, so three ids give "a,b,c". string.Join
            // throws ArgumentNullException for a null list. An empty list sends "".
            string pcIds = string.Join(",", pcObjectIds);

            CBAPIRequest request = GetRequest("Set_EnsurePaymentCreditsInBalance", RequestType.Set);
            request.Add(pcIds);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Validates that the auto assigned allocations for vendor bill payment distributions are valid.
        /// An exception will be thrown if they ARE NOT valid.
        /// </summary>
        /// <param name="distributions">The distributions.</param>
        public bool ValidateVendorBillAutoAllocations(params VendorModels.VendorBillPaymentDistribution[] distributions)
        {
            CBAPIRequest request = GetRequest("Get_ValidateVendorBillAutoAllocations");
            // With params, a call with no distributions sends an empty array rather than null.
            request.Add(distributions);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // The validity flag is read from slot 0.
            return NorleNiaBase.ParseBoolean(response.Get(0));
        }
        #endregion // VendorBills

        #region Reports
        /// <summary>
        /// Retrieves a list of all saved reports, optionally filtered by active status or containing a text search term
        /// </summary>
        /// <param name="IsActive">Return only active or inactive reports</param>
        /// <param name="ReportSearch">Search text for report name</param>
        public ReportsList GetReportsHomeView(bool? IsActive = null, string ReportSearch = null)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetReportsHomeView" });
            request.Add(IsActive);
            request.Add(ReportSearch);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Null comes back whenever slot 0 is not a ReportsList. Both filters are always sent,
            // null or not.
            return response.Get(0) as ReportsList;
        }

        /// <summary>
        /// Retrieves a list of all users in the Authorized Users or Authorized Groups lists for a report based on tab access
        /// </summary>
        /// <param name="UserId">The Id of the user performing the action</param>
        /// <param name="ReportId">Report ID for context</param>
        public List<ReportTabPermissions> GetReportsTabAuthorization(Guid UserId, int? ReportId = null)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetReportsTabAuthorization" });
            request.Add(UserId);
            // ReportId is left out of the request entirely when null, so the call sends one
            // argument or two. Most other methods in this class send null in its slot instead. A
            // new argument added after this one would shift position depending on whether ReportId
            // was given.
            if (ReportId != null)
            {
                request.Add(ReportId);
            }

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // A null or empty array leaves the list empty rather than null.
            ReportTabPermissions[] results = response.GetArray<ReportTabPermissions>(0);
            List<ReportTabPermissions> list = new List<ReportTabPermissions>();

            if (results != null && results.Count() > 0)
                list.AddRange(results);

            return list;
        }

        /// <summary>
        /// Retrieves a list of all users and groups in the system
        /// </summary>
        /// <param name="getUsersInGroup">If flag is set to true, get the users in each group</param>
        public List<ReportTabPermissions> GetUsersAndGroupsForTabs(bool getUsersInGroup = true)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetUsersAndGroupsForTabs" });
            request.Add(getUsersInGroup);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Same null-to-empty handling as the tab authorization lookup.
            ReportTabPermissions[] results = response.GetArray<ReportTabPermissions>(0);
            List<ReportTabPermissions> list = new List<ReportTabPermissions>();

            if (results != null && results.Count() > 0)
                list.AddRange(results);

            return list;
        }

        /// <summary>
        /// Retrieves the Tab ID of the tab that the selected report is in
        /// </summary>
        /// <param name="reportId">Report ID</param>
        public int GetReportParentTab(int reportId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_ReportParentTab" });
            request.Add(reportId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);


            // -1 is the fallback handed to ParseInteger for the tab id. A caller can see -1 when
            // slot 0 does not parse.
            return NorleNiaBase.ParseInteger(response.Get(0), -1);
        }

        /// <summary>
        /// Retrieves report metadata for the specified ID
        /// </summary>
        /// <param name="reportId">Report ID</param>
        public Report GetReportById(int reportId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetReportById" });
            request.Add(reportId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The as cast returns null when slot 0 is not a Report, for example when the id
            // matches nothing.
            return response.Get(0) as Report;

        }

        /// <summary>
        /// This is a fallback method to retrieve the report Id based on an Action Key
        /// </summary>
        /// <param name="actionKey">Report's Action Key</param>
        public int GetReportIdByActionKey(string actionKey)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetReportIdByActionKey" });
            request.Add(actionKey);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // -1 is the fallback when no report id can be parsed for the action key, so callers
            // should test for it before using the id.
            return NorleNiaBase.ParseInteger(response.Get(0), -1);
        }

        /// <summary>
        /// Run a selected report with applied filters, return the data.
        /// This lite version only returns the main data table object with basic columns for use with other reports, does not return other report info or results set row count
        /// </summary>
        /// <param name="reportId">Report ID</param>
        /// <param name="filters">Report specific array of filter and parameter objects</param>
        public ReportInfo GetReportDataLite(int reportId, ReportFilter[] filters)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetReportDataLite" });
            request.Add(reportId);
            request.Add(filters);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Null is returned if slot 0 is not a ReportInfo.
            return response.Get(0) as ReportInfo;
        }

        /// <summary>
        /// Run a selected report with applied filters, return the data.
        /// </summary>
        /// <param name="reportId">Report ID</param>
        /// <param name="filters">Report specific array of filter and parameter objects</param>
        /// <param name="filterResult">Optional filter results to return, from an already existing saved filter results set. Set this to null to create a dynamic results set</param>
        public ReportInfo GetReportData(int reportId, ReportFilter[] filters, FilterResult filterResult = null)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetReportData" });
            request.Add(reportId);
            request.Add(filters);
            // filterResult is sent even when null, which the parameter note ties to building a
            // dynamic results set.
            request.Add(filterResult);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as ReportInfo;
        }

        /// <summary>
        /// Run a selected report for a a page of data with applied filters, return the data.
        /// </summary>
        /// <param name="reportId">Report ID</param>
        /// <param name="filters">Report specific array of filter and parameter objects</param>
        /// <param name="resultsId">Saved filter results ID, either preiously generated or a dynamic results set</param>
        /// <param name="minRow">Starting row index for the page</param>
        /// <param name="maxRow">Ending row index for the page</param>
        public ReportDataTable GetReportDataPage(int reportId, ReportFilter[] filters, Guid resultsId, int minRow, int maxRow)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetReportDataPage" });
            request.Add(reportId);
            request.Add(filters);
            request.Add(resultsId);
            // The bounds go after the results id, in the order minRow then maxRow.
            request.Add(minRow);
            request.Add(maxRow);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as ReportDataTable;
        }

        /// <summary>
        /// Run a selected report for footer rows with applied filters, return the data.
        /// </summary>
        /// <param name="reportId">Report ID</param>
        /// <param name="filters">Report specific array of filter and parameter objects</param>
        /// <param name="resultsId">Saved filter results ID, either preiously generated or a dynamic results set</param>
        /// <param name="rowCount">Number of rows returned in a page of report results</param>
        public ReportFooter GetReportFooter(int reportId, ReportFilter[] filters, Guid resultsId, int rowCount)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetReportFooter" });
            request.Add(reportId);
            request.Add(filters);
            request.Add(resultsId);
            // rowCount is the last argument, after the results id.
            request.Add(rowCount);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response.Get(0) as ReportFooter;
        }

        /// <summary>
        /// Creates a new report or updates an existing one
        /// </summary>
        /// <param name="report">The report object to save</param>
        /// <param name="errMessage">The error message that is sent back if the save is unsuccessful</param>
        /// <param name="reportId">The (new) report ID</param>
        public bool SaveReport(Report report, ref string errMessage, ref int reportId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SaveReport", RequestType = RequestType.Set });
            request.Add(report);

            CBAPIResponse response = Request(request);
            HandleResponse(response);


            // Response layout is slot 0 success, slot 1 error message, slot 2 report id. Both ref
            // values are overwritten even when the save fails. This ParseInteger call passes no
            // fallback, unlike the lookups that use -1.
            errMessage = NorleNiaBase.ParseString(response.Get(1));
            reportId = NorleNiaBase.ParseInteger(response.Get(2));
            return NorleNiaBase.ParseBoolean(response.Get(0));
        }

        /// <summary>
        /// Deletes a report
        /// </summary>
        /// <param name="reportId">The Id of the report to delete</param>
        /// <param name="errMessage">The error message that is sent back the deletion is unsuccessful</param>
        public bool DeleteReport(int reportId, ref string errMessage)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_DeleteReport", RequestType = RequestType.Set });
            request.Add(reportId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Slot 0 is the success flag and slot 1 the message. errMessage is replaced on success
            // as well as on failure.
            errMessage = NorleNiaBase.ParseString(response.Get(1));
            return NorleNiaBase.ParseBoolean(response.Get(0));
        }

        /// <summary>
        /// Copy an existing report
        /// </summary>
        /// <param name="reportId">The Id of the report to copy</param>
        /// <param name="reportname">The name for the new report</param>
        /// <param name="errMessage">The error message sent back if the copy is unsuccessful</param>
        /// <param name="newReportId">The Id of the new report that is created</param>
        public bool CopyReport(int reportId, string reportname, ref string errMessage, ref int newReportId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_CopyReport", RequestType = RequestType.Set });
            request.Add(reportId);
            request.Add(reportname);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Same layout as SaveReport: success, message, then the new report id in slot 2.
            // newReportId is written even when the copy fails.
            errMessage = NorleNiaBase.ParseString(response.Get(1));
            newReportId = NorleNiaBase.ParseInteger(response.Get(2));
            return NorleNiaBase.ParseBoolean(response.Get(0));
        }

        /// <summary>
        /// Determines if a report name is already being used
        /// </summary>
        /// <param name="reportName">The name of the report to test</param>
        /// <param name="reportId">The current report Id, if any</param>
        public bool ReportNameExists(string reportName, int reportId = 0)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_ReportNameExists"
            });
            request.Add(reportName);
            // reportId defaults to 0 when the caller has no current report. It is always sent, so
            // the API always receives two arguments.
            request.Add(reportId);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response.Get(0));
        }

        /// <summary>
        /// Saves report tab changes and report rights in a batch
        /// </summary>
        /// <param name="tabs">List of tabs to rename, moved or be deleted</param>
        /// <param name="tabPermissions">List of tab permissions to add, save or delete to the selected userId and tab Ids</param>
        /// <param name="errMessage">The error message sent back if there is an error</param>
        public bool SaveReportTabs(List<ReportTab> tabs, List<ReportSaveTabPermissions> tabPermissions, ref string errMessage)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SaveReportTabs", RequestType = RequestType.Set });
            // Both lists are converted to arrays before sending, so neither may be null. Calling
            // ToArray on a null list throws a NullReferenceException.
            request.Add(tabs.ToArray());
            request.Add(tabPermissions.ToArray());

            CBAPIResponse response = Request(request);
            HandleResponse(response);


            // errMessage is overwritten from slot 1 whether or not the save succeeded.
            errMessage = NorleNiaBase.ParseString(response.Get(1));
            return NorleNiaBase.ParseBoolean(response.Get(0));
        }

        /// <summary>
        /// Run a query test
        /// </summary>
        public BasicObject[] ReportQueryTest()
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_ReportQueryTest" });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The array is returned as the response gives it, with no null-to-empty conversion.
            return response.GetArray<BasicObject>(0);
        }
        #endregion // reports

        #region results sets

        /// <summary>
        /// Returns the object type of a results set using one key
        /// </summary>
        /// <param name="resultsId">The id of the results set in question</param>
        public int GetResultSetObjectType(Guid resultsId)
        {
            CBAPIRequest request = GetRequest("Get_GetResultSetObjectType");
            request.Add(resultsId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // No fallback is passed here, unlike the -1 used by the report-id lookups.
            return NorleNiaBase.ParseInteger(response.Get(0));
        }
        #endregion // result sets

        #region file explorer

        /// <summary>
        /// Indicates whether the file-explorer functionality is being serviced directly
        /// through the webclient or indirectly via WebDav.
        /// </summary>
        public bool FileExplorer_UsesWebDav()
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_FileExplorer_UsesWebDav"
            });

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response.Get(0));
        }

        /// <summary>
        /// Indicates whether the file-explorer functionality for the given object type is being serviced directly
        /// through the webclient or indirectly via WebDav.
        /// </summary>
        /// <param name="objectType">The object type for which to check if webdav is used.</param>
        public bool FileExplorer_UsesWebDavByObjectType(int objectType)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_FileExplorer_UsesWebDavByObjectType"
            });
            request.Add(objectType);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            return NorleNiaBase.ParseBoolean(response.Get(0));
        }

        /// <summary>
        /// returns the relative path on the document server to the client folder.
        /// Also fills a ref Boolean indicating whether or not WebDav was used on the file-server.
        /// </summary>
        /// <param name="objectType">The type of the parent object.</param>
        /// <param name="objectId">The object id (usually a name) of the client folder</param>
        /// <param name="usesWebDav">Returns whether the WebDav protocol was used on the file server (vs. .net http).</param>
        public string FileExplorer_FolderPath(int objectType, Guid objectId, ref bool usesWebDav)
        {
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_FileExplorer_FolderPath" // returns a string relative path.
            });
            // objectType goes first, then objectId.
            request.Add(objectType);
            request.Add(objectId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // usesWebDav is written from slot 1 before the path in slot 0 is returned. The ref
            // value therefore changes even if the path turns out empty.
            usesWebDav = NorleNiaBase.ParseBoolean(response.Get(1));

            return NorleNiaBase.ParseString(response.Get(0));
        }
        #endregion // file explorer

        #region system health

        /// <summary>
        /// Retrieves a list of database items and configure values from the selected group
        /// AS well as a list of system settings
        /// </summary>
        /// <param name="query">Model of paramters to determine which system settings to look for</param>
        public SystemHealthModel GetSystemHealth(SystemHealthQuery query)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_SystemHealth" });
            request.Add(query);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The response indexer is used here rather than Get(0). The as cast gives null if the
            // slot holds another type.
            return response[0] as SystemHealthModel;
        }

        /// <summary>
        /// Gets T-Accounts health data, such as conflicting T-Account entries and T-Accounts out of balance.
        /// Service side code contains logic to find errors.
        /// </summary>
        /// <param name="requestModel">Generic DataTableRequestModel</param>
        /// <param name="startDate">Start date</param>
        /// <param name="endDate">End date</param>
        /// <param name="listErrorsFirst">List T-Accounts with errors first</param>
        /// <param name="isCashBasis">Cash basis or not</param>
        public TAccountsHealthModel GetTAccountsHealth(DataTableRequestModel requestModel, string startDate, string endDate, bool listErrorsFirst, bool isCashBasis)
        {
            CBAPIRequest request = GetRequest("Get_GetTAccountsHealth");
            request.Add(requestModel);
            request.Add(startDate);
            request.Add(endDate);
            request.Add(listErrorsFirst);
            // Dates are sent as strings in the order start then end, followed by the two flags.
            // Swapping any Add calls changes their meaning on the API side.
            request.Add(isCashBasis);


            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Null is returned when slot 0 is not a TAccountsHealthModel.
            return response[0] as TAccountsHealthModel;
        }

        /// <summary>
        /// Gets incorrect payment distributions, i.e. payment distributions where the sum of the amount allocated does not equal 
        /// the amount used by the credit on the ar or ap side or vice versa.
        /// </summary>
        /// <param name="filter">Generic filter</param>
        public IncorrectPaymentDistributionsHealthModel GetIncorrectPaymentDistributionsHealth(IncorrectPaymentDistributionsFilter filter)
        {
            CBAPIRequest request = GetRequest("Get_GetIncorrectPaymentDistributionsHealth");
            request.Add(filter);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The as cast returns null for an unexpected slot type, so callers must check for it.
            return response[0] as IncorrectPaymentDistributionsHealthModel;
        }

        /// <summary>
        /// Gets all incorrect payments, i.e. payments which have a PaymentAmount/BaseCurrencyAmount that is greater than
        /// the sum of all allocations of associated distributions.
        /// </summary>
        public IncorrectPaymentsHealthModel GetIncorrectPaymentsHealth()
        {
            CBAPIRequest request = GetRequest("Get_GetIncorrectPaymentsHealth");
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // No arguments are sent; the whole set of incorrect payments is requested.
            return response[0] as IncorrectPaymentsHealthModel;
        }
        /// <summary>
        /// Gets all Incorrect Billable Entries, i.e. Entries
        /// where EntryAmount does not equal the BasebillingRate * Quantity.
        /// </summary>
        /// <param name="ignoreBeforeCommencementDate">If true ignore entries before commencement date and auto fix by subtracting the difference from their rates</param>
        public IncorrectBillingEntriesHealthModel GetIncorrectBillingEntriesHealth(bool ignoreBeforeCommencementDate)
        {
            CBAPIRequest request = GetRequest("Get_GetIncorrectBillingEntriesHealth");
            request.Add(ignoreBeforeCommencementDate);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The flag is the only argument; the result is null if slot 0 has another type.
            return response[0] as IncorrectBillingEntriesHealthModel;
        }

        /// <summary>
        /// Gets all Incorrect Timekeeping Entries, i.e. Entries
        /// where EntryAmount does not equal the TimekeeperRate * Hours.
        /// </summary>
        /// <param name="ignoreBeforeCommencementDate">If true ignore entries before commencement date and auto fix by subtracting the difference from their rates</param>
        public IncorrectTimeEntriesHealthModel GetIncorrectTimeEntriesHealth(bool ignoreBeforeCommencementDate)
        {
            CBAPIRequest request = GetRequest("Get_GetIncorrectTimeEntriesHealth");
            request.Add(ignoreBeforeCommencementDate);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Same shape as the billing-entries check, with a null result when the type does not
            // match.
            return response[0] as IncorrectTimeEntriesHealthModel;
        }

        #endregion // system health

        #region settings

        /// <summary>
        /// Gets a collection of the BillableObject which would 
        /// normally be selected if you're trying to
        /// generate an invoice from a billing node.
        /// </summary>
        /// <param name="plural">True if mode is search (filter) mode.</param>
        public CBKeyValuePair[] GetBillableObject(bool plural = false)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetBillableObject"
            });
            request.Add(plural);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            // And return whatever the API sent us.
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Gets the billing fields and their labels from the inputted ObjectType
        /// where the fields are of the array of inputted FieldTypes.
        /// </summary>
        /// <param name="objectType">Normally the Matter ObjectType constant to pass in.</param>
        /// <param name="fieldTypes">An array of FieldTypes - here it will always be all of the Billing field types.</param>
        public CBKeyValuePair[] GetFieldsLabel(int objectType, int[] fieldTypes)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetFieldsLabel"
            });
            request.Add(objectType);
            // objectType goes first, then the field type array.
            request.Add(fieldTypes);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            // And return whatever the API sent us.
            return response.GetArray<CBKeyValuePair>(0);
        }

        /// <summary>
        /// Gets a billingsettings from the database using the <paramref name="settingId"/>.
        /// </summary>
        /// <param name="settingId">normally the value of the <see cref="BillingSettings"/>'s Id property that you want to return.</param>
        public BillingSettings GetBillingSettings(int settingId)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetBillingSettings"
            });
            request.Add(settingId);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            // And return whatever the API sent us.
            return response[0] as BillingSettings;
        }
        /// <summary>
        /// Gets the payment settings.
        /// </summary>
        /// <param name="billableId">The billable id, a matter id</param>
        public PaymentSettings GetPaymentSettings(Guid? billableId = null)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetPaymentSettings"
            });
            // billableId is sent even when null, keeping its slot.
            request.Add(billableId);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            // And return whatever the API sent us.
            return response[0] as PaymentSettings;
        }

        /// <summary>
        /// Returns a setting group containing all of the system settings for any non-defined group but is specific to the requested group.
        /// </summary>
        public CBSettingsGroup GetSystemSettingsForNonDefinedGroup(string groupName)
        {
            CBAPIRequest request = GetRequest("Get_GetSystemSettingsForNonDefinedGroup");
            request.Add(groupName);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Null is returned if slot 0 is not a CBSettingsGroup.
            return response[0] as CBSettingsGroup;
        }

        #endregion // settings

        #region Results

        public int GetResultSetCount(Guid resultSetId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetResultSetCount" });
            request.Add(resultSetId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Read through the response indexer rather than Get(0), and parsed without a fallback.
            return NorleNiaBase.ParseInteger(response[0]);
        }
        #endregion // results


        #region billing home page
        /// <summary>
        /// Gets all of the unique setting names that are compatable with the current database
        /// </summary>
        public BillingNames[] GetSettingNames()
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetSettingNames"
            });

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            // And return whatever the API sent us.
            return response.GetArray<BillingNames>(0);
        }

        /// <summary>
        /// Inserts or updates the settings passed in based on the <paramref name="settings"/> argument.
        /// </summary>
        public List<int> SaveBillingSettings(BillingSettingsList settings)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Set_SaveBillingSettings",
                RequestType = RequestType.Set
            });
            request.Add(settings);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            // And return whatever the API sent us.
            var result = new List<int>();
            // A null or empty id array gives an empty list, so callers can iterate without a null
            // check.
            int[] arr = response.GetArray<int>(0);
            if (arr != null && arr.Any())
            {
                result.AddRange(arr);
            }
            return result;
        }

        /// <summary>
        /// This is a Set request with only the settings id, and it returns nothing. Failures
        /// surface only through HandleResponse.
        /// </summary>
        public void SaveBillingSettingsDefault(int settingsId)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Set_SaveBillingSettingsDefault",
                RequestType = RequestType.Set
            });
            request.Add(settingsId);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);
        }

        /// <summary>
        /// The API method name is plural while the argument is a single setting id.
        /// </summary>
        public void DeleteBillingSetting(int settingId)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Set_DeleteBillingSettings",
                RequestType = RequestType.Set
            });
            request.Add(settingId);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);
        }

        /// <summary>
        /// Returns all billing settings in the database into a list of billing settings.
        /// </summary> 
        public List<BillingSettings> GetAllBillingSettings()
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetAllBillingSettings"
            });

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            // And return whatever the API sent us.
            BillingSettings[] bSetting = response.GetArray<BillingSettings>(0);

            // The method never returns null; a missing array yields an empty list.
            var list = new List<BillingSettings>();

            if (bSetting != null && bSetting.Any())
                list.AddRange(bSetting);

            return list;
        }

        /// <summary>
        /// Returns all var interest rates in the database into a list of variable interest rates.
        /// </summary> 
        public List<VariableInterestRates> GetAllVariableInterestRates()
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetAllVariableInterestRates"
            });

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            // And return whatever the API sent us.
            VariableInterestRates[] varInterest = response.GetArray<VariableInterestRates>(0);

            // An empty list stands in for a null array from the response.
            var list = new List<VariableInterestRates>();

            if (varInterest != null && varInterest.Any())
                list.AddRange(varInterest);

            return list;
        }

        public FilterResult FilterBillableObjects(BillingSettings settings)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_FilterBillableObjects"
            });
            request.Add(settings);

            // Make the request.
            CBAPIResponse response = Request(request);


            // Handle the response.
            HandleResponse(response);

            // And return whatever the API sent us.
            return response[0] as FilterResult;
        }


        /// <summary>
        /// Returns all the results found from <see cref="FilterBillableObjects"/> corrosponding to the results set found by the <paramref name="resultsId"/>.
        /// </summary>
        /// <param name="settings">Billingsetting</param>
        /// <param name="resultsId"> Saved results id</param>
        /// <param name="startIndex">For pagination</param>
        /// <param name="pageSize">For pagination</param>  
        /// <param name="moreColumns">Used for adding more columns to the BillableObject object </param> 
        public List<BillableObject> GetPageOfBillableObjects(BillingSettings settings, Guid resultsId, int startIndex, int pageSize, List<GridColumn> moreColumns)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetPageOfBillableObjects"
            });
            request.Add(settings);
            request.Add(resultsId);
            request.Add(startIndex);
            request.Add(pageSize);
            // When moreColumns is null or empty, null is sent rather than an empty array. The slot
            // is still added, so resultsId, startIndex and pageSize keep their positions for the
            // API.
            object listArray = null;
            if (!NorleNiaBase.CollectionIsNullOrEmpty(moreColumns))
            {
                listArray = moreColumns.ToArray();
            }
            request.Add(listArray);
            // Make the request.
            CBAPIResponse response = Request(request);


            // Handle the response.
            HandleResponse(response);

            BillableObject[] bSett = response.GetArray<BillableObject>(0);

            // A null page comes back as an empty list.
            var list = new List<BillableObject>();

            if (bSett != null && bSett.Any())
                list.AddRange(bSett);

            return list;
        }

        public FilterResult FilterARSweepBillableObjects(ARSweepBillingSettings settings)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_ARSweepFilterBillableObjects"
            });
            request.Add(settings);

            // Make the request.
            CBAPIResponse response = Request(request);


            // Handle the response.
            HandleResponse(response);

            // And return whatever the API sent us.
            return response[0] as FilterResult;
        }

        public List<ARSweepBillableObject> GetPageOfARSweepBillableObjects(Guid resultsId, int startIndex, int pageSize, string asOfDate, List<GridColumn> moreColumns)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetPageOfARSweepBillableObjects"
            });
            request.Add(resultsId);
            request.Add(startIndex);
            request.Add(pageSize);
            request.Add(asOfDate);

            // Same rule as the billable-object page: no extra columns sends null, but the slot is
            // always present after asOfDate.
            object listArray = null;
            if (!NorleNiaBase.CollectionIsNullOrEmpty(moreColumns))
            {
                listArray = moreColumns.ToArray();
            }
            request.Add(listArray);


            // Make the request.
            CBAPIResponse response = Request(request);


            // Handle the response.
            HandleResponse(response);

            // And return whatever the API sent us.
            ARSweepBillableObject[] asbos = response.GetArray<ARSweepBillableObject>(0);
            // A null page comes back as an empty list rather than null.
            var list = new List<ARSweepBillableObject>();

            if (asbos != null && asbos.Any())
                list.AddRange(asbos);

            return list;
        }

        /// <summary>
        /// Gets the count of the invoices, group by status and total wip, invoice amt
        /// </summary>
        public InvoicesSummary GetInvoicesSummary(Guid resultsId, BillingHomePageViewMode viewMode)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetInvoicesSummary"
            });
            request.Add(resultsId);
            // resultsId comes first and viewMode second.
            request.Add(viewMode);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            // And return whatever the API sent us.
            return response[0] as InvoicesSummary;
        }

        public Models.CBChartFindResultsResponse GetBillsResultResponse(InvoicesHomeFilter filter1, ConsolidatedBillFilter filter2)
        {
            // The result object is created before the request. If HandleResponse or the Guid parse
            // throws, it is never returned.
            Models.CBChartFindResultsResponse findResults = new Models.CBChartFindResultsResponse();

            // Prepare the request.
            CBAPIRequest request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetBillsResultResponse"
            });
            request.Add(filter1);
            request.Add(filter2);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);


            // The result set id comes back in slot 0 and is rebuilt by parsing its string form. A
            // null slot makes ToString throw, and text that is not a valid Guid makes the Guid
            // constructor throw a FormatException. Unlike the count below, there is no fallback
            // value here.
            findResults.resultSetId = new Guid(response.Get(0).ToString());

            // Total # of Results matching query.
            findResults.resultsCount = NorleNiaBase.ParseInteger(response.Get(1), -1);

            return findResults;

        }

        public void GetTrustTransactionAccounts(Guid transactionId, out int bankAccountId, out int liabilityAccountId)
        {
            // Prepare the request.
            CBAPIRequest request = GetRequest("Get_GetTrustTransactionAccounts");
            // The transaction id is the only argument; the two account ids come back in slots 0
            // and 1.
            request.Add(transactionId);

            // Make the request.
            CBAPIResponse response = Request(request);

            // Handle the response.
            HandleResponse(response);

            // Get the Ids
            bankAccountId = NorleNiaBase.ParseInteger(response.Get(0), -999);
            liabilityAccountId = NorleNiaBase.ParseInteger(response.Get(1), -999);

        }
        #endregion // Billing home page

        #region Settings
        public string[] GetSystemSettingGroups()
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetSystemSettingGroups" });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The array is returned as the response gives it, with no null-to-empty conversion.
            return response.GetArray<string>(0);
        }

        public CBSettingsGroup[] GetCBSettings(string uigroup)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetCBSettings" });
            request.Add(uigroup);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The array is returned unchanged, unlike the List-returning methods in this class.
            return response.GetArray<CBSettingsGroup>(0);
        }
        #endregion
    }
}

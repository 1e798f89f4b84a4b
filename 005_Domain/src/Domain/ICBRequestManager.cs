/*
 * Declares one wide contract for server-side operations, grouped under comment headings that cover
 * accounting, billing and invoicing, trust accounts, outside integrations, login, generic object
 * storage, schema, search, security, reporting, messaging and utility jobs. The interface holds no
 * state of its own apart from the read-only UserData property, so every value moves through
 * parameters, return values, or out and ref parameters. Many search and filter members return a
 * Guid together with an out row count, and many paging members take a Guid resultsId with a start
 * index and page size, so a filtering call can feed later page reads. Optional parameters with
 * defaults such as -1, 0, empty strings and null are common, and so are overloads, which means
 * that changing a default or adding an overload here can change what existing calls pass or which
 * member they bind to.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mesa;
using MesaUtilities;
using MesaUtilities.EntityFramework;
using MesaUtilities.InvoiceModels;
using MesaUtilities.LicenseModels;
using MesaUtilities.PracticePacksModels;
using MesaUtilities.RateTableModels;
using MesaUtilities.TrustTransactions;
using MesaUtilities.VendorModels;
using Models;
using InvoiceModels = MesaUtilities.InvoiceModels;

namespace Domain
{
	/// <summary>
	/// Every member is implicitly public and abstract, so each implementing class and any test
	/// double must supply all of them; adding a member breaks every implementation until it is
	/// added there too. Optional-parameter defaults declared here are the values used when a call
	/// goes through an ICBRequestManager reference, whatever defaults the implementing class
	/// declares, and they are compiled into each calling site.
	/// </summary>
	public interface ICBRequestManager
	{
		/// <summary>
		/// The three facts come back through out parameters rather than a return value, so a caller
		/// must declare all three locals even when it needs only one of them.
		/// </summary>
		void CheckVendorBillExpenseEntryStatus(Guid entryId, out bool onVendorBill, out bool hasPayments, out bool billHasMultipleEntries);

        // Accounting: General
        int GetDefaultPrepaidAccountForObject(Guid objectId);
		/// <summary>
		/// Both parameters are optional, so a call with no arguments is the same as passing null
		/// for objectId and AccountStatusFilter.Active for the filter; pass another
		/// AccountStatusFilter value to change which accounts count.
		/// </summary>
		AccountingSettingsModel GetAccountingSettingsModel(Guid? objectId = null, AccountStatusFilter accountStatusFilter = AccountStatusFilter.Active);
		/// <summary>
		/// serverLevelSave defaults to true, so a caller that wants the other kind of save has to
		/// pass false explicitly.
		/// </summary>
		void SetAccountingSettingsModel(AccountingSettingsModel settings, bool serverLevelSave = true);
		/// <summary>
		/// fromDate arrives as a string, not a DateTime, so the compiler cannot check that it holds
		/// a date; selectedOption is a plain int with no enum to limit its values.
		/// </summary>
		void UpdateAllocationAccountsByBillingCode(Guid billingCodeId, int selectedOption, string fromDate);
		/// <summary>
		/// objectId is nullable but has no default, so callers must pass null explicitly; which
		/// setting is read is chosen by the DefaultAccountSettings enum, and the result is a plain
		/// int.
		/// </summary>
		int GetStoredAccountSetting(Guid? objectId, DefaultAccountSettings accountToGet);

		// Accounting: Reconciliation
		List<Reconciliation> GetReconciliationSettings();
		/// <summary>
		/// Takes the filters, a resultId Guid and paging bounds together;
		/// GetFilteredUnreconciledResults below takes the same account id and filter type but
		/// returns a FilterResult instead of a page of transactions.
		/// </summary>
		List<AccountingTransaction> GetUnreconciledTransactions(int accountId, ReconcileTransactionFilters filters, Guid resultId, int startIndex, int pageSize);
		FilterResult GetFilteredUnreconciledResults(int accountId, ReconcileTransactionFilters filters);
		/// <summary>
		/// minDate and maxDate are strings, unlike the DateTime? bounds on several report members
		/// below, so callers format the dates themselves.
		/// </summary>
		List<Reconciliation> GetReconciliationHistory(int accountId, string minDate, string maxDate);
		/// <summary>
		/// Returns a Guid and takes a resultsId Guid. Members ending in NoWait do not share one
		/// return type: RepopulateBillingNoWait and DeleteDuplicateActivitiesNoWait return a Guid,
		/// while O365_RenewSubscriptionAllNoWait and MergeDocumentAttachmentsNoWait return void.
		/// </summary>
		Guid SaveReconciliationNoWait(Reconciliation reconciliationToSave, Guid resultsId);
		void DeleteReconciliation(int reconciliationId);
		/// <summary>
		/// Keyed by the int reconciliation id, the same id type DeleteReconciliation takes.
		/// </summary>
		ReconciliationReport GetReconciliationReport(int reconciliationId);
		/// <summary>
		/// statementDate is a string; the balance comes back as decimal, which keeps currency
		/// amounts in base ten rather than binary floating point.
		/// </summary>
		decimal GetClientLedgerBalance(int accountId, string statementDate);
		/// <summary>
		/// Keyed by a Guid object id, while the other reconciliation members use int account or
		/// reconciliation ids.
		/// </summary>
		bool IsTransactionReconciled(Guid transactionObjectId);
		bool IsAccountInactive(int accountId);

		// Accounting: Accounts
		List<AccountModel> GetAccountingAccounts(AccountCategories accountCategory, bool filterChildren = true, bool orderByType = false, bool getOnlineOnly = false, bool isChartOfAccounts = false, AccountStatusFilter accountStatusFilter = AccountStatusFilter.Active);
		/// <summary>
		/// Unlike GetAccountingAccounts, this variant has no filterChildren or isChartOfAccounts
		/// switches but adds getSegmentValues and limitExpenseAccounts; every flag defaults to
		/// false and the status filter to Active.
		/// </summary>
		List<AccountModelLite> GetAccountingAccountsLite(AccountCategories accountCategory, bool orderByType = false, bool getSegmentValues = false, bool limitExpenseAccounts = false, AccountStatusFilter accountStatusFilter = AccountStatusFilter.Active);
		CheckInformation GetCheckInformation(int accountid);
		/// <summary>
		/// Two overloads share this name: this one selects by category and status filter, the next
		/// takes an explicit int array of ids and has no status filter parameter at all.
		/// </summary>
		List<CBKeyValuePair> GetAccountsAsCBKeyValuePairs(AccountCategories accountCategory, AccountStatusFilter accountStatusFilter = AccountStatusFilter.Active);
		List<CBKeyValuePair> GetAccountsAsCBKeyValuePairs(int[] accountIds);
		/// <summary>
		/// The account type is passed as a raw int id, while the category-based readers above take
		/// the AccountCategories enum.
		/// </summary>
		List<AccountModelLite> GetAccountingAccountsByType(int accountTypeId, AccountStatusFilter accountStatusFilter = AccountStatusFilter.Active);
		List<AccountModelLite> GetPossibleParentAccountsForAccount(int accountId, AccountStatusFilter accountStatusFilter = AccountStatusFilter.Active);
		List<AccountTypeModel> GetAccountingAccountTypes();
		/// <summary>
		/// Subtypes are read for one account type id, the same int that GetAccountingAccountsByType
		/// takes.
		/// </summary>
		List<AccountSubtypeModel> GetAccountingAccountSubtypes(int accountTypeId);
		string GetAccountName(int accountId);
		string GetAccountDescription(int accountId);
		int GetAccountDayOnFirstPull(int accountId);
		/// <summary>
		/// The method returns void and hands back both period bounds through out parameters.
		/// </summary>
		void GetCurrentAccountingPeriod(out DateTime startDate, out DateTime endDate);
		/// <summary>
		/// The range goes in as two strings, and the matching period start, end and numberOfPeriods
		/// come back through three out parameters.
		/// </summary>
		void GetCurrentAccountingPeriodByDates(string startDate, string endDate, out DateTime periodStartDate, out DateTime periodEndDate, out int numberOfPeriods);
		/// <summary>
		/// Takes the account and a candidate parent as ints, the same id type used by
		/// GetPossibleParentAccountsForAccount above.
		/// </summary>
		bool GetAccountHasCircularParentage(int accountId, int parentAccountId);
		string ValidateInactiveAccount(int accountId);
		bool GetAccountHasChildren(int accountId);
		bool GetAccountHasActiveChildren(int accountId);
		bool GetAccountHasInactiveParents(int accountId);
		/// <summary>
		/// Takes an int array and returns CBKeyValuePair items, so callers read each result through
		/// its key and value rather than a dedicated balance type.
		/// </summary>
		CBKeyValuePair[] GetAccountBalances(int[] accountIds);
		bool GetAccountingEnabled();
		int GetAccountPlaidAccount(int accountId);
		int GetNumberOfAccountsConnectedToPlaid();
		AccountTypeModel GetAccountType(int accountId);
        decimal GetAccountBalance(int accountId);
		string GetNextCheckNumberForAccount(int accountId);
		/// <summary>
		/// isCashBasis is a nullable bool defaulting to null, which gives three call states: true,
		/// false, or unset; getSegmentValues defaults to false.
		/// </summary>
		AccountModel GetAccountFullDetails(int accountId, bool getSegmentValues = false, bool? isCashBasis = null);
		/// <summary>
		/// Takes and returns an AccountModel, the same in-and-out shape used by UpdateJournalEntry,
		/// UpdateBillingGroup and the rate table update members.
		/// </summary>
		AccountModel UpdateAccountingAccount(AccountModel account);
		void DeleteAccountingAccount(int accountId);
		/// <summary>
		/// multiLine defaults to true, so a single-line result has to be asked for with false.
		/// </summary>
		string GetWithdrawBankAddress(int withdrawAcctId, bool multiLine = true);

		// Accounting: General Journal Entry
		void DeleteJournalEntry(int journalEntryId);
		/// <summary>
		/// Takes and returns a JournalEntry; the int entry id used by GetJournalEntry and
		/// DeleteJournalEntry is the other way these members address an entry.
		/// </summary>
		JournalEntry UpdateJournalEntry(JournalEntry journalEntry);
		/// <summary>
		/// depositId is a string even though the entry account is keyed by a Guid.
		/// </summary>
		void SetJournalEntryLineItemDepositId(Guid entryAccountGuid, string depositId);
		/// <summary>
		/// Every filter is optional: JournalEntryTypes.All and null dates, so a bare call applies
		/// no date bounds.
		/// </summary>
		int GetJournalEntriesCount(JournalEntryTypes typeToGet = JournalEntryTypes.All, DateTime? startDate = null, DateTime? endDate = null);
		/// <summary>
		/// start defaults to 0 and take to -1, the same take sentinel GetNodeCollection uses;
		/// entryGuids and the dates default to null and getLineItems to true. Its type and date
		/// filters match GetJournalEntriesCount, so a caller can count with that member and then
		/// page with start and take here.
		/// </summary>
		List<JournalEntry> GetJournalEntries(JournalEntryTypes typeToGet = JournalEntryTypes.All, List<Guid> entryGuids = null, int start = 0, int take = -1, DateTime? startDate = null, DateTime? endDate = null, bool getLineItems = true);
		JournalEntry GetJournalEntry(int entryId);
		/// <summary>
		/// Returns a non-nullable DateTime, so the signature gives no way to report that no date
		/// exists other than through a sentinel value or an exception.
		/// </summary>
		DateTime GetOpeningBalanceJournalEntryDate();

		// Accounting: Reporting
		List<AccountingReportsFilterSettings> GetAccountingReportFilters(string reportActionKey, int settingsId = -1, bool getDefaultSetting = false);
		/// <summary>
		/// Takes only the report action key, the same string key GetAccountingReportFilters and
		/// SetAccountReportFilterSettingDefault take.
		/// </summary>
		List<AccountingReportsFilterSettings> GetAccountingReportFilterSettingNames(string reportActionKey);
		/// <summary>
		/// Every parameter is optional. The defaults are null dates, empty filter strings,
		/// PLComparePeriods.None, segment 0, cash basis true, sorting by the literal "Account Name"
		/// with sortDirection 1, isAdvanced false, advancedRange 0, and the string labels "year"
		/// and "This Year", so changing any of them changes the report for every caller that leaves
		/// the argument out. sortDirection is an int here, while the balance sheet and general
		/// ledger members use ReportSortDirection.
		/// </summary>
		ProfitLossReport GetAccountingPLReport(DateTime? startDate = null, DateTime? endDate = null, string filteredAccountIds = "", string filteredCategories = "", PLComparePeriods pLComparePeriods = PLComparePeriods.None, int accountSegValueId = 0, bool isCashBasis = true, string sortBy = "Account Name", int sortDirection = 1, bool isAdvanced = false, int advancedRange = 0, string endAdjust = "year", string dateRangeStr = "This Year");
		/// <summary>
		/// All three parameters are optional, with null dates and an empty account id string.
		/// </summary>
		StatementIncomeReport GetAccountingSIReport(DateTime? startDate = null, DateTime? endDate = null, string filteredAccountIds = "");
		/// <summary>
		/// endDate is a string here, while the balance sheet and general ledger take DateTime?;
		/// showZeroBal and isCashBasis default to true and filteredAccountIds to an empty string.
		/// </summary>
		TrialBalanceReport GetAccountingTrialBalanceReport(string endDate, bool showZeroBal = true, string filteredAccountIds = "", bool isCashBasis = true);
		/// <summary>
		/// interval and preFill are required, with preFill a plain int; the optional preFillStart
		/// and preFillEnd default to null.
		/// </summary>
		GLBudget GetAccountingGLBudget(int budgetId, Interval interval, int preFill, DateTime? preFillStart = null, DateTime? preFillEnd = null);
		/// <summary>
		/// accountSegment defaults to 0 and isCashBasis to true, the same defaults
		/// GetAccountingPLReport uses for its segment and cash-basis parameters.
		/// </summary>
		GLBudget GetAccountingGLActualVsBudgetReport(int budgetId, Interval interval, DateTime? startDate = null, DateTime? endDate = null, int accountSegment = 0, bool isCashBasis = true);
		/// <summary>
		/// budgetId defaults to -1, the same sentinel style used by settingsId, trustId and several
		/// category and subtype filters in this interface.
		/// </summary>
		List<GLBudgetHeader> GetAccountingGLBudgetHeader(int budgetId = -1);
		/// <summary>
		/// Header and detail rows travel as two separate arguments, so a caller builds both before
		/// the save.
		/// </summary>
		void SaveGLBudget(GLBudgetHeader budgetHeader, List<GLBudgetDetails> budgetDetails);
		void DeleteGLBudget(int budgetId);
		/// <summary>
		/// sortBy defaults to an empty string and sortDirection to ReportSortDirection.ASC; the
		/// general ledger below shares this pair and the cash-basis default of true.
		/// </summary>
		BalanceSheetReport GetAccountingBalanceSheet(DateTime? endDate, string filteredAccountIds = "", bool isCashBasis = true, string sortBy = "", ReportSortDirection sortDirection = ReportSortDirection.ASC);
		/// <summary>
		/// showZeroBalance has no default here, unlike showZeroBal on the trial balance, so every
		/// caller states it.
		/// </summary>
		GeneralLedgerReport GetAccountingGeneralLedger(DateTime? startDate, DateTime? endDate, bool showZeroBalance, string filteredAccountIds = "", bool isCashBasis = true, string sortBy = "", ReportSortDirection sortDirection = ReportSortDirection.ASC);
		/// <summary>
		/// isCashBasis is nullable with a null default, as on GetAccountFullDetails; start and take
		/// are required, while the date range and searchTerm default to null.
		/// </summary>
		List<RegisterModel> GetAccountRegister(int accountId, int start, int take, DateTime? startDate = null, DateTime? endDate = null, string searchTerm = null, bool? isCashBasis = null);
		/// <summary>
		/// The summary and detail forms take the same APReportFilter, so one filter object can
		/// drive both calls.
		/// </summary>
		APReportSummary GetAPReport(APReportFilter filter);
		APReportDetail GetAPReportDetail(APReportFilter filter);

		// Accounting: Dashboard
		AccountingHomeModel GetAccountingHomeData(AccountingHomeFilter filter);
		/// <summary>
		/// All three parameters are nullable with no defaults, so callers pass null explicitly to
		/// leave any of them unset.
		/// </summary>
		ClientTileData GetAccountingHomeClientData(bool? overdueOnly, DateTime? todaysDate, bool? includePrebills);
		VendorTileData GetAccountingHomeVendorData();
		TrustTileData GetAccountingHomeTrustData();
		/// <summary>
		/// byClient is a nullable bool with no default and maxResults defaults to 5;
		/// GetTopAccountsPayable below has the same maxResults default but no byClient switch.
		/// </summary>
		AccountsReceivableResult[] GetTopAccountsReceivable(bool? byClient, int maxResults = 5);
		AccountsPayableResult[] GetTopAccountsPayable(int maxResults = 5);
		NetIncomeResult[] GetNetIncomeByDate(NetIncomeFilter filter);
		/// <summary>
		/// Both bounds are non-nullable DateTime values, so this member has no open-ended range.
		/// </summary>
		ExpensesResult[] GetExpensesByAccount(DateTime minDate, DateTime maxDate);

		// Accounting: Settings
		void DeleteAccountingFilterSetting(int settingId);
		/// <summary>
		/// templateid is a Guid, unlike the int settingId taken by the filter-setting delete just
		/// above.
		/// </summary>
		void DeleteTemplate(Guid templateid);
		/// <summary>
		/// Returns List&lt;int&gt;, the same return shape as SaveBillsFilterSettings and
		/// SaveBillingSettings.
		/// </summary>
		List<int> SaveAccountingFilterReportSettings(AccountingReportFilterSettingsList settings);
		/// <summary>
		/// The setting id goes together with the report action key, matching
		/// SetBillsFilterSettingDefault further down.
		/// </summary>
		void SetAccountReportFilterSettingDefault(int settingsId, string reportActionKey);

		// Accounting: Checks
		CheckObjectModel[] GetCheckObjects(bool onlyGetToBePrinted = true, string dateFilter = null, int? objectType = null, int? accountId = null, List<Guid> objectIds = null, bool includeVoided = false);
		/// <summary>
		/// includeVoided defaults to false here and on GetCheckObjects above, where
		/// onlyGetToBePrinted defaults to true and every other filter is optional; dateFilter there
		/// is a string and objectType and accountId are nullable ints.
		/// </summary>
		CheckObjectModel GetCheckObject(Guid checkId, bool includeVoided = false);
		/// <summary>
		/// Both check line item reads take only the check Guid and return the
		/// InvoiceModels.LineItemModel type, named through the InvoiceModels alias directive at the
		/// top of the file.
		/// </summary>
		List<InvoiceModels.LineItemModel> GetCheckLineItems(Guid checkId);
		List<InvoiceModels.LineItemModel> GetCheckBaseLineItems(Guid checkId);
		/// <summary>
		/// checkNumber is a string, as are the result of GetNextCheckNumberForAccount, nextCheckNum
		/// in UpdateCheckNumber and checkNumber in SaveTrustTransactionCheck, so none of these
		/// signatures treat check numbers as integers.
		/// </summary>
		bool DoesCheckNumberExist(int accountId, string checkNumber);
		/// <summary>
		/// linkedObjectId is nullable with no default here and on GetRefundsLinkedToCheck, so
		/// callers pass null explicitly when there is no linked object.
		/// </summary>
		List<VendorBillForCheck> GetBillsOnCheck(Guid checkGuid, Guid? linkedObjectId);
		List<Refund> GetRefundsLinkedToCheck(Guid checkGuid, Guid? linkedObjectId);
		void UpdateCheckNumber(Guid checkGuid, string nextCheckNum);

		// Accounting: Deposits
		PaymentsForDeposit GetPaymentsForDeposit(Guid depositId, string startDate, string endDate, string paymentType, int fromAccount);
		/// <summary>
		/// All three filters default to empty strings rather than null; GetPaymentsForDeposit above
		/// takes its dates and paymentType as strings too, plus an int fromAccount.
		/// </summary>
		TransactionsForTrustBankTransfer GetTransactionsForTrustBankTransfer(Guid transferId, string startDate = "", string endDate = "", string typeToGet = "");

		// Accounting: Vendor Bills
		VendorBillModel GetVendorBillLineItems(Guid clickedInvoiceId, DateTime? startDate, DateTime? endDate, Guid? filterVendor, Guid? filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take);
		/// <summary>
		/// The two vendor bill line item reads share filters and paging, and the unbilled form
		/// makes the invoice id nullable; GetInvoiceLineItems and GetUnbilledLineItems further down
		/// repeat the pattern with filterUser in place of filterVendor.
		/// </summary>
		VendorBillModel GetUnbilledVendorLineItems(Guid? invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterVendor, Guid? filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take);
		/// <summary>
		/// isCredit is required; the same lookupObjectId plus isCredit pair appears on
		/// GetNewPayment for client payments.
		/// </summary>
		VendorBillPayment GetNewVendorBillPayment(Guid lookupObjectId, bool isCredit);
		/// <summary>
		/// Payment and credit reads both take a nullable id with no default.
		/// </summary>
		VendorBillPayment GetVendorBillPayment(Guid? paymentId);
		VendorBillPayment GetVendorBillCredit(Guid? creditId);
		List<PaymentHistoryByVendorBill> GetPaymentHistoryByVendorBill(Guid vendorBillId);
		PaymentVendorBill GetPaymentVendorBill(Guid billId);
		/// <summary>
		/// groupPayments is required; the two GridColumn arrays carry extra columns, as on the line
		/// item reads above.
		/// </summary>
		VendorBillModel GetVendorBillModelDetails(Guid clickedVendorBillId, GridColumn[] additionalFields, GridColumn[] moreFieldIds, bool groupPayments);
		/// <summary>
		/// The list is returned and the total row count comes back through an out parameter, with
		/// the page request carried in DataTableRequestModel.
		/// </summary>
		List<MemorizedModel> GetMemorizedVBForMemorizedCenter(DataTableRequestModel requestModel, out int totalRows);
		/// <summary>
		/// Same paging shape as the memorized read above; GetClientsForClientsCenter further down
		/// takes the same APCenterFilter and returns the same VendorViewModel list.
		/// </summary>
		List<VendorViewModel> GetVendorsForAPCenter(APCenterFilter filter, DataTableRequestModel requestModel, out int totalRows);
		List<APCenterAtAGlanceModel> GetAPCenterAtAGlance();
		/// <summary>
		/// Two overloads take a single distribution or an array, so a caller can save one or many
		/// in a single call.
		/// </summary>
		void SaveVendorBillPaymentAllocations(VendorBillPaymentDistribution distribution);
		void SaveVendorBillPaymentAllocations(VendorBillPaymentDistribution[] distributions);
		VendorBillPaymentDistribution GetVendorBillPaymentDistribution(Guid distributionId);
		List<VendorBillPaymentDistribution> GetConnectedVendorBillPaymentDistributions(Guid distributionId);
		/// <summary>
		/// Takes only the vendor bill Guid and returns nothing, so a caller learns what changed
		/// only by reading the distributions afterwards.
		/// </summary>
		void CreateNegativeVendorBillDistributions(Guid vendorBillGuid);
		/// <summary>
		/// recalcPayments defaults to true; the client-side SavePaymentsUnallocated has the same
		/// default but adds unlockUnallocation.
		/// </summary>
		void SaveVendorBillPaymentsUnallocated(List<VendorBillPaymentUnallocated> unallocateds, bool recalcPayments = true);
		void DeleteVendorBillPaymentUnallocated(int unallocatedId);
		/// <summary>
		/// billableFieldIds is an optional string defaulting to null; EnsurePaymentCreditsInBalance
		/// further down takes the same Guid list without it.
		/// </summary>
		void EnsureVendorBillPaymentCreditsInBalance(List<Guid> pcObjectIds, string billableFieldIds = null);
		/// <summary>
		/// paymentId is nullable with no default, while vendorId defaults to null.
		/// </summary>
		VendorBillPaymentUnallocated[] GetVendorBillPaymentsUnallocated(Guid? paymentId, Guid? vendorId = null);

		// Accounting: New Setup
		BillingCodeMissingAccountModel[] GetBillingCodesMissingAccounts();
		/// <summary>
		/// totalRows is an out parameter placed first, ahead of the optional filters; the int
		/// filters default to -1, getIsInUse to false and requestModel to null.
		/// </summary>
		List<ProductModel> GetBillingProducts(out int totalRows, int productType = -1, int expenseType = -1, int category = -1, bool getIsInUse = false, DataTableRequestModel requestModel = null);
		ProductModel GetBillingProduct(Guid productId);
		bool GetBillingCodeInUse(Guid productId);
		/// <summary>
		/// Two parameterless reads both return List&lt;TaxItemModel&gt;; their signatures do not
		/// tell them apart.
		/// </summary>
		List<TaxItemModel> GetTaxItems();
		List<TaxItemModel> GetTaxItemList();
		List<TaxItemModel> GetTaxGroupMembers(Guid groupId);
		TaxItemModel GetTaxItem(Guid taxItemId);
		/// <summary>
		/// category defaults to -1, the same sentinel used by the product filters above.
		/// </summary>
		List<LocationCodeModel> GetLocationCodes(int category = -1);
		LocationCodeModel GetLocationCode(Guid locationId);
		/// <summary>
		/// Line items go in as an array with the expense id, and the resulting AssignExpense comes
		/// back.
		/// </summary>
		AssignExpense UpdateAssignExpense(AssignExpenseLineItem[] assignLineItems, Guid expenseId);
		void DeleteAssignExpense(Guid expenseId);
		AssignExpense GetAssignExpense(Guid expenseId);

		// O365/Outlook
		O365ApplicationSettings O365_GetSettings();
		/// <summary>
		/// All three setters take a bool named autoActivityToOutlook, even the appointment and task
		/// forms, and each returns a string.
		/// </summary>
		string O365_SetAutoActivityToOutlook(bool autoActivityToOutlook);
		string O365_SetAutoAppointmentToOutlook(bool autoActivityToOutlook);
		string O365_SetAutoTaskToOutlook(bool autoActivityToOutlook);
		/// <summary>
		/// subTypes is a plain int, startDate is nullable and userIsOrganizer is required; the
		/// count comes back as an int.
		/// </summary>
		int O365_SyncAllActivities(Guid userId, DateTime? startDate, int subTypes, bool userIsOrganizer);
		/// <summary>
		/// userId defaults to null, so it can be left out.
		/// </summary>
		void O365_SyncActivities(List<Guid> activityIds, int subTypes, Guid? userId = null);
		/// <summary>
		/// The token is passed as a string alongside the user and an optional start date.
		/// </summary>
		int O365_PullAllActivities(Guid userId, DateTime? startDate, string token);
		/// <summary>
		/// isAlias defaults to false; SetUser takes isAlias and isSystemAdmin, while SetUserInfo
		/// and DeleteUser name the same switches forAlias and forSystemAdmin.
		/// </summary>
		O365User O365_GetUser(Guid userId, bool isAlias = false);
		O365Users O365_GetUsers();
		O365User O365_SetUser(O365User o365User, bool isAlias = false, bool isSystemAdmin = false);
		O365User O365_SetUserInfo(O365User o365User, bool forAlias = false, bool forSystemAdmin = false);
		O365User O365_SetUserSubscription(O365User o365User);
		/// <summary>
		/// Takes a Guid even though the parameter is named o365User, unlike the O365User object
		/// SetUser receives; DeleteUser below has the same naming.
		/// </summary>
		string O365_ExpireUserAuthentication(Guid o365User);
		string O365_DeleteUser(Guid o365User, bool forAlias = false, bool forSystemAdmin = false);
		List<Activity_O365Event> O365_GetEventsByActivityId(Guid activityId);
		/// <summary>
		/// eventId is a string while the user and the returned activity id are Guids.
		/// </summary>
		Guid O365_GetActivityIdByEventId(Guid userId, string eventId);
		void O365_Delete_ActivityO365Events_ByActivityId(Guid activityId);
		void O365_Delete_ActivityO365Events_ByEventId(string eventId);
		void O365_Delete_ActivityO365Events_ByUserId(Guid userId);
		/// <summary>
		/// Insert takes activity, user, event id and changeKey; the update form below takes only
		/// eventId and changeKey.
		/// </summary>
		void O365_Insert_ActivityO365Event(Guid activityId, Guid userId, string eventId, string changeKey);
		void O365_Update_ActivityO365Event(string eventId, string changeKey);
		void O365_ProcessEvents(O365Notifications notifications);
		/// <summary>
		/// Takes the same user, start date and subTypes as O365_SyncAllActivities but without
		/// userIsOrganizer.
		/// </summary>
		int O365_ActivitySyncCount(Guid userId, DateTime? startDate, int subTypes);
		CBKeyValuePair[] O365_GetResyncNumbers();
		void O365_SetTimeZone(string timeZoneId);
		void O365_RenewSubscriptionAllNoWait();

		// NetDocuments
		NetDocumentsSettings NetDocuments_GetSettings();
		/// <summary>
		/// settings, status and errMsg are all passed by ref, so the call can replace all three of
		/// the caller's variables and nothing is returned directly; C# requires each of them to be
		/// assigned before the call.
		/// </summary>
		void NetDocuments_GetAccessToken(ref NetDocumentsSettings settings, ref string status, ref string errMsg);
		NetDocumentsSettings NetDocuments_Connect(bool connect);
		NetDocumentsSettings NetDocuments_Authorize(NetDocumentsSettings settings);
		NetDocumentsSettings NetDocuments_SetOptions(NetDocumentsSettings settings);
		NetDocumentsSettings NetDocuments_DeAuthorize(NetDocumentsSettings settings);
		/// <summary>
		/// errMessage is by ref and clientVal defaults to an empty string.
		/// </summary>
		NetDocumentsLookupTable NetDocuments_GetList(ref string errMessage, string clientVal = "");
		/// <summary>
		/// success and errMessage are ref parameters, so callers assign both before calling; this
		/// ref style differs from the out errorMessage style used by the login and allocation
		/// members.
		/// </summary>
		CBKeyValuePair[] NetDocuments_Cabinets(string repositoryId, ref bool success, ref string errMessage);
		NetDocumentsCustomAttribute[] NetDocuments_Attributes(string cabinetId, ref bool success, ref string errMessage);
		string NetDocuments_CreateWorkspace(int objectType, Guid objectId, ref bool success);
		/// <summary>
		/// Besides the returned string, success, parentId and childId are all ref and must be
		/// assigned by the caller first.
		/// </summary>
		string NetDocuments_GetWorkspace(int objectType, Guid objectId, ref bool success, ref string parentId, ref string childId);
		Guid NetDocuments_SyncAll();

		// Quickbooks
		QuickBooksSettings GetQuickBooksSettings();
		void QBTest();
		bool IsValidQuickbooks();
		bool QuickbooksVerifyAuthorization();
		QuickbooksAuthentication GetQuickbooksAuthentication();
		void SetQuickbooksAuthentication(QuickbooksAuthentication qbAuth);
		void SetQuickbooksOauth2Authentication(QuickbooksAuthentication qbAuth);
		/// <summary>
		/// ObjectType and ObjectId are capitalised here, unlike most parameters; QuickbooksAdd
		/// below adds an optional QuickbooksId defaulting to an empty string.
		/// </summary>
		QuickbooksResult QuickbooksCompare(int ObjectType, Guid ObjectId);
		QuickbooksResult QuickbooksAdd(int ObjectType, Guid ObjectId, string QuickbooksId = "");
		CBKeyValuePair[] QuickbooksAccounts(qbClassification qb);
		CBKeyValuePair[] QuickbooksTaxCodes();
		/// <summary>
		/// Returns a Guid and takes a resultsId, the same shape as SaveReconciliationNoWait.
		/// </summary>
		Guid MassPushQB_BillingCodes(Guid resultsId);

		// Stripe
		void SetStripeSettings(StripeSettings settings);

		// Plaid
		bool GetOnlineBankingEnabled();
		/// <summary>
		/// Connect and reconnect both take and return a PlaidItem.
		/// </summary>
		PlaidItem PlaidAccountConnect(PlaidItem item);
		PlaidItem PlaidReconnectAccounts(PlaidItem item);
		void LogPlaidRequest(Guid requestlink, string requestContent);
		/// <summary>
		/// isError defaults to true, so a successful response is logged as such only when the
		/// caller passes false.
		/// </summary>
		void LogPlaidResponse(string requestId, string responseContent, Guid requestlink, bool isError = true);
		void DisconnectPlaidAccount(int accountId);
		string Plaid_GetTransactionIdForObject(Guid objectId);
		/// <summary>
		/// Every parameter after includeMatches is optional; pageSize defaults to 300 and
		/// pageNumber to 1, while GetPlaidTransactions below defaults to a pageSize of 500.
		/// </summary>
		PlaidTransactionModel GetPlaidTransaction(string plaidTransactionId, bool includeMatches, bool includeNonMatches = false, string searchText = "", int? TransactionType = null, Guid? billableObjectId = null, DateTime? startDate = null, DateTime? endDate = null, string sortField = "", string sortDir = "", int pageSize = 300, int pageNumber = 1, bool findCbTransactions = false);
		/// <summary>
		/// cbAccountId is nullable with no default and statusType defaults to
		/// CBPlaidTranStatusType.All; both include flags default to false.
		/// </summary>
		List<PlaidTransactionModel> GetPlaidTransactions(int? cbAccountId, string plaidTransactionId, string sortField = "", string sortDir = "", CBPlaidTranStatusType statusType = CBPlaidTranStatusType.All, bool includeMatches = false, bool includeNonMatches = false, int pageSize = 500, int pageNumber = 1);
		int[] GetPlaidAccountIdsByItem(string itemId);
		List<PlaidTransactionExistsModel> PlaidTransactionIdsExist(string[] transactionIds);
		/// <summary>
		/// onlyValidate defaults to false on the single and list forms, and both return a bool.
		/// </summary>
		bool AcceptPlaidTransactionMatch(PlaidMatchModel transactionToMatch, bool onlyValidate = false);
		bool AcceptPlaidTransactionMatches(List<PlaidMatchModel> transactionsToMatch, bool onlyValidate = false);
		bool UnmatchPlaidTransaction(string[] plaidTransactionIds);
		/// <summary>
		/// Ids are strings and the new status is the CBPlaidTransactionNewStatus enum.
		/// </summary>
		bool ChangePlaidTransactionsStatus(string[] plaidTransactionIds, CBPlaidTransactionNewStatus transactionNewStatus);

		// iManage
		void SaveIManageMapping(string imanageFields);
		/// <summary>
		/// Takes no user id; the matching InsertUpdateImanageUserToken takes none either.
		/// </summary>
		IManageUserTokenModel GetImanageUserTokenByCBUserId();
		/// <summary>
		/// Both tokens are strings and the expiry is a non-nullable DateTime.
		/// </summary>
		void InsertUpdateImanageUserToken(string token, string refreshToken, DateTime tokenExpiration);

		// Login
		UserData UserData { get; }
		/// <summary>
		/// The UserData property above exposes only a getter, so this member is how the interface
		/// offers to set it from an SSOUserProfile.
		/// </summary>
		void SetUserDataWithSSOUserProfile(SSOUserProfile userProfile);
		void SetCulture();
		/// <summary>
		/// The two overloads differ only by an explicit cbServerName; both return the key and
		/// report problems through an out string.
		/// </summary>
		string GetAuthenticationKey(out string errorMessage);
		string GetAuthenticationKey(string cbServerName, out string errorMessage);
		bool GetIsSSOLoginEnabled();
		/// <summary>
		/// Both Login overloads return a Guid and also hand back userId through out; the second
		/// adds a userDeviceId ahead of the browser string.
		/// </summary>
		Guid Login(string userName, string password, string browser, bool isMobile, out Guid userId);
		Guid Login(string userName, string password, Guid userDeviceId, string browser, bool isMobile, out Guid userId);
		/// <summary>
		/// VerifyDevice takes either a verification code string or a settings collection, and
		/// rememberDevice is required in both overloads.
		/// </summary>
		DeviceVerificationResults VerifyDevice(Guid userDeviceId, string verificationCode, bool rememberDevice);
		DeviceVerificationResults VerifyDevice(Guid userDeviceId, CBKeyValuePairCollection userSettings, bool rememberDevice);
		void SendDeviceVerificationCode(Guid userDeviceId, DeviceVerificationMethodTypes deviceVerificationMethodType);
		DeviceVerificationMethod[] GetDeviceVerificationMethods(Guid userDeviceId);
		bool NotChangedPass(Guid userId);
		void HasUpdatedPassword(Guid userId);
		bool VerifyInitialPass(Guid userId, string pass);
		/// <summary>
		/// Keyed by the same userDeviceId Guid the device verification members use.
		/// </summary>
		CBKeyValuePair[] GetFirstTimeLoginSettings(Guid userDeviceId);
		void Logout();
		void Admin_LogoutAllUsers();

		// Connection String
		string GetLoggedInUserConnectionString();

		// List
		FilterResult FilterItemList(int objectType, int fieldToSearch, string searchValue, int offset = 0);
		FilterResult FilterItemList(int objectType);
		/// <summary>
		/// A call FilterItemList(type, n) with two ints binds to this customViewId overload, not to
		/// the search overload above, which needs a string third argument.
		/// </summary>
		FilterResult FilterItemList(int objectType, int customViewId);
		/// <summary>
		/// The subtype plus parent form and the parent-only form below differ by the int subType,
		/// so leaving out subType selects the Guid-only overload.
		/// </summary>
		FilterResult FilterItemList(int objectType, int subType, Guid parentId);
		FilterResult FilterItemList(int objectType, Guid parentId);

		// Trust Account
		int SaveTrustAccountDetails(ref TrustAccount trustAccount);
		bool DeleteTrustAccount(int trustAccountId);
		/// <summary>
		/// isRetainer has no default, so each caller states which kind of default is being saved.
		/// </summary>
		void SaveDefaultTrustAccountForAutoPayment(int trustId, Guid matterId, bool isRetainer);
		/// <summary>
		/// trustId defaults to -1, withBalance to true and trustIdList to null.
		/// </summary>
		List<TrustAccount> GetTrustAccounts(Guid matterId, int trustId = -1, bool withBalance = true, int[] trustIdList = null);
		/// <summary>
		/// The long FilterItemList overload; objectType, customViewId, gridId and parentId are
		/// required, so supplying all four is what selects it over the shorter forms. subType,
		/// activeStatus and queryId default to -1, fromLinked to null and searchQuery to an empty
		/// string.
		/// </summary>
		FilterResult FilterItemList(int objectType, int customViewId, int gridId, Guid parentId, int subType = -1, int activeStatus = -1, bool? fromLinked = null, int queryId = -1, string searchQuery = "", bool limitResults = false, int offset = 0);
		/// <summary>
		/// skipActivityFormat defaults to false; SortItemListMulti below takes a collection of sort
		/// pairs instead of one field and direction.
		/// </summary>
		void SortItemList(Guid resultsId, int objectType, string sortFieldId, SortDirection sortDirection, bool skipActivityFormat = false);

        //Generic CRUD
        DataSet Get_Recordset(ref Guid recordsetID, Guid objectID, int objectType, string itemList, int startRow, int pageSize, ref int rowCount, Guid relatedTo, string parentChain, string fromLinked, Guid filterID, Guid filterID2, DateTime startDate, DateTime endDate, int activeStatus, string sortByArgs, string sortOrderArgs);
		void SortItemListMulti(Guid resultsId, int objectType, CBKeyValuePairCollection sortByAndOrderArgs);
		/// <summary>
		/// Takes an int type, a string name, the current user Guid, an object Guid and an int
		/// subType, and returns a Guid.
		/// </summary>
		Guid MesaObjectInsertUpdate(int mesaObjType, string mesaObjName, Guid currUserId, Guid mesaObjId, int subType);
		/// <summary>
		/// The changes arrive as an XML string in dsChangesXML and the result is a string.
		/// </summary>
		string Set_SaveObjectForOutlook(Guid objectId, int objectType, string dsChangesXML);

		//Debug
		bool CheckIsValidSession(Guid sessionId);

		//Results
		Guid FilterResultsByPartition(Guid searchId, int partition, out int rowCount);
		/// <summary>
		/// Each of the three activity search members returns a Guid and an out rowCount.
		/// </summary>
		Guid performActivitySearch(string searchString, CalendarFilterInfo filter, out int rowCount);
		Guid FilterActivityList(CalendarFilterInfo filter, out int rowCount);
		Guid ActivitySearch(CalendarFilterInfo filter, out int rowCount);
		/// <summary>
		/// Returns object[], and args is a single string.
		/// </summary>
		object[] GetActivityCountWithRange(Guid resultsId, string args);

		//Activity
		ActivityCompleteModel GetActivityCompletionSettings(Guid activityId);
		/// <summary>
		/// nextGenerate is nullable while userNextGenerate is required, and applyDescription is a
		/// separate bool alongside description.
		/// </summary>
		Guid GenerateMemorizedObject(Guid objectid, int objectType, DateTime? nextGenerate, DateTime userNextGenerate, string description, bool applyDescription);
		string GetObjectSubtype(Guid objectid);
		/// <summary>
		/// The list form takes an object id with subType; GetReminder below takes an activity id
		/// with subType.
		/// </summary>
		CBReminder[] GetReminders(Guid objectid, int subType);
		CBReminder GetReminder(Guid activityid, int subType);
		/// <summary>
		/// Takes an array of reminders for one activity and returns nothing.
		/// </summary>
		void SetReminder(Guid activityId, CBReminder[] cbReminders);

		//Object
		int GetObjectType(Guid objectId);
		/// <summary>
		/// Combines paging, parent and view selection in one call; viewType is the TabularViewType
		/// enum.
		/// </summary>
		ListItem[] GetItemPage(Guid resultsId, int objectType, int startIndex, int pageSize, Guid parentId, int customViewId, TabularViewType viewType);
		CBObjectForm GetObjectForm(CBObjectInfo objectInfo);
		/// <summary>
		/// SaveObject has five overloads: one field change, an array of changes, an array with an
		/// int or a Guid paused-calculation id, and a CBObjectInfo form with a collection. The int
		/// and Guid paused-calculation forms differ only by that argument's type, so the static
		/// type of the value passed picks the overload. onlyValidate defaults to false wherever it
		/// appears.
		/// </summary>
		CBObjectData SaveObject(Guid objectId, int objectType, CBKeyValuePair fieldChange);
		CBObjectData SaveObject(Guid objectId, int objectType, CBKeyValuePair[] fieldChanges, bool onlyValidate = false);
		ObjectListResult GetCBObjectDataWithFields(int objectType, Guid objectid);
		CBObjectData SaveObject(Guid objectId, int objectType, int pausedCalculationId, CBKeyValuePair[] fieldChanges, bool onlyValidate = false);
		CBObjectData SaveObject(Guid objectId, int objectType, Guid pausedCalculationResultsId, CBKeyValuePair[] fieldChanges, bool onlyValidate = false);
		/// <summary>
		/// Only this overload takes checkRequiredFields, which is required, and isReversingPayment;
		/// both paused-calculation ids are nullable here, so either, both or neither may be given.
		/// </summary>
		CBObjectData SaveObject(CBObjectInfo objectInfo, CBKeyValuePairCollection fieldChanges, bool checkRequiredFields, int? pausedCalculationId = null, Guid? pausedCalculationResultsId = null, bool onlyValidate = false, bool isReversingPayment = false);
		/// <summary>
		/// preserveRates has no default, so callers state it on every call.
		/// </summary>
		void UpdateTimeEntryRatesOnMove(Guid resultsId, Guid billableObjectId, bool preserveRates);
		/// <summary>
		/// Takes a BillingRateTypes value and the Guid of the source rate table for one entry.
		/// </summary>
		void UpdateTimeEntryRateSource(Guid entryId, BillingRateTypes rateType, Guid sourceRateTableId);
        //Activity
        CBObjectData SaveActivity(Guid activityId, int activityClass, CBKeyValuePairCollection fieldChanges, CBKeyValuePairCollection toSchedule, CBKeyValuePairCollection toUnschedule, string Timezone = "Central Standard Time", int utcOffset = -5, RecurrenceSettings recurringInfo = null, CBActivity eventInfo = null, bool resyncO365 = false, Guid? organizerId = null, bool saveAsOrganizer = false, bool processO365 = true, bool checkRequiredFields = false);

        /// <summary>
        /// Takes RecurrenceSettings alone and returns nothing; GetRecurrenceInfo further down
        /// returns the same type for an id.
        /// </summary>
        void SetRecurrence(RecurrenceSettings settings);

        //Invoice
        UnpostedFund[] GetAvailableUnpostedFunds(Guid invoiceId);

        /// <summary>
        /// Keyed by invoice id, as is GetAvailableUnpostedFunds above.
        /// </summary>
        InterestHistoryData GetInterestHistory(Guid invoiceId);

        /// <summary>
        /// Only billableIds, autoApplyPayments and statusId are required; paymentDate defaults to
        /// null, paymentDescription to an empty string, applyOldestToNewest to true, and the
        /// payment, trust and account arrays and asOfDate to null. asOfDate is a string while
        /// paymentDate is a DateTime?.
        /// </summary>
        void ARSweepApplyFunds(Guid[] billableIds, bool autoApplyPayments, Guid statusId, DateTime? paymentDate = null, string paymentDescription = "", bool applyOldestToNewest = true, PrepaidBalance[] paymentsToApply = null, ApplyTrustModel[] trustsToApply = null, int[] accountIds = null, string asOfDate = null);

        /// <summary>
        /// PostInvoices and PostInvoicesWait below have identical parameter lists and defaults, so
        /// only the method name chooses between them; both return a string, autoApplyPayments
        /// defaults to true and status to an empty string.
        /// </summary>
        string PostInvoices(Guid[] invoiceIds, Guid[] consolidatedIds = null, bool autoApplyPayments = true, string status = "", DateTime? issueDate = null, Guid[] fundIds = null, Guid? statusId = null, PrepaidBalance[] paymentsToApply = null, ApplyTrustModel[] trustsToApply = null);

        /// <summary>
        /// Keep these defaults in step with PostInvoices, since a caller can switch between the two
        /// names without changing its arguments.
        /// </summary>
        string PostInvoicesWait(Guid[] invoiceIds, Guid[] consolidatedIds = null, bool autoApplyPayments = true, string status = "", DateTime? issueDate = null, Guid[] fundIds = null, Guid? statusId = null, PrepaidBalance[] paymentsToApply = null, ApplyTrustModel[] trustsToApply = null);

        /// <summary>
        /// Returns List&lt;string&gt;; consolidatedBillId defaults to null and both flags to false.
        /// </summary>
        List<string> UnpostInvoices(Guid[] invoiceIds, Guid? consolidatedBillId = null, bool recalculateInterest = false, bool leavePaymentsOnPreBill = false);

        /// <summary>
        /// attachmentId is a string here, though PrepareForAttachmentUpload and other attachment
        /// members take a Guid; parentId defaults to null and getClientPortalCopy to false.
        /// </summary>
        CBFileInfo GetAttachmentInfo(string attachmentId, string parentId = null, bool getClientPortalCopy = false);
		/// <summary>
		/// The attachment is chosen by an int index within one email.
		/// </summary>
		CBFileInfo GetMailAttachmentInfo(string emailId, int index);

        //Navigation
        CBNavBar GetNavigationBar();
        NavBarActionList GetActionList();

        //Utility
        int GetClientObjectType(int billableObjectType, int clientFieldId);
		void ClearResultSet(Guid resultSetId);
		/// <summary>
		/// Returns a string and picks the icon with the IconType enum.
		/// </summary>
		string GetIconBase64(int objectType, IconType type);
		/// <summary>
		/// Takes both a local date string and a UTC date string for one result set.
		/// </summary>
		int GetClosestActivity(Guid resultSetId, string date, string dateUtc);
		/// <summary>
		/// Returns object, so callers cast the value themselves.
		/// </summary>
		object GetFieldValue(Guid objectId, int objectType, int itemType);

        /// <summary>
        /// Gets the value of a server registry setting.
        /// </summary>
        /// <param name="key">Key of the setting.</param>
        /// <param name="subkey">Sub-key of the setting.</param>
        /// <param name="userid">User id to get the setting for. If this is not passed, it is used from UserData</param>
        /// <returns>Value of the setting (or null if it is not found.)</returns>
        string GetServerRegistryValue(Mesa.RegistryKeys key, Mesa.RegistrySubkeys subkey, string userid = "");
		/// <summary>
		/// These overloads accept strings in place of the Mesa.RegistryKeys and
		/// Mesa.RegistrySubkeys enums, so a mistyped key or subkey in the string forms is not
		/// caught at compile time.
		/// </summary>
		string GetServerRegistryValue(Mesa.RegistryKeys key, string subkey, string userid = "");
		string GetServerRegistryValue(string key, string subkey, string userid = "");
		/// <summary>
		/// Takes only the key and returns every value under it as pairs.
		/// </summary>
		CBKeyValuePair[] GetServerRegistryValues(string key);
		/// <summary>
		/// Takes a key and subkey with no user id and returns one ServerRegistrySetting per entry.
		/// </summary>
		ServerRegistrySetting[] GetServerRegistryValuesAllUsers(string key, string subkey);
        /// <summary>
        /// The plain setters take no user id, unlike the ByUser forms below.
        /// </summary>
        void SetServerRegistryValue(Mesa.RegistryKeys key, Mesa.RegistrySubkeys subkey, string value);
		void SetServerRegistryValue(string key, string subkey, string value);
		/// <summary>
		/// In the ByUser forms userid comes first, ahead of the key, and is a string rather than a
		/// Guid.
		/// </summary>
		void SetServerRegistryValueByUser(string userid, Mesa.RegistryKeys key, Mesa.RegistrySubkeys subkey, string data);
		void SetServerRegistryValueByUser(string userid, Mesa.RegistryKeys key, string subkey, string data);
		void SetServerRegistryValueByUser(string userid, string key, string subkey, string data);
		/// <summary>
		/// Takes a whole collection of values under one key, in enum and string key forms.
		/// </summary>
		void SetServerRegistryValues(Mesa.RegistryKeys key, CBKeyValuePairCollection values);
		void SetServerRegistryValues(string key, CBKeyValuePairCollection values);
		/// <summary>
		/// GetServerSetting has an enum and a string form; the typed readers below for bool, enum
		/// and int each require a defaultVal argument.
		/// </summary>
		string GetServerSetting(Mesa.MesaSysSettingsKeys key);
		string GetServerSetting(string key);
		bool GetServerSettingBool(Mesa.MesaSysSettingsKeys key, bool defaultVal);
		bool GetServerSettingBool(string key, bool defaultVal);
		/// <summary>
		/// T is constrained to struct and IConvertible, which admits enums but also other
		/// convertible value types such as int, so the constraint alone does not limit T to enums.
		/// </summary>
		T GetServerSettingEnumerator<T>(Mesa.MesaSysSettingsKeys key, T defaultVal) where T : struct, IConvertible;
		T GetServerSettingEnumerator<T>(string key, T defaultVal) where T : struct, IConvertible;
		int GetServerSettingInt(Mesa.MesaSysSettingsKeys key, int defaultVal);
		int GetServerSettingInt(string key, int defaultVal);
		/// <summary>
		/// The nullable Guid is named key, with objectkey and objectsubkey strings.
		/// </summary>
		string GetObjectSetting(Guid? key, string objectkey, string objectsubkey);
		/// <summary>
		/// Takes the same three kinds of argument as GetObjectSetting, with the Guid named
		/// objectId.
		/// </summary>
		string GetObjectThenSystemSetting(Guid? objectId, string objectKey, string objectSubKey);
		/// <summary>
		/// objectSubKey defaults to null here and on DeleteObjectSettingsByKey below.
		/// </summary>
		bool ObjectSettingExists(string objectKey, string objectSubKey = null);
		void DeleteObjectSettingsByKey(string objectKey, string objectSubKey = null);
		/// <summary>
		/// Returns a Guid and also an error message through out; both flags are required.
		/// </summary>
		Guid SavePaymentCredit(PaymentCredit pcObject, bool unlockUnallocation, bool fromPaymentProcessor, out string errorMsg);
		/// <summary>
		/// Takes the same PaymentCredit and unlockUnallocation flag as SavePaymentCredit, without
		/// the processor flag or error output.
		/// </summary>
		void SavePaymentUnallocatedByPayment(PaymentCredit pcObject, bool unlockUnallocation);
		/// <summary>
		/// allowTrustOverdraw and onlyValidate both default to false.
		/// </summary>
		CBObjectData SaveTrustTransaction(AccountTransaction transaction, string notes, bool allowTrustOverdraw = false, bool onlyValidate = false);
		/// <summary>
		/// canSaveCheckNumber defaults to false and checkNumber and notes to empty strings.
		/// </summary>
		Guid SaveTrustTransactionCheck(AccountTransaction transaction, bool canSaveCheckNumber = false, string checkNumber = "", string notes = "");
		/// <summary>
		/// The out errorMsg sits between the required onlyValidate and the optional doNotSaveCheck,
		/// which defaults to false.
		/// </summary>
		Refund SaveRefund(Refund refund, bool onlyValidate, out string errorMsg, bool doNotSaveCheck = false);
		/// <summary>
		/// Update takes whole NavBar items while the delete below takes int ids.
		/// </summary>
		void Set_updateNavBar(NavBar[] navBar);
		void Set_deleteNavBar(int[] id);
		/// <summary>
		/// param1 and param2 default to empty strings and bypassCustomizePermission to false in
		/// both overloads.
		/// </summary>
		void SetServerSetting(Mesa.MesaSysSettingsKeys key, string value, string param1 = "", string param2 = "", bool bypassCustomizePermission = false);
		void SetServerSetting(string key, string value, string param1 = "", string param2 = "", bool bypassCustomizePermission = false);
		/// <summary>
		/// data is typed object and usedefault defaults to false.
		/// </summary>
		void SetObjectSetting(Guid? key, string objectkey, string objectsubkey, object data, bool usedefault = false);
		/// <summary>
		/// The billing and vendor bill forms have the same parameter shape: a distribution Guid and
		/// an int unallocated id.
		/// </summary>
		void SetUnallocatedIdForBillingPaymentDistribution(Guid distributionId, int unallocatedId);
		void SetUnallocatedIdForVendorBillPaymentDistribution(Guid distributionId, int unallocatedId);

        //Field
        ListItem[] GetSuggestions(int objectType, string text, int subtype = -1, int pageSize = 0);

        //Schema
        string ObjectGetTableName(int objectType);
		/// <summary>
		/// The first overload takes the ObjectVisibility enum and a nullable int array; the next
		/// two start with a bool and take params int[].
		/// </summary>
		SchemaObject[] GetObjectTypeList(ObjectVisibility visibility, bool sortByPlural, int[] specificTypes = null, bool getAddressType = false);
		SchemaObject[] GetObjectTypeList(bool sortByPlural, int visibility = -1, bool getAddressType = false, params int[] specificTypes);
		/// <summary>
		/// With a bool followed only by ints, the call binds to this shorter overload, because the
		/// longer one above needs a bool for getAddressType before its params array.
		/// </summary>
		SchemaObject[] GetObjectTypeList(bool sortByPlural, params int[] specificTypes);
		List<CBKeyValuePair> GetObjectTypesForDropDown();

		//FormDesigner
		void SaveFormLayoutName(int formLayoutId, string newName);
		/// <summary>
		/// Takes both the layout id and the object type, while DeleteFormLayoutDetail takes only a
		/// detail id.
		/// </summary>
		void DeleteFormLayout(int layoutId, int objecttype);
		void DeleteFormLayoutDetail(int formLayoutDetailId);
		/// <summary>
		/// Returns an int for the saved layout.
		/// </summary>
		int FormDesignerSave(FormLayoutDTO formLayoutDTO);

		//Search
		void QuickTest();
		void FullExport();
		FullTextSearchResult[] FullTextSearch(string query, CBFullTextSearchMethods method);
		/// <summary>
		/// newOnly is required.
		/// </summary>
		void FullTextSearch_GetFiles(bool newOnly);

        // Billable Insurance
		CBKeyValuePair[] GetCreditMemoItem();
		int CheckIfNotesExist(int Id);
		CBKeyValuePair[] GetBillableInsuranceInfo();

        //Field
        CBFieldData[] GetFieldInfo(int objectType, FieldFilter filter = null);
		/// <summary>
		/// Changed properties arrive as a collection, keyed by field id here and by object type
		/// below.
		/// </summary>
		void SaveFieldProperties(string fieldId, CBKeyValuePairCollection changedProperties);
		void SaveObjectTypeProperties(int objectType, CBKeyValuePairCollection changedProperties);

        //Layout
        IFormLayout[] GetLayoutsByObjectType(int objectType, int subType);
		/// <summary>
		/// objectId defaults to null and subType to -1.
		/// </summary>
		void SetObjectTypeDefaultLayout(int objectType, int layoutId, Guid? objectId = null, int subType = -1);

		//Object
		bool CheckIfFormNameExits(string formLayoutName);
		ListItem[] GetObjectList(List<Guid> idList);

        //Import
        bool VerifyImportSettingsExist(Guid importFileGuid);
		void UploadImportBytes(MesaFile mesaFile, UploadFileType fileType);

        //Attachment
        void CanAddAttachment(Guid parentId);
		/// <summary>
		/// Takes an attachment Guid and returns a Guid.
		/// </summary>
		Guid PrepareForAttachmentUpload(Guid attachmentId);
		/// <summary>
		/// One overload takes a byte array with a separate int dataSize, the other a MesaFile.
		/// </summary>
		void UploadAttachmentBytes(Guid attachmentId, UploadFileType fileType, byte[] data, int dataSize);
		void UploadAttachmentBytes(MesaFile mesaFile, UploadFileType fileType);
		/// <summary>
		/// fileSize is a long and parentId a string, though parent ids elsewhere are Guids;
		/// parentType is an int.
		/// </summary>
		CBItemListInfo CreateAttachmentRecord(string filePath, string name, long fileSize, string parentId, int parentType, CBKeyValuePairCollection fieldsToSet);

        //Object
        void DeleteObject(Guid objectId, bool onlyValidate = false);
		/// <summary>
		/// The bool-returning overload reports a message through out; confirmedDelete defaults to
		/// true and onlyValidate to false, while the void overload above has only onlyValidate.
		/// </summary>
		bool DeleteObject(Guid objectId, out string deleteMessage, bool confirmedDelete = true, bool onlyValidate = false);
		void DeleteObjects(List<Guid> objectIds);
		/// <summary>
		/// Same shape as the single delete, with isDeleteBackground defaulting to false in place of
		/// onlyValidate.
		/// </summary>
		bool DeleteObjects(List<Guid> objectIds, out string deleteMessage, bool confirmedDelete = true, bool isDeleteBackground = false);

        //PracticePacks
        string CheckPracticePacksExportPassword(string userPWTocheck);
		/// <summary>
		/// removeInvalidQueries is required and the export comes back as a string.
		/// </summary>
		string ExportAllSchema(bool removeInvalidQueries);
		ImportSettingsModel ExportSpecifiedSchema(PracticePacksExportRequirementsModel requiredSchema);
		string GetDeleteConfirmationMessages(string objectIds);
		void ForceDeleteUser(Guid userId);
		/// <summary>
		/// Each of the collision checks here takes an XML model string and returns a string.
		/// </summary>
		string GetObjectCollisions(string modelXml);
		string GetFieldCollisions(string modelXml);
		string GetQueryCollisions(string modelXml);
		string GetDocMergeTemplateCollisions(string modelXml);
		string GetEmailMergeTemplateCollisions(string modelXml);
		string GetWorkflowCollisions(string modelXml);
		string GetFormLayoutCollisions(string modelXml);
		string GetImportSettingsModelBySchemaId(string schemaId);
		string GetOriginalImportSettingsModelBySchemaId(string schemaId);
		void SaveImportSettingsModel(string modelXml, string schemaId);
		/// <summary>
		/// isFirstSave is required, so every caller states whether its piece is the first.
		/// </summary>
		void SavePieceOfImportSettingsModel(string modelXmlPiece, string schemaId, bool isFirstSave);
		void WriteImportSettingsModelFromOriginal(string schemaId);
		void DeleteImportSettingsModel(string schemaId);

        //Link
        void LinkObjects(Guid mainObject, bool link, params Guid[] objectsToLink);
		/// <summary>
		/// Objects are strings here, while LinkObjects above uses params Guid[]. Because the
		/// optional isDuplicateCheck sits before the params array, a caller passing ids
		/// positionally must give isDuplicateCheck first.
		/// </summary>
		void LinkMultipleObjects(Guid resultId, bool link, bool isDuplicateCheck = false, params string[] objectsToLink);

        //MultiSelect
        MultiSelectValidationResult ValidateAndReplaceMultipleFields(Guid resultId, int rowCount, int objectType, int parentFieldType, int itemType, string selectedValue, string universalDateTime, bool resetAll);
		/// <summary>
		/// Takes the same arguments as ValidateAndReplaceMultipleFields but returns nothing; the
		/// time parameter is named universalTime here and universalDateTime there.
		/// </summary>
		void ReplaceMultipleFields(Guid resultId, int rowCount, int objectType, int parentFieldType, int itemType, string selectedValue, string universalTime, bool resetAll);
		void MultiSelectSetLayoutId(Guid resultId, int rowCount, int objectType, int layoutId);
		/// <summary>
		/// newField1Value is typed object, so its type is not checked at compile time.
		/// </summary>
		void Set_UpdateField1AndStoreInField2(Guid resultId, int field1Type, int field2Type, object newField1Value);
		void Set_UpdateBillingTablesByResultSet(Guid resultId, int objectType);

        //MailServerSettings
        void SendTestEmail(UserMailServerSettings settings, bool serverLevel = false);
		/// <summary>
		/// updatePassword defaults to false.
		/// </summary>
		void SetDefaultMailServerSettings(UserMailServerSettings settings, bool updatePassword = false);
		UserMailServerSettings GetDefaultMailServerSettings();

        // AdvancedSearch
        Guid[] GetObjectIdsByFieldValueFromFilteredList(Guid resultId, string[] fields);

        // Recent Items
        ListItem[] GetRecentList();

        // Layout Designer
        CBFormCell GetFieldCellLayout(string fieldId, FormLayoutPropertiesDTO[] propertyValues);

        // Linked In
        LinkedInMember GetLinkedInMember(Guid contactId, bool secureUrls);
		/// <summary>
		/// secureUrls is required on all four LinkedIn members.
		/// </summary>
		LinkedInMember[] FindLinkedInMember(Guid contactId, bool secureUrls);
		LinkedInCompany GetLinkedInCompany(Guid companyId, bool secureUrls);
		LinkedInCompany[] FindLinkedInCompany(Guid companyId, bool secureUrls);

        // Permissions
        bool IsLoggedIn();
        bool HasPermissions(UserPermissions permission);
		/// <summary>
		/// licenseType is a plain int.
		/// </summary>
		bool GetUserPaidFeatureLicense(int licenseType);
		/// <summary>
		/// Takes a permission key and subkey pair as strings, the same pair ThrowIfNotPermitted
		/// takes.
		/// </summary>
		bool GetPerUserPermission(string permissionKey, string PermissionSubKey);

        //Set Record to Template/Inactive
        void SetTemplateInactive(Guid objectid, bool inactive);
		/// <summary>
		/// Same shape as SetTemplateInactive: an object id and an inactive flag.
		/// </summary>
		void SetInactive(Guid objectId, bool inactive);

        // Workflow
        bool CompleteActivity(Guid activityId, string status, string completeDate, string historyText, out string errorMessage, out string[] minorErrorsList, string occurrenceDate = null, bool onlyValidate = false);
        /// <summary>
        /// Takes only the activity id, with none of the status or date arguments CompleteActivity
        /// takes.
        /// </summary>
        void ReopenActivity(Guid activityId);

		// ActivityFilter
		RelatedFilterModel GetRelatedFilter(int objectType);
		/// <summary>
		/// Takes the same RelatedFilterModel that GetRelatedFilter returns.
		/// </summary>
		void SetRelatedFilter(RelatedFilterModel filter);

		// Charts
		CBChartResponse GetChartDataById(Guid chartID);
		/// <summary>
		/// CategoryValue and SeriesValue are typed object.
		/// </summary>
		CBChartFindResultsResponse GetChartFindResults(Guid chartID, object CategoryValue, object SeriesValue);
		/// <summary>
		/// Takes both the chart Guid and an int query id.
		/// </summary>
		bool GetChartCanDeleteQuery(Guid chartId, int queryId);

        // Home Page
        IFormLayout GetHomePageLayout(int objectType, int layoutId);
		/// <summary>
		/// Returns every home page layout with no filter.
		/// </summary>
		IFormLayout[] GetHomePageLayoutList();
		void CheckFindResultsExists();
		/// <summary>
		/// Returns an int for the saved layout.
		/// </summary>
		int SaveHomePageLayout(IFormLayout layout);
		CustomViewInfo[] GetCustomViews(int objectType, TabularViewType viewtype);
        /// <summary>
        /// getPublicQueries has no default, so callers state it.
        /// </summary>
        StoredQueryInfo[] GetStoredQueries(int objectType, bool getPublicQueries);
        Mesa.MesaChartSettingsBase[] GetAllChartsByObjectType(int objectType);
        Mesa.MesaChartSettingsBase GetChartSettingsBase(Guid chartId);
        /// <summary>
        /// isDefaultList is required.
        /// </summary>
        void SaveCustomViews(int objectType, TabularViewType viewType, CustomViewInfo[] customViewList, bool isDefaultList);
		void AddChartWidgetToDashboard(int formLayoutId, Guid chartId);
		void AddFormulaWidgetToDashboard(int formLayoutId, int formulaId);
		void AddCalendarWidgetToDashboard(int formLayoutId, bool isAppointmentWidget);
		/// <summary>
		/// Takes the inputs of all three Add...WidgetToDashboard members at once; formulaId
		/// defaults to -1 and isAppointmentsWidget to false, but chartId has no default, so callers
		/// validating a formula or calendar widget still pass a Guid.
		/// </summary>
		string ValidateAddWidgetToDashboard(int formLayoutId, Guid chartId, int formulaId = -1, bool isAppointmentsWidget = false);

        // Search Settings
        ObjectSearchSettings GetObjectTypeSearchSettings(int objectType, bool isGlobalConflictCheck = false);
		void SortSearchObjects(int[] sortedObjectTypes);
		void SaveFieldSearchSettings(int objectType, string[] fieldIds);
		/// <summary>
		/// Returns a settings array; isGlobalConflictCheck defaults to false here and on
		/// GetObjectTypeSearchSettings.
		/// </summary>
		ObjectSearchSettings[] SaveSearchSettings(ObjectSearchSettings[] searchSettings, bool isGlobalConflictCheck = false);
		/// <summary>
		/// isConflictCheck defaults to false.
		/// </summary>
		SearchViewSettings GetSearchTypes(bool isConflictCheck = false);
		SearchViewSettings GetConflictCheckTypes();

        // Search
        ListFilterResults RunSearch(int objectType, string searchValue, object searchObject = null);
		FilterResultWithObjectType[] RunGlobalSearch(int objectType, string searchValue);
		/// <summary>
		/// searchInactive is an int here, while other search members use inActiveFlag; lastSearch
		/// is a Guid.
		/// </summary>
		Guid SearchRelatedItems(int objectType, int searchInactive, string searchValue, Guid resultsid, out int rowCount, Guid lastSearch);
		/// <summary>
		/// inActiveFlag and isCandidateFlag are ints defaulting to 0, not bools.
		/// </summary>
		Guid RunSearchObjects(int objectType, string searchValue, out int rowCount, int inActiveFlag = 0, int isCandidateFlag = 0);
		/// <summary>
		/// The 2 is part of the name; Get_ConflictCheck_ItemPage below takes a resultsId with a
		/// start index and page size.
		/// </summary>
		ConflictCheckSearchInitialResult RunConflictCheckSearch2(string searchValue, int inActiveFlag = 0);
		ConflictCheckSearchResultItem[] Get_ConflictCheck_ItemPage(Guid resultsId, int startIndex, int pageSize);
		FilterResultForObjectTab[] SplitResultsByObjectType(Guid resultsId);
		SearchFilterField[] GetSearchFilters(SearchFilterCriteria filterCriteria);

		// TimeSheet
		TimeSheetEntryLine[] GetTimeSheetTimeEntries(TimeSheetFilter filter);
		/// <summary>
		/// Takes the same TimeSheetFilter as GetTimeSheetTimeEntries.
		/// </summary>
		TimeSheetMonthData GetTimeEntriesMonthData(TimeSheetFilter filter);

        //Get the rate associated with a BillingGroup or Timekeeper
        decimal GetBillingGroupOrTimekeeperRate(Guid groupOrUserId);
        List<CBKeyValuePair> GetBillingGroupList();
        /// <summary>
        /// getTimekeepersList defaults to false here and on GetBillingGroup.
        /// </summary>
        List<BillingGroupModel> GetBillingGroups(bool getTimekeepersList = false);
        BillingGroupModel GetBillingGroup(Guid groupId, bool getTimekeepersList = false);
        void DeleteBillingGroup(Guid groupId);
        BillingGroupModel UpdateBillingGroup(BillingGroupModel model);
        /// <summary>
        /// Takes only the group id and returns a bool.
        /// </summary>
        bool WillDeleteBillingGroupImpactRates(Guid groupId);

        //Rate Tables
        int GetRateTableVersionsCount(Guid rateTableId);
        /// <summary>
        /// Parameterless, returning every rate table as a list.
        /// </summary>
        List<BillingRateTable> GetBillingRateTables();
        BillingRateTable GetBillingRateTable(Guid tableId);
        /// <summary>
        /// The out totalRows sits before the optional loadAll, which defaults to false.
        /// </summary>
        List<NameGuidType> GetObjectsUsingRateTable(Guid tableId, out int totalRows, bool loadAll = false);
        Guid GetDefaultRateTableIdForObject(Guid objectId);
        /// <summary>
        /// effectiveDate is nullable with no default.
        /// </summary>
        DefaultRateTableChangeStatistics[] GetDefaultRateTableChangeStatistics(DateTime? effectiveDate);
        /// <summary>
        /// clientId is nullable with no default, so callers pass null explicitly.
        /// </summary>
        bool GetAnyMattersLosingExceptions(Guid? clientId);
        /// <summary>
        /// All four ids are optional and default to null; UpdateTimeEntryRates below takes the same
        /// four ids in the same order, so the check and the update can be called with matching
        /// arguments.
        /// </summary>
        bool WillParamUpdateTimeEntryRates(Guid? objectId = null, Guid? userId = null, Guid? groupId = null, Guid? rateTableId = null);
        BillingRateTable GetDefaultBillingRateTable();
        void DeleteBillingRateTable(Guid tableId);
        bool WillDeleteRateTableImpactRates(Guid tableId);
        BillingRateTable UpdateBillingRateTableNameAndId(BillingRateTable model);
        /// <summary>
        /// filter defaults to RateTableVersionsFilter.All.
        /// </summary>
        List<BillingRateTableVersion> GetBillingRateTableVersions(Guid tableId, RateTableVersionsFilter filter = RateTableVersionsFilter.All);
        /// <summary>
        /// getMissingTimekeepers defaults to false on this and the current-version read.
        /// </summary>
        BillingRateTableVersion GetBillingRateTableVersion(Guid versionId, bool getMissingTimekeepers = false);
        BillingRateTableVersion GetBillingRateTableCurrentVersion(Guid tableId, bool getMissingTimekeepers = false);
        void DeleteBillingRateTableVersion(Guid versionId);
        bool WillDeleteRateTableVersionImpactRates(Guid versionId);
        BillingRateTableVersion UpdateBillingRateTableVersion(BillingRateTableVersion model);
        List<BillingRateTableEntry> GetBillingRateTableEntriesByVersion(Guid versionId);
        List<BillingRateTableEntry> GetBillingRateTableEntriesForNewVersion(Guid rateTableId);
        /// <summary>
        /// The out usesDefault sits between the required ids and the optional getDefaultTable,
        /// which defaults to false.
        /// </summary>
        List<BillingRateTableEntry> GetBillingRateTableEntriesByObject(Guid objectId, Guid versionId, out bool usesDefault, bool getDefaultTable = false);
        BillingRateTableFormModel GetBillingRateTableFormModel(Guid objectId);
        BillingRateTableEntry GetBillingRateTableEntry(Guid entryId);
        void DeleteBillingRateTableEntry(Guid entryId);
        /// <summary>
        /// clientId is optional and defaults to null.
        /// </summary>
        void DeleteMatterRateTableExceptions(Guid? clientId = null);
        BillingRateTableEntry UpdateBillingRateTableEntry(BillingRateTableEntry model);
        RateTableExceptionsModel UpdateRateTableExceptions(RateTableExceptionsModel model);
        /// <summary>
        /// option is required, overrideManual defaults to false, and the ids and timeEntryIds list
        /// default to null.
        /// </summary>
        void UpdateTimeEntryRates(RateTableChangeOption option, bool overrideManual = false, Guid? objectId = null, Guid? userId = null, Guid? groupId = null, Guid? rateTableId = null, List<Guid> timeEntryIds = null);
        /// <summary>
        /// Takes two separate models, one for the default table change and one for the time entry
        /// rate update.
        /// </summary>
        void ChangeDefaultRateTableAndUpdateTimeEntryRates(ChangeDefaultRateTableModel defaultRateTableModel, UpdateTimeEntryRatesModel timeEntryRatesModel);

        //Timer
        bool StopTimeExpenseTimers();
		/// <summary>
		/// Returns a string, while the global and ATC start members return a Guid.
		/// </summary>
		string StartTimer(Guid timeExpenseId);
		Guid StartGlobalTimer(Guid timerId);
		/// <summary>
		/// timerId is nullable with no default; description defaults to null and timerTier and type
		/// to 0.
		/// </summary>
		Guid StartATCTimer(Guid? timerId, string description = null, int timerTier = 0, int type = 0);
        /// <summary>
        /// StopGlobalTimer requires keepActive, while StopATCTimer defaults keepActive to false,
        /// saveEvent to true and linkedObjectId to null; both return decimal.
        /// </summary>
        decimal StopGlobalTimer(Guid timerId, bool keepActive);
		decimal StopATCTimer(Guid timerId, bool keepActive = false, bool saveEvent = true, Guid? linkedObjectId = null);
		BillableTimer GetActiveTimer();
		void SaveEntryToTimer(Guid timerId, Guid entryGuid);
		/// <summary>
		/// isFlag is a nullable bool with no default.
		/// </summary>
		void SaveBillableIdToTimer(Guid timerId, Guid billableId, string description, bool? isFlag);
		void SaveDescriptionToTimer(Guid timerId, string description);

        //Quick Search
        ListFilterResults GetObjectsByFieldValue(int objectType, string[] searchFields, string searchValue);
        /// <summary>
        /// Field types are passed as a key and value collection.
        /// </summary>
        CBFieldData[] GetFieldInformationByType(CBKeyValuePairCollection fieldTypes);
        /// <summary>
        /// Returns a DataTable and takes filterOutformulas as a required bool.
        /// </summary>
        DataTable GetFieldInformation(int objecttype, bool filterOutformulas);

		// Stored Queries
        StoredQuery GetStoredQueryById(int queryId);
        /// <summary>
        /// Takes only an object type, while the readers beside it take an int query id.
        /// </summary>
        StoredQuery GetReportDefaultQueryForObjectType(int objectType);
        StoredQuery GetStoredQueryDetailById(int queryId);
        /// <summary>
        /// offset defaults to 0 here and on RunStoredQueryByQuery.
        /// </summary>
        CBChartFindResultsResponse RunStoredQueryById(int queryId, int offset = 0);
        CBChartFindResultsResponse RunStoredQueryByQuery(StoredQuery storedQuery, int offset = 0);
        /// <summary>
        /// Both args and filter are strings.
        /// </summary>
        CBChartFindResultsResponse RunStoredQueryForOutlook(string args, string filter);
        /// <summary>
        /// Returns an int for the saved query.
        /// </summary>
        int SaveStoredQuery(StoredQuery storedQuery);
        void DeleteStoredQuery(int queryId);

		/// <summary>
		/// Takes ids grouped by type in one ObjectIdsByType argument.
		/// </summary>
		void DisposeTestObjects(ObjectIdsByType objectIdsByType);
		/// <summary>
		/// itemTypes is a string defaulting to an empty string.
		/// </summary>
		SearchField[] GetSearchFields(int objectType, string itemTypes = "");
		DropDownInformation GetSearchDropDownValues(int objectType, int itemType);
		/// <summary>
		/// Keyed by a searchId Guid along with the object and item types.
		/// </summary>
		DropDownInformation GetFilteredDropDownValues(Guid searchId, int objectType, int itemType);
		CBActivityGroup[] GetActivityGroups(bool allObjects, int filterProfileId);
		/// <summary>
		/// customListSettingsObjectType and profileId default to 0 and timezone to an empty string;
		/// moreFields is a string list.
		/// </summary>
		CBActivity[] GetActivityPage(Guid resultsId, int startIndex, int pageSize, bool includeGroups, ActivityUserFilter userFilter, List<string> moreFields, int customListSettingsObjectType = 0, string timezone = "", int profileId = 0);
		RecurrenceSettings GetRecurrenceInfo(Guid Id);
		List<OccurrenceModel> GetRecurringDates(DateTime startDate, DateTime endDate);
		/// <summary>
		/// utcOffset is a plain int.
		/// </summary>
		void InsertUpdateRecurrenceException(CBActivity ActivityExceptionInfo, int utcOffset);
		void DeletedRecurrenceException(Guid recurrenceActivityId);
		void UpdateRecentItemsForActivity(Guid objectId, string occurrenceDate);
		void DeleteBrokenRecurrenceInfo(Guid ObjectId, CBActivity ActivityExceptionInfo);
		void SaveActivityFilter(CalendarFilterInfo filter, string Name);
		/// <summary>
		/// objectType defaults to 0.
		/// </summary>
		ListPickerModel GetActivityFilter_Groups(bool includeInactive, int objectType = 0);
		ListPickerModel GetActivityFilter_LinkedTypes();
		void SaveActivityFilter_Groups(ListPickerModel objectGroups);
		/// <summary>
		/// Returns an int for the saved profile.
		/// </summary>
		int SaveCalendarFilterProfile(CalendarFilterProfileModel model);
		bool DeleteCalendarFilterProfile(int filterProfileId);
		CalendarFilterProfileModel GetCalendarFilterProfile(int filterProfileId);
		CBKeyValuePair[] GetExistingCalendarFilterProfiles();
		int GetCustomUsersFilterProfileId();
		/// <summary>
		/// UploadGuidsToResultSet and the first UploadResultSet return a Guid, while the
		/// UploadResultSet overload that takes an existing resultsId returns an int.
		/// </summary>
		Guid UploadGuidsToResultSet(List<Guid> guids, Guid resultsId);
		Guid UploadResultSet(List<Guid> objectList);
		int UploadResultSet(Guid resultsId, List<Guid> objectList);
		ObjectListResult ObjectListRequest(ObjectListRequest request);

        //Get Trust Transactions
        Dictionary<Guid, decimal> GetTrustTransactionBalances(Guid resultsId);

		//Utility
		string GetFieldDisplayValue(object val, string fieldId, string format = "");
		/// <summary>
		/// This overload names the field by object and item type ints instead of a fieldId string;
		/// format defaults to an empty string in both.
		/// </summary>
		string GetFieldDisplayValue(object val, int objectType, int itemType, string format = "");
		/// <summary>
		/// rangesToCopy is a params array, so callers may pass zero or more IndexRange values.
		/// </summary>
		FilterResult CopyResultSet(Guid resultsId, params IndexRange[] rangesToCopy);
		Guid[] GetResultSetObjectIds(Guid resultsId);
		int GetNumberOfPreBills(Guid resultsId);
		/// <summary>
		/// Reports the total and edited record counts through two out parameters.
		/// </summary>
		void SetResultSetInactive(Guid resultsId, bool inactive, bool clearResults, out int totalRecords, out int editedRecords);
		void DeleteWithResultSet(Guid resultsId, bool clearResults);
		/// <summary>
		/// The long overload returns totalRecords, DeletionInfoModel, inBackground and errorMessage
		/// through out parameters, and isUserAction defaults to false; the out parameter named
		/// DeletionInfoModel has the same name as its type.
		/// </summary>
		void DeleteWithResultSet(Guid resultsId, bool clearResults, out int totalRecords, out DeletionInfoModel DeletionInfoModel, out bool inBackground, out string errorMessage, bool isUserAction = false);
		BasicObject[] GetObjectsByPhoneNumber(string phoneNumber, int objectType);
        ListFilterResults GetObjectsByFieldsAndValues(int searchedObjectType, CBKeyValuePairCollection searchFieldAndValue, SearchType searchType, int objectType);
        /// <summary>
        /// deleteAfterMerge defaults to true, so omitting it passes true.
        /// </summary>
        ListFilterResults GetObjectsByMergingResults(int objectType, List<Guid> resultsToMerge, MergeType mergeType, bool deleteAfterMerge = true);
        /// <summary>
        /// includeDependantObjects is required.
        /// </summary>
        BasicObject[] GetLinkedObjects(Guid resultsId, bool includeDependantObjects);
        Role[] GetRoles(RoleType type, bool includeInactive);

        //Security
        bool VerifyObjectOwnership(Guid objectId, Guid ownerId);
		/// <summary>
		/// Takes both object id and type, while SetSecurity takes a whole SecuritySettings.
		/// </summary>
		SecuritySettings GetSecurityForObject(Guid objectId, int objectType);
		void SetSecurity(SecuritySettings settings);
		void CreateCustomSecurityProfile(ProfileList[] list, string Name);
		void SaveCustomSecurityProfile(ProfileList[] list);
		void SaveGroupList(int profileid, List<Guid> groups);
		GroupInfo[] GetGroupList(int profileid);
        //Rebuild Security
		bool GetSecurityLevel(int profileid);
		void SaveSecurityGrid(List<ObjectSecurity> security, int profileid);
		ObjectSecurity[] LoadSecurity(Guid userid, int profileid);
		ObjectSecurity[] LoadObjectTypes();
		ProfileList[] ViewSecurityProfileList(int profileid);
		SecurityProfileUser[] ProfileUsers(int profileid);
		/// <summary>
		/// Takes an id, a name, a bool level and a description, and returns an int.
		/// </summary>
		int SetSecurityProfile(int profileid, string Name, bool level, string description);
		/// <summary>
		/// records is an int passed with the user list, profile id and name.
		/// </summary>
		void ApplySecurityProfile(List<Guid> userids, int profileid, string name, int records);
		void UpdateBillingEntriesSecurity(int profileid);
        ProfileList GetSecurityProfileList(int profileid);
        DefaultSecurityByObject[] GetDefaultSecurityForUser(Guid userid);
        /// <summary>
        /// This parameterless overload returns SecurityProfile[], while the one above takes a
        /// profile id and returns one ProfileList.
        /// </summary>
        SecurityProfile[] GetSecurityProfileList();
        void DeleteSecurityProfile(int profileid);
        CBUserSecuritySettings GetCBUserSecuritySettings(Guid userid);
        CBUserSecuritySettings GetProfileSecuritySettings(int profileid);
        UserPermission[] GetProfilePermissions(int profileid);
        /// <summary>
        /// Takes the permission list, the settings and the profile id together.
        /// </summary>
        void SaveProfilePermissions(List<UserPermission> permissions, CBUserSecuritySettings settings, int profileid);
        /// <summary>
        /// Takes only old and new password strings, with no user id parameter.
        /// </summary>
        void ChangePassword(string OldPassword, string NewPassword);

        //RelatedTab
        void VerifyTempdb();
		CBKeyValuePair[] GetRelatedTabItemCounts(Guid objectId, int objectType);
		CBEditRelatedItems GetRelatedTabSettings(int objectType);
		void SaveRelatedTabSettings(CBEditRelatedItems settings);

		//Customize List
		CBCustomizeListModel GetCustomListSettings(int objectType, TabularViewType viewType, int customViewId = -1, ListDefault defaultType = ListDefault.Default, int gridId = -1, bool includeDropDowns = false);
		void SetCustomListSettings(CBCustomizeListModel listSettings);
		CBCustomizeListSettings GetTabularListSettings(int objectType, TabularViewType viewType);
		void SetTabularListSettings(CBCustomizeListSettings settings);
		/// <summary>
		/// Returns a DataSet; the three readers below do too.
		/// </summary>
		DataSet Get_TabularViews(int objectType, TabularViewType viewType);
		/// <summary>
		/// viewType is an int here, while Get_TabularViews above takes TabularViewType.
		/// </summary>
		DataSet Get_TabularViewDetail(int tablularViewID, int objectType, int viewType, int viewSize);
		DataSet Get_TabularViewColWidthDefaults(string fields, int resolution);
		DataSet Get_AutoCompleteOutlook(int objectType, string searchTerm);
		/// <summary>
		/// Returns void despite the Get_ prefix; dsDataView and isDefault are passed by ref, so
		/// callers assign both before the call.
		/// </summary>
		void Get_DataView(int objectType, ref DataSet dsDataView, ref bool isDefault);

        // Maps
        MapAddressModel[] GetAddresses(Guid resultsId, int objectType, int startIndex, int pageSize);

		//SystemFormula
		SystemFormula[] GetSystemFormulas(int formLayoutId);
		/// <summary>
		/// A call with one int matches both GetSystemFormula overloads; C# prefers the one that
		/// needs no default filled in, so it binds to GetSystemFormula(int formulaId) below.
		/// </summary>
		SystemFormula GetSystemFormula(int formulaId, int formLayoutId = -1);
		SystemFormula GetSystemFormula(int formulaId);
		/// <summary>
		/// Returns an int for the saved formula.
		/// </summary>
		int SetSystemFormula(SystemFormula formula);
		void DeleteSystemFormula(int formulaId);
		/// <summary>
		/// Returns the result as a string.
		/// </summary>
		string CalculateFormula(int formulaId);

		//QuickLink
		QuickLink[] GetQuickLinks();

		//Canvas
		SystemLogModel GetSystemLogs(DataTableRequestModel requestModel, string startDate, string endDate);

		//Workflow
		WorkflowMyTask[] GetWorkflowTasks();
		/// <summary>
		/// Takes both object id and type.
		/// </summary>
		WorkflowActionViewModel[] GetWorkflowActions(Guid objectId, int objectType);
        WF_SubissionResult Set_Workflow_Kill(Guid objectId);
        WorkflowStatusLogItem[] Get_WorkflowHistory(Guid objectId);
        void Workflow_Start(Guid ObjectId, int WorkflowId);
        /// <summary>
        /// Takes the field list with an action id and a status node id.
        /// </summary>
        WF_SubissionResult Workflow_TakeAction(List<FieldInformation> fields, int actionId, int statusNodeId);
        /// <summary>
        /// Takes an action id and an object id.
        /// </summary>
        FieldInformation[] Get_Workflow_ActionFormFields(int actionId, Guid objectId);
        WorkflowDefinition GetWorkflowDetails(int workflowId);
        
		//Email Message
		Guid SendEmailMessage(string subject, string body, RecipientCollection recipients, bool isBodyHtml = false, params Guid[] relateTo);
		/// <summary>
		/// The first SendEmailMessage uses params Guid[] relateTo after the optional isBodyHtml, so
		/// relating objects positionally requires passing isBodyHtml first; this overload and the
		/// next take List&lt;Guid&gt; and attachments, and the next adds sender name and address.
		/// </summary>
		Guid SendEmailMessage(string subject, string body, RecipientCollection recipients, AttachmentCollection attachments, List<Guid> relateTo, bool isBodyHtml = false);
		Guid SendEmailMessage(string subject, string body, string senderName, string senderAddress, RecipientCollection recipients, AttachmentCollection attachments, List<Guid> relateTo, bool isBodyHtml = false);

		//Trust Account
		AccountTransaction[] Get_TrustAccountTransactions(int linkedType, Guid linkedId);
		/// <summary>
		/// Keyed by a SearchId Guid.
		/// </summary>
		AccountSummaryInfo Get_TrustAccountSummary(Guid SearchId);

		//Billing
		MatterDashboard
		GetBillingEntrySummary(Guid BillableId, bool showPosted, DateTime? billingStartDate = null, DateTime? billingEndDate = null);
		/// <summary>
		/// Both balance readers take a matter Guid and return decimal; the one below it takes an
		/// int trust account id instead.
		/// </summary>
		decimal Get_RetainerAccountBalance(Guid matterId);
		decimal Get_TrustAccountBalance(Guid matterId);
		decimal Get_TrustAccountBalanceByTrustAccount(int trustAccountId);
		/// <summary>
		/// Returns both the object's settings and the global settings through two out parameters.
		/// </summary>
		void GetGeneralPaymentSettings(Guid? objectId, out GeneralPaymentObjectSettings paymentSettings, out GeneralPaymentObjectSettings globalSettings);
		void SetPaymentProcessorSettings(GeneralPaymentObjectSettings settings, Guid objectId);
		/// <summary>
		/// useDefault and useClient are both required.
		/// </summary>
		void SetVatTaxObjectSettings(Guid objectId, VatTaxSettingsModel settings, bool useDefault, bool useClient);
		void SetBillGenerationSettings(BillGenerationSettings settings);
		/// <summary>
		/// Takes one TrustTransactionFilter and returns a FilterResult.
		/// </summary>
		FilterResult FilterTrustTransactions(TrustTransactionFilter filter);
		bool Get_TransactionIsAppliedDownstream(int trustAccountId, Guid paymentId);
		/// <summary>
		/// amountToChangeTo is a decimal.
		/// </summary>
		bool ImpendingNegativeBalanceForTrustAccount(Guid transferId, decimal amountToChangeTo);
		Guid GetPaymentIdByTrustTransactionId(Guid transactionId);
		NameGuidType GetClientFromMatterId(Guid matterId);

        //Timekeeper
        List<BillableEventModel>
		GetBillableEventsForDashboard(BillableEventsDashboardFilter filter, DataTableRequestModel requestModel,
			out int totalRows);
		/// <summary>
		/// save is required and utcOffset defaults to 0; the activity form below adds a userId.
		/// </summary>
		InvoiceModels.TimeExpense GetTimeExpenseFromBillableEvent(Guid objectId, bool save, int utcOffset = 0);
		InvoiceModels.TimeExpense GetTimeExpenseFromActivity(Guid objectId, Guid userId, bool save, int utcOffset = 0);
		/// <summary>
		/// The billable event form takes a matterId, while the activity form below does not.
		/// </summary>
		void LinkTimeExpenseToBillableEvent(Guid objectId, Guid entryGuid, Guid userId, Guid matterId);
		void LinkTimeExpenseToActivity(Guid objectId, Guid entryGuid, Guid userId);
		List<APCenterAtAGlanceModel> GetBillableEventsAtAGlance(BillableEventsDashboardFilter filter);
		void ExcludeBillableEvent(Guid objectId, int objectType, Guid userId);
		/// <summary>
		/// Takes a list of requests, while the single form above takes id, type and user.
		/// </summary>
		void ExcludeBillableEvents(List<BillableEventsRequest> request);
		void IncludeBillableEvent(Guid objectId, int objectType, Guid userId);

		//Preview Bill
		Invoice[] GetInvoicesByMatter(Guid matterId, bool? hasBalance, bool noPrebills = false, DateTime? minDate = null, DateTime? maxDate = null);
		/// <summary>
		/// isBillable is a nullable bool with no default.
		/// </summary>
		Matter[] Get_Matters(Guid matterId, bool? isBillable);
		/// <summary>
		/// Takes the QuickFormType enum with the parent's id and type.
		/// </summary>
		FieldInformation[] GetQuickViewFields(Guid objectId, int objectType, QuickFormType formType, Guid parentId, int parentType);
		/// <summary>
		/// Returns a DataSet and hands back four values through ref parameters, one each of int,
		/// Guid, DateTime and string, all of which callers must assign before the call.
		/// </summary>
		DataSet QuickViewOperation(int operation, int argint1, int argint2, Guid argguid1, Guid argguid2, DateTime argdate1, DateTime argdate2, string argvarchar1, string argvarchar2, ref int outint, ref Guid outguid, ref DateTime outdatetime, ref string outvarchar);

		// Email
		Email GetEmailInformation(Guid emailId);
		List<EmailAddress> GetEmailAddresses(List<Guid> linkedItems, bool primaryOnly);
		/// <summary>
		/// Returns a string plus an out list of link information and an out duplicate flag.
		/// </summary>
		string EmailAddressGetLinkedItems(Guid emailId, List<string> emailList, out List<EmailAddress> linkInformation, out bool hasDuplicateResults);
		/// <summary>
		/// includeInactive defaults to false and emailIds to null here and on GetAttachables below.
		/// </summary>
		LinkedObject[] EmailAddress_GetAllLinkedItems(List<string> emailAddresses, List<int> linkedTypes, bool includeInactive = false, List<Guid> emailIds = null);
		Attachable[] GetAttachables(string[] emailAddresses, int[] linkedTypes, bool includeInactive = false, List<Guid> emailIds = null);
		OutlookCreateResult CreateOutlookMail(OutlookEmail emailObject);
		string LinkToEmail(string emailId, List<string> emailList);
		bool EmailAddressExists(List<string> emailList);
		/// <summary>
		/// CrcId is an int and CreateDate a non-nullable DateTime.
		/// </summary>
		Guid AddEmailMessage(Email EmailInformation, int CrcId, DateTime CreateDate);

        //Resume
        void ParseResumeDocument(Guid attachmentId, bool createCandidate, Guid linkedObjectId, ref Guid newCandidateId, ref List<ListItem> existingCandidates, ref bool ParsedResumeIsValid);
		/// <summary>
		/// Both resume document members return Attachment_SubmissionResult.
		/// </summary>
		Attachment_SubmissionResult SanitizeResumeDocument(Guid attachmentId, Guid candidateId);
		Attachment_SubmissionResult AddThirdPartyHtmlResumeDocument(LookupCandidateModel info);

        //Relationship
        BasicObject[] GetRelatedObjects(List<Guid> objectIds, int[] objectTypes, ActiveObjects activeObject);

        //ConflictCheck
        bool CanConflictCheck(int objectType);

        //Import
        Guid RunImport(Guid settingsId, Guid importFileId);

		//Import File
		ImportSettingsInfo[] ImportGetSettingsFiles(UploadFileType typeOfImport);

		//Process Monitor
		ProcessStatus GetProcessStatus(Guid processId, bool details);
		/// <summary>
		/// The process monitor members all key on a processId Guid; SetProcessStatus takes an int
		/// percent and a message, and SetProcessException takes a percent and an error message.
		/// </summary>
		ProcessStatus GetProcessStatusRepeat(Guid processId);
		void SetProcessStatus(Guid processId, int currentPercent, string message);
		void CancelProcess(Guid processId);
		bool ProcessHasBeenCancelled(Guid processId);
		void ClearProcessStatus(Guid processId);
		void SetProcessException(Guid processId, int percentComplete, string errorMessage);

        //TagSearch
        Guid RunTagSearch(TagSearch query, out int rowCount);
	/// <summary>
	/// Same shape as RunTagSearch above: a query object in, a Guid and an out rowCount back.
	/// </summary>
	Guid RunDailyReportSearch(DailyReportSearch query, out int rowCount);

        //Results
        BasicObject[] GetGridPage(Guid resultsId, int objectType, int startRow, int pageSize, int viewId);
        /// <summary>
        /// Returns an int and takes a resultsId, item id, item type and page size.
        /// </summary>
        int AddResultSetToLineItem(Guid resultsId, int objectType, Guid ItemId, int itemType, int pageSize);

		// Open Word
		string GetWordDocumentText(Guid attachmentId);
		bool AllowedToCreate(int objectType);
		void ConvertAttachmentDocToDocx(Guid attachmentId);
		CBFileInfo ConvertAttachmentToPdf(Guid attachmentId);
		string GetTemporaryAttachmentPath(string attachmentId);
		void DeleteTemporaryAttachment(Guid attachmentId);
		/// <summary>
		/// parentObjectId defaults to null, parentItemId to -1 as a long, and sendToSharePoint to
		/// false.
		/// </summary>
		void FinalizeAttachmentUpload(Guid attachmentId, Guid? parentObjectId = null, long parentItemId = -1, bool sendToSharePoint = false);
		/// <summary>
		/// start defaults to 1 and take to -1.
		/// </summary>
		List<FileSystemNodeCollection> GetNodeCollection(string path, int start = 1, int take = -1);
		List<FileSystemNodeCollection> GetMappedNodeCollection(int objectType);
		/// <summary>
		/// itemId is a long here and on GetItem, where it is nullable.
		/// </summary>
		void RenameItem(long itemId, string newName);
		FileSystemNodeCollection AddNewFolder(string collectionPath, string folderName);
		FileSystemNodeCollection GetItem(string path, long? itemId = null);
		/// <summary>
		/// Returns an int array.
		/// </summary>
		int[] PopulateTypeFolder(int objectType, int queryId);
		WordAddinSession GetWordSessionInfo(Guid sessionId);
		CBKeyValuePair CheckForPortalFolder(Guid objectId);
		void SetPortalFileRevisionNumber(Guid objectId);
		/// <summary>
		/// Both ids are nullable: objectId has no default, while itemId defaults to null.
		/// </summary>
		string GetVirtualPath(Guid? objectId, long? itemId = null);
		void EntityCreatePlaceholder(int newObjectType, Guid newObjectID, Guid relatedToID);
		void UpdateEntity(Guid entityId, int entityType, CBKeyValuePairCollection fieldValues);
		/// <summary>
		/// T must be a class implementing IEntityObject, and the id is an int, as on GetEntityById.
		/// </summary>
		void DeleteEntityById<T>(int entityId) where T : class, IEntityObject;

        // Mail Merge
        void MailMergeGetObjectTypesAndSections(out CBTabBarOption[] objectTypes, out string[] sections);
        /// <summary>
        /// hidePublicTemplates is required.
        /// </summary>
        MailMergeTemplate[] MailMergeGetWordTemplateList(int objectType, bool hidePublicTemplates);
        MailMergeTemplate[] MailMergeGetTemplateRevisions(int templateId, bool includeBaseTemplate);
        MailMergeTemplate MailMergeGetTemplateInfo(int templateId);
        int MailMergeAddUpdateTemplate(MailMergeTemplate template);
        void SetMailMergeTemplateObjectType(int templateId, int objectType);
        void MailMergeDeleteTemplate(int templateId);
        /// <summary>
        /// offset and size are longs, so positions beyond the int range can be expressed.
        /// </summary>
        MesaFile GetMergeTemplateData(int templateId, long offset, long size);
        /// <summary>
        /// Takes raw bytes and an append flag.
        /// </summary>
        void SetMergeTemplateData(int templateId, byte[] bytes, bool append);

		//Phone
		string PlaceCall(string phoneNumber);

		//Multitenancy
		void UpdateUsersDatabasePartition(int? DatabasePartitionId);
		/// <summary>
		/// databasePartitionId is a nullable int.
		/// </summary>
		void UpdateObjectsDatabasePartition(Guid objectId, int? databasePartitionId);
		DatabasePartitionItem[] GetDatabasePartitions();
		/// <summary>
		/// Returns the partition id and name through two out parameters, the id nullable.
		/// </summary>
		void GetUserDatabasePartition(out int? databasePartitionId, out string databasePartitionName);
		void GetObjectsDatabasePartition(Guid objectId, out int? databasePartitionId, out string databasePartitionName);

		//Auto Increment
		int GetCurrentMaxForField(int objectType, int itemType);

        // Merge Models
        CBFileInfo MergeWordDocument(Guid objectId, int templateId);
        /// <summary>
        /// sendToSharePoint defaults to false.
        /// </summary>
        Guid MergeAndLinkWordDocument(Guid objectId, int templateId, bool sendToSharePoint = false);
        /// <summary>
        /// section is a string, as are the sections returned by EMailMergeGetTemplateSections.
        /// </summary>
        MergeTemplateInfo[] EMailMergeGetTemplatesList(int objectType, bool hidePublicTemplates, string section);
        string[] EMailMergeGetTemplateSections(int objectType);
        MergeTemplateInfo GetMailMergeBasic(Guid objectId, int templateId);
        MergeTemplateInfo GetMailMergeTemplate(int templateId);

        // OutlookTaskList
        ActivityFilterResult FilterTaskList(ActivityFilter filter);
        /// <summary>
        /// activityIds is a string array defaulting to null.
        /// </summary>
        ActivityAssignment[] GetActivityAssignments(string[] activityIds = null);
        /// <summary>
        /// Returns a Tuple pairing an ActivityTask with a bool, and takes the activity id as a
        /// string.
        /// </summary>
        Tuple<ActivityTask, bool> GetTask(string activityId);
        /// <summary>
        /// lookupField defaults to -1.
        /// </summary>
        ActivityTaskPage GetTaskListPage(Guid resultsId, int startIndex, int pageSize, int lookupField = -1);
        ActivityTaskPage GetTaskframePage(Guid resultsId, int startIndex, int pageSize);
        KanbanChecklistModel[] GetTaskframeChecklists(Guid activityId);
        KanbanBoardModel[] GetKanbanBoards(bool excludeReadOnly);
        KanbanBoardModel LoadKanbanBoard(Guid boardId);
        void SaveKanbanBoard(KanbanBoardModel board);

        void DeleteKanbanBoard(Guid boardId);

        KanbanUserModel[] GetTaskframeUsers(Guid boardId);
        CBKeyValuePair[] GetKanbanTaskLists(Guid boardId);
        void SetKanbanTaskLists(CBKeyValuePair[] lists, Guid boardId);
        void SetKanbanBoardUsers(KanbanUserModel[] users, Guid boardId);
        void SaveTaskframeChecklists(KanbanChecklistModel[] checklists, Guid activityId);
        /// <summary>
        /// Returns a string; toListPosition is an int.
        /// </summary>
        string MoveKanbanTask(Guid activityId, Guid toListId, int toListPosition);
        /// <summary>
        /// resultsId is a string here, and message comes back through out.
        /// </summary>
        void AddKanbanTasksToList(string resultsId, Guid toListId, out string message);
        void SetListForKanbanTasks(List<Guid> activityIds, Guid listId);
        /// <summary>
        /// Renames by old and new name strings, with no list id.
        /// </summary>
        void ChangeKanbanListName(string oldName, string newName);

        // MatterMetrics
        void SaveMatterMetricSettings(MatterMetricSettings settings);
        void SaveMatterMetricDetailSettings(CBKeyValuePairCollection details);
        MatterMetricSettings GetMatterMetricSettings();
        List<MatterMetricHistoryItem> GetMatterMetricHistory(Guid relatedId);
        FilterResult MatterMetricReportFilter(MatterMetricReportFilter filter);
        MatterMetricReportResponse MatterMetricReportGetPage(Guid resultsId, int start, int pageSize, MatterMetricReportColumn[] columns, MatterMetricReportFilter filter);
        MatterMetricReportResponse MatterMetricsReportGetFullReport(MatterMetricReportFilter filter, MatterMetricReportColumn[] columns);
        MatterMetricSettingsDropDowns GetMatterMetricSettingsDropDowns(int matterSeparatorObjectType);
        CBKeyValuePair[] GetMatterMetricDetailSettings();
        /// <summary>
        /// noLimitDateRange and showLimitPeriod both default to false.
        /// </summary>
        MatterMetricsModel GetMatterMetrics(Guid objectId, int objectType, bool noLimitDateRange = false, bool showLimitPeriod = false);
        void SaveMatterMetrics(MatterMetricsModel matterMetrics);
        void DeleteMatterMetric(int metricId);

        //WordAddIn
        void GetUserEmailAndDisplayName(Guid userId, out string displayName, out string userEmail);

        // CBSettingsService
        T GetServerSettings<T>() where T : class, new();
		/// <summary>
		/// T must be a class with a public parameterless constructor; objectId is nullable and
		/// lookupFields is a params int array.
		/// </summary>
		T GetObjectSettings<T>(Guid? objectId, params int[] lookupFields) where T : class, new();
		/// <summary>
		/// SaveServerSettings puts no constraint on T, unlike the two readers above.
		/// </summary>
		void SaveServerSettings<T>(T settingsToSave);
		CBSettingsGroup[] GetSysAdminSettings();

        // SysAdminService
        void CalculateFormulasForResultSet(Guid resultsId, bool deleteResultSet = false, bool unpauseOnCompletion = false);
		/// <summary>
		/// Takes nothing and returns a Guid.
		/// </summary>
		Guid RecalculateAllFormulas();
		ReceivedMessageStatus GetFormulaLatestMessages(Guid HandleId);
		/// <summary>
		/// Both pause overloads return an int, the same type
		/// UnpauseFormulaCalculationByPausedCalculationId takes; the Guid referenceId appears on
		/// the second pause overload and on UnpauseFormulaCalculationByReferenceId.
		/// </summary>
		int PauseFormulaCalculation(string comments);
		int PauseFormulaCalculation(Guid? referenceId, string comments);
		/// <summary>
		/// deleteResultSet defaults to false on both unpause members.
		/// </summary>
		void UnpauseFormulaCalculationByPausedCalculationId(int pausedCalculationId, bool deleteResultSet = false);
		void UnpauseFormulaCalculationByReferenceId(Guid referenceId, bool deleteResultSet = false);

		// Utils
		Guid Utils_RebuildAllIndexes();
		void Utils_PostAllInvoices();
		void Utils_UnPostAllInvoices();
		void Utils_UnPostLastBillOnAllMatters();
		void Utils_RepopulateAccountRegisters();
		void Utils_CreateDashboards();
		/// <summary>
		/// fromDate is a nullable DateTime with no default.
		/// </summary>
		void Utils_AutoAllocateAccountsPayable(DateTime? fromDate);
		void Utils_AutoAllocatePaymentsAndCredits(DateTime? fromDate);
		void Utils_ConvertImportedPaymentsToUnallocated();
		/// <summary>
		/// Takes an int field and returns a string.
		/// </summary>
		string Utils_CreateTrustAccounts(int bankAccountNameField);
		int Utils_ColorAllUncoloredActivitiesWithUserLookup(int userLookupField);
		void Utils_LogUtilityRun(UtilitiesAuditLogModel utility);
		/// <summary>
		/// Returns a Guid and also a processId through out.
		/// </summary>
		Guid Utils_RunRateTablesImport(int objectType, int importField, Guid importFileGuid, out Guid processId);
        /// <summary>
        /// The nullable opening balance date comes after the out processId and has no default.
        /// </summary>
        Guid Utils_RunChartOfAccountsImport(Guid importFileGuid, out Guid processId, DateTime? openingBalanceJournalEntryDate);
        /// <summary>
        /// csvImportType is an enum.
        /// </summary>
        Guid Utils_RunUtilityImport(Guid importFileGuid, out Guid processId, CsvImportType csvImportType);
        /// <summary>
        /// importType is an int here, unlike the enum on Utils_RunUtilityImport.
        /// </summary>
        string Utils_ValidateCsv(Guid importFileGuid, int importType);
        
        // Invoice
        void SetInvoiceItemsPriceAndPermission(Guid resultsId);
        /// <summary>
        /// isAddExistBillingEntry defaults to false.
        /// </summary>
        void SetInvoiceItemsPriceAndPermissionById(List<Guid> invoices, bool isAddExistBillingEntry = false);
        /// <summary>
        /// Every argument is required, including both entry dates, the issue date and flatFeeAmount
        /// as a decimal.
        /// </summary>
        Guid GenerateInvoice(int billableObjectType, CBObjectData clientObject, CBObjectData[] billableObjects, DateTime entryDateStart, DateTime entryDateEnd, Guid resultsId, DateTime issueDate, decimal flatFeeAmount);
        void LinkItemToInvoice(Guid invoiceId, Guid lineItemId);
        FeeReceiptGroupSection[] GetFeeReceiptReportData(RevenueAndCommissionsReportFilter filter);
        GetPaymentsByCaseSummary[] GetPaymentsByCaseReportData(RevenueAndCommissionsReportFilter filter);
        RevenueAndCommissionsReportLine[] GetRevenueAndCommissionsReport(RevenueAndCommissionsReportFilter filter);
        RevenueAndCommissionsSummaryLine[] GetRevenueAndCommissionsSummary(RevenueAndCommissionsReportFilter filter);
        TimekeeperAnalysisLine[] GetTimekeeperAnalysis(TimekeeperAnalysisFilter filter);
        MonthlyProductivityLine[] GetMonthlyProductivity(MonthlyProductivityFilter filter);
        TimeEntriesReportLine[] GetTimeEntriesReport(TimeEntriesReportFilter filter);
        BillingRealizationReportLine[] GetBillingRealizationReport(BillingRealizationReportFilter filter);
        CalendarReportLine[] GetCalendarReport(CalendarReportFilter filter);
        TimeEntriesApprovalLine[] GetTimeEntriesApproval(TimeEntriesApprovalFilter filter);
        TimeEntriesApprovalLine[] GetPrebillApprovalLineItems(PrebillApprovalLineItemFilter filter);
        TimeEntriesApprovalLine[] GetHeldPrebillApprovalLineItems(PrebillApprovalLineItemFilter filter);
        TimeEntriesApprovalLine[] GetUnapprovedPrebillApprovalLineItems(PrebillApprovalLineItemFilter filter);
        BillJournalReportLine[] GetBillJournalReport(BillJournalReportFilter filter);

        /// <summary>
        /// forceCalculation defaults to false.
        /// </summary>
        decimal GetInterestForInvoice(Guid invoiceId, bool forceCalculation = false);
        /// <summary>
        /// The posted date comes back as a string.
        /// </summary>
        string GetInvoicePostedDate(Guid invoiceId);
		InvoiceModel GetBasicInvoiceModel(Guid invoiceId);
		InvoiceModel GetMatterHistoryBillTransactions(BillHistoryEntryFilter filterData);
        /// <summary>
        /// groupPayments is required and forPrint and getDocument default to false; testFields and
        /// testFieldIds sit alongside invoiceMoreFieldIds.
        /// </summary>
        InvoiceModel GetModelDetails(Guid clickedInvoiceId, GridColumn[] testFields, GridColumn[] testFieldIds,
			GridColumn[] invoiceMoreFieldIds, bool groupPayments, bool forPrint = false, bool getDocument = false);
		InvoiceModel GetInvoiceModelSettings();
		/// <summary>
		/// allAccounts defaults to true and onlyTrust to false.
		/// </summary>
		List<InvoiceTrustModel> GetTrustAccountsWithCalculatedBal(Guid billableId, Guid invoiceId, bool allAccounts = true, bool onlyTrust = false);
		InvoiceModel GetInvoiceLineItems(Guid clickedInvoiceId, DateTime? startDate, DateTime? endDate, Guid? filterUser, Guid? filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take);
		InvoiceModel GetUnbilledLineItems(Guid? invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterUser, Guid? filterMatter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, int start, int take);
		/// <summary>
		/// getLatestPostedInvoice defaults to false.
		/// </summary>
		Guid GetLatestInvoiceForMatter(Guid matterId, bool getLatestPostedInvoice = false);
		bool GetMatterHasPaymentsBeforeClosingDate(Guid billableId);
		/// <summary>
		/// billableId is nullable with no default and effectiveDate is a string.
		/// </summary>
		BillingSplitModel GetBillableSplits(Guid? billableId, bool usePartners, string effectiveDate);
		void SetBillableSplits(BillingSplitModel settings);
		SplitBillSettings GetSplitBillSettings(Guid billableId);
		void SetSplitBillingSettings(SplitBillSettings splitBillSettings);
		/// <summary>
		/// billableId defaults to null here and on GetBillingCodeSettingsModel.
		/// </summary>
		PostInvoiceModel GetPostInvoiceModel(Guid? billableId = null);
		void SetPostInvoiceModel(PostInvoiceModel settings);
		BillingCodeAndFriendsSettingsModel GetBillingCodeSettingsModel(Guid? billableId = null);
		VatTaxSettingsModel GetVatTaxSettingsModel(Guid? objectId = null);
		/// <summary>
		/// objectId defaults to null and isBillableObject to false.
		/// </summary>
		VatTaxSettingsModel GetDefaultVatTaxSettingsModel(Guid? objectId = null, bool isBillableObject = false);
		void SetBillingCodeSettingsModel(BillingCodeAndFriendsSettingsModel settings);
		CBFileInfo GetSharedDocument(Guid objectid);
		/// <summary>
		/// isResend is required.
		/// </summary>
		PortalEmailVerification SendClientPortalEmail(string email, Guid matterId, bool isResend);
		/// <summary>
		/// portalUserID is an int, and email and makeActive are required.
		/// </summary>
		PortalEmailVerification ToggleClientPortalUserActive(int portalUserID, string email, bool makeActive);
		ClientPortalShareObjectModel GetClientPortalSharingData(Guid objectId, int objectType);
		bool GetClientPortalSystemEnabled();
		string GetClientPortalURL();
		string SaveClientPortalSharingData(ClientPortalShareObjectModel model);
		TrustReplenishment GetGlobalTrustReplenishment();
		InvoiceTemplate GetInvoiceTemplate(Guid? billableId = null);
		SettingsModel GetSettingsModel();
		int GetSettingIdByKey(string settingKey);
		BillingSystemSettings GetBillingSystemSettings();
		ClientPortalSettingsView GetClientPortalSettings(Guid? matterId = null);
		/// <summary>
		/// serverLevelSave defaults to true, as on SetAccountingSettingsModel.
		/// </summary>
		void SetClientPortalSettings(ClientPortalSettings settings, bool serverLevelSave = true);
		string CreateSessionToViewPortal(Guid matterId);
		ClientPortalUser[] GetPortalUsersForMatter(Guid matterId);
		FileSystemSettingsModel GetFileSystemSystemSettings();
		/// <summary>
		/// The user count comes back through out alongside the settings.
		/// </summary>
		PrebillApprovalLicense GetPrebillApprovalLicenseSettings(out int prebillApprovalUsers);
		/// <summary>
		/// Two counts come back through out parameters.
		/// </summary>
		TorlaroLicense GetLicenseSettings(out int activeUsers, out int activePrebillUsers);
		void UpdateLicenseSettings(int licenseCount, string notes);
		AutoIncrementSettings GetAutoIncrementSettings();
		void SetAutoIncrementSettings(AutoIncrementSettings settings);
		void RemoveAutoIncrementValue(Guid objectId, int itemType);
		/// <summary>
		/// issueDate is a string, balance a decimal, and accountIds defaults to null.
		/// </summary>
		InvoiceModel GeneratePossiblePrebillPayoff(Guid invoiceId, string issueDate, decimal balance, int[] accountIds = null);
		bool GetInvoiceHasAnyInactiveEntries(Guid invoiceId);
		/// <summary>
		/// distributedAmount is a decimal.
		/// </summary>
		CBObjectData
			GetPaymentCreditForDistributedUnallocatedPayment(int billingPaymentUnallocatedId, decimal distributedAmount);
		PaymentCredit GetNewPayment(Guid lookupObjectId, bool isCredit);
		/// <summary>
		/// billableObjectField defaults to 0 here and on GetCredit; GetRefund below uses the plural
		/// billableObjectFields.
		/// </summary>
		PaymentCredit GetPayment(Guid? paymentId, int billableObjectField = 0);
		PaymentCredit GetCredit(Guid? creditId, int billableObjectField = 0);
		/// <summary>
		/// The plain and distinct readers take the same PaymentTypesFilter.
		/// </summary>
		PaymentTypes GetPaymentTypes(PaymentTypesFilter filter);
		PaymentTypes GetPaymentTypesDistinct(PaymentTypesFilter filter);
		/// <summary>
		/// The total row count comes back through out, as on GetVendorsForAPCenter.
		/// </summary>
		List<VendorViewModel> GetClientsForClientsCenter(APCenterFilter filter, DataTableRequestModel requestModel,
            out int totalRows);
		List<APCenterAtAGlanceModel> GetClientsCenterAtAGlance();
		Refund GetNewRefund(Guid lookupObjectId);
		Refund GetRefund(Guid? refundId, int billableObjectFields = 0);
		VendorBillRefund GetNewVendorBillRefund(Guid lookupObjectId);
		VendorBillRefund GetVendorBillRefund(Guid? refundId);

		// Reports
		ReportsList GetReportsHomeView(bool? IsActive = null, string ReportSearch = null);
		/// <summary>
		/// ReportId is a nullable int defaulting to null.
		/// </summary>
		List<ReportTabPermissions> GetReportsTabAuthorization(Guid UserId, int? ReportId = null);
		/// <summary>
		/// getUsersInGroup defaults to true.
		/// </summary>
		List<ReportTabPermissions> GetUsersAndGroupsForTabs(bool getUsersInGroup = true);
		int GetReportParentTab(int reportId);
		Report GetReportById(int reportId);
		int GetReportIdByActionKey(string actionKey);
		ReportInfo GetReportDataLite(int reportId, ReportFilter[] filters);
		/// <summary>
		/// filterResult defaults to null.
		/// </summary>
		ReportInfo GetReportData(int reportId, ReportFilter[] filters, FilterResult filterResult = null);
		/// <summary>
		/// Rows are addressed by minRow and maxRow rather than a start index and page size.
		/// </summary>
		ReportDataTable GetReportDataPage(int reportId, ReportFilter[] reportFilters, Guid resultsId, int minRow,
			int maxRow);
		ReportFooter GetReportFooter(int reportId, ReportFilter[] filters, Guid resultsId, int rowCount);
		/// <summary>
		/// Errors come back through a ref string, and reportId is also by ref, so both must be
		/// assigned before the call.
		/// </summary>
		bool SaveReport(Report report, ref string errMessage, ref int reportId);
		bool DeleteReport(int reportId, ref string errMessage);
		bool CopyReport(int reportId, string reportName, ref string errMessage, ref int newReportId);
		/// <summary>
		/// reportId defaults to 0.
		/// </summary>
		bool ReportNameExists(string reportName, int reportId = 0);
		/// <summary>
		/// Reports failure through a ref errMessage, like the other report save members.
		/// </summary>
		bool SaveReportTabs(List<ReportTab> tabs, List<ReportSaveTabPermissions> tabPermissions, ref string errMessage);
		int GetResultSetObjectType(Guid resultsId);
		BasicObject[] ReportQueryTest();

		// System Health
		SystemHealthModel GetSystemHealth(SystemHealthQuery query);
		/// <summary>
		/// Both dates are strings and the two bools are required.
		/// </summary>
		TAccountsHealthModel GetTAccountsHealth(DataTableRequestModel requestModel, string startDate, string endDate, bool listErrorsFirst, bool isCashBasis);
		IncorrectPaymentDistributionsHealthModel GetIncorrectPaymentDistributionsHealth(IncorrectPaymentDistributionsFilter filter);
		IncorrectPaymentsHealthModel GetIncorrectPaymentsHealth();
		/// <summary>
		/// ignoreBeforeCommencementDate is required here and on the time entry check below.
		/// </summary>
		IncorrectBillingEntriesHealthModel GetIncorrectBillingEntriesHealth(bool ignoreBeforeCommencementDate);
		IncorrectTimeEntriesHealthModel GetIncorrectTimeEntriesHealth(bool ignoreBeforeCommencementDate);

		// File Explorer
		bool FileExplorer_UsesWebDav();
		bool FileExplorer_UsesWebDavByObjectType(int objectType);
		/// <summary>
		/// usesWebDav is passed by ref alongside the returned path.
		/// </summary>
		string FileExplorer_FolderPath(int objectType, Guid objectId, ref bool usesWebDav);

		// CB Settings Sorter
		CBKeyValuePair[] GetBillableObject(bool plural = false);
		/// <summary>
		/// Takes an object type with an int array of field types.
		/// </summary>
		CBKeyValuePair[] GetFieldsLabel(int objectType, int[] fieldTypes);

		// BillGenerationService
		BillingSettings GetBillingSettings(int settingId);
		PaymentSettings GetPaymentSettings(Guid? billableId = null);
		CBSettingsGroup GetSystemSettingsForNonDefinedGroup(string groupName);
		int GetResultSetCount(Guid resultSetId);
		BillingNames[] GetSettingNames();
		/// <summary>
		/// Returns List&lt;int&gt;, like the other filter-setting save members.
		/// </summary>
		List<int> SaveBillingSettings(BillingSettingsList settings);
		void SaveBillingSettingsDefault(int settingsId);
		void DeleteBillingSetting(int settingId);
		List<BillingSettings> GetAllBillingSettings();
		List<VariableInterestRates> GetAllVariableInterestRates();
		FilterResult FilterBillableObjects(BillingSettings settings);
		/// <summary>
		/// moreColumns is a List&lt;GridColumn&gt;, not an array.
		/// </summary>
		List<BillableObject> GetPageOfBillableObjects(BillingSettings settings, Guid resultsId, int startIndex,
            int pageSize, List<GridColumn> moreColumns);
		FilterResult FilterARSweepBillableObjects(ARSweepBillingSettings settings);
		/// <summary>
		/// asOfDate is a string.
		/// </summary>
		List<ARSweepBillableObject> GetPageOfARSweepBillableObjects(Guid resultsId, int startIndex, int pageSize,
			string asOfDate, List<GridColumn> moreColumns);
		InvoicesSummary GetInvoicesSummary(Guid resultsId, BillingHomePageViewMode viewMode);
		/// <summary>
		/// Takes two different filter types together.
		/// </summary>
		CBChartFindResultsResponse GetBillsResultResponse(InvoicesHomeFilter filter1, ConsolidatedBillFilter filter2);

		// Payment and credit service
		void GetTrustTransactionAccounts(Guid transactionId, out int bankAccountId, out int liabilityAccountId);
		/// <summary>
		/// Keyed by invoice id and returns a list.
		/// </summary>
		List<PaymentHistoryByInvoice> GetPaymentHistoryByInvoice(Guid invoiceId);
		PaymentInvoice GetPaymentInvoice(Guid invoiceId);
		/// <summary>
		/// Recurrence and reminder settings arrive as a mix of ints and strings plus a Guid array,
		/// and memorized is passed by ref alongside the bool result.
		/// </summary>
		bool Memorize(Guid objectid, string objectname, int recurrencenum, string recurrencetype, string nextgenerate, int remindernum, string reminderunit, bool reminderactive, Guid[] reminderlist, ref Guid memorized);
		List<PaymentVendorBill> GetPaymentVendorBills(Guid? vendorId = null, Guid? billPaymentId = null);
		TemplatePreloadDetail GetPreloadTemplate(Guid objectid);
		TemplateDetail GetTemplateDetails(Guid objectid);
		/// <summary>
		/// Takes the same fields as Memorize, but recurrencetype and reminderunit are ints here
		/// rather than strings, and there is no ref output.
		/// </summary>
		bool UpdateTemplateDetails(Guid objectid, string objectname, int recurrencenum, int recurrencetype, int remindernum, int reminderunit, bool reminderactive, Guid[] reminderlist);
		PaymentCreditDistribution GetPaymentDistribution(Guid distributionId);
		List<PaymentCreditDistribution> GetConnectedPaymentDistributions(Guid distributionId);
		List<InvoiceEntryAggregate> GetInvoiceEntryAggregates(Guid invoiceId);
		/// <summary>
		/// paymentAmount and creditAmount are decimals and distribtuionids defaults to null.
		/// </summary>
		List<PaymentDistributionAllocation> AutoAllocate(decimal paymentAmount, decimal creditAmount, Guid invoiceId, List<Guid> distribtuionids = null);
		void SavePaymentDistributionAllocations(PaymentCreditDistribution paymentDistribution);
		/// <summary>
		/// reversalOf defaults to null.
		/// </summary>
		void SavePaymentDistributionAllocations(PaymentCreditDistribution[] paymentDistributions, Guid? reversalOf = null);
		/// <summary>
		/// Returns a bool with a message through out.
		/// </summary>
		bool ValidateInvoiceForAllocation(Guid invoiceId, out string errorMessage);
		decimal GetTaxPercentageOfInvoiceTotal(Guid invoiceId);
		void EnsurePaymentCreditsInBalance(List<Guid> pcObjectIds);
		/// <summary>
		/// distributions is a params array.
		/// </summary>
		bool ValidateVendorBillAutoAllocations(params VendorBillPaymentDistribution[] distributions);
		/// <summary>
		/// Returns a dictionary from Guid to decimal for one billable.
		/// </summary>
		Dictionary<Guid, decimal> GetTotalAllocatedByBillingCodeAndUser(Guid billableId);
		Dictionary<Guid, decimal> GetTotalTaxAllocatedByTaxItem(Guid billableId);
		CBKeyValuePair[] displayObjectTypes();
		CBKeyValuePair[] displayObjectNames(int ObjectType, int SubType);
		CBKeyValuePair[] getdropdown();
		CBKeyValuePair[] GetChartableObjectTypes();
		CBKeyValuePair[] DisplayWidgetCreators();

		//SettingsGroupService
		string[] GetSystemSettingGroups();
		CBSettingsGroup[] GetCBSettings(string uigroup);
		/// <summary>
		/// Two overloads take the keys as a list of Mesa.MesaSysSettingsKeys or as a string array.
		/// </summary>
		Setting[] GetSystemSettingsWithDetails(List<Mesa.MesaSysSettingsKeys> settingKeys);
		Setting[] GetSystemSettingsWithDetails(string[] settingKeys);
		void SaveSystemSettings(CBKeyValuePairCollection settingsToSave);
		void SaveVariableInterestRates(List<VariableInterestRates> variableInterestRates);
		void DeleteVariableInterestRate(int id);

        /// <summary>Copies the field value.</summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="sourceFieldValue">The source field value.</param>
        /// <param name="destinationFieldValue">The destination field value.</param>
        /// <param name="replaceValueAtDestination">true to replace value at destination.</param>
        /// <returns>The success message.</returns>
        MultiResultMessage CopyFieldValue(int objectType, int sourceFieldValue, int destinationFieldValue, bool replaceValueAtDestination = false);

		/// <summary>Sets the origination of records in the passed result set</summary>
		/// <param name="originationFieldsString">String of origination fields, with those from the same object type grouped together. 
		/// A record from each field in the same group will receive origination</param>
		/// <param name="replaceValueAtOriginator">true to replace value at originator.</param>
		/// <returns>The success message.</returns>
        MultiResultMessage SetOrigination(string originationFieldsString, bool replaceValueAtOriginator);
		/// <summary>
		/// sortColumn and ascdesc are strings; onlyOpenItems is required here but defaults to false
		/// on the client ledger below, which also takes an optional filter.
		/// </summary>
		Ledger[] GetMatterLedgerSettings(Guid billableId, string sortColumn, string ascdesc, bool showPreBills,
            bool onlyOpenItems);
		Ledger[] GetClientLedgerSettings(Guid clientId, string sortColumn, string ascdesc, bool showPreBills,
			bool onlyOpenItems = false, ClientStatementFilterModel filter = null);
		NavBarSettingsModel[] NavBarSettings();
		CBKeyValuePair[] displayItemTypes(int ObjectType, int BulkType);
		/// <summary>
		/// Both NoWait members here take nothing and return a Guid.
		/// </summary>
		Guid RepopulateBillingNoWait();
		Guid DeleteDuplicateActivitiesNoWait();
		WebFormObjectSaveResult[] SubmitWebForm(WebFormModel model);
		NameGuidType GetLookupValue(Guid objectId, int itemType);
		/// <summary>
		/// lookupFieldToSet is an int.
		/// </summary>
		Guid GenerateInvoiceDocumentAttachment(Guid invoiceId, string fileName, string htmlString, string baseUrl, int lookupFieldToSet);
		/// <summary>
		/// Returns void; invoiceStyle defaults to the string "Consolidated File".
		/// </summary>
		void MergeDocumentAttachmentsNoWait(Guid attachmentResultSet, Guid statusId, string resultRegistryKey, string resultRegistrySubKey, string invoiceStyle = "Consolidated File");
		Guid CreateDocumentAttachment(Guid attachmentResultSet, string resultRegistryKey);
		/// <summary>
		/// withDetails defaults to false.
		/// </summary>
		ActiveUserListViewModel[] GetActiveUsers(bool withDetails = false);
		CBKeyValuePair[] GetActiveTimekeepers();
		/// <summary>
		/// groupId defaults to null.
		/// </summary>
		CBKeyValuePair[] GetGrouplessTimekeepers(Guid? groupId = null);
		CBUser[] GetActiveUsersInGroup(int roleId);
		CBUser[] GetUsersAndGroups();
		CBColor[] GetColors();
		List<string> GetDropDownValuesForField(int objectType, int itemType);
		ARReportPartialData FilterARReportData(ARReportFilter filterData);
		/// <summary>
		/// resultSetId is a string here, and paymentClientType is an int.
		/// </summary>
		ARReportPartialData GetARReportData(string resultSetId, int startIndex, int pageSize, int paymentClientType, string viewMode, string endDate);
		bool IsUserAdmin(Guid userId);
		decimal GetInvoiceTotalExpensesCollected(RevenueAndCommissionsReportFilter filter);
		void SetActivityPersonalColorByUser(Guid userId, int color);
		void SetUserPersonalColor(Guid userId, int color);
		int GetUserPersonalColor(Guid userId);
		string GetDatabaseName();
		void AddActivityColor(string label, string hexColor, int sortOrder);
		void UpdateActivityColor(int colorId, string label, string HexColor, int sortOrder);
		void SortActivityColors(string[] sortOrderStrings);
		void DeleteColorById(int colorId);
		void Set365TasksPush(Guid userId, bool push);
		Guid GetStatementsByDate(string dateStart, string dateEnd, out int rowCount);
		/// <summary>
		/// sortColumn is an int and the dates are strings, with rowCount through out.
		/// </summary>
		Guid FilterStatements(string dateStart, string dateEnd, string minPaymentDate, int sortColumn, out int rowCount);
		string GetLedesFileLocationPath();
		/// <summary>
		/// Takes two result set ids with the billing settings and returns a Guid.
		/// </summary>
		Guid GenerateBillsNoWait(Guid resultsId, Guid invoiceResultsId, BillingSettings settings);
		/// <summary>
		/// success and errMessage are ref parameters, and issueDate is a string.
		/// </summary>
		Guid GenerateConsolidatedBill(Guid resultsId, List<InvoicesToConsolidate> bills, string issueDate, bool isPosted, string status, ref bool success, ref string errMessage);
		/// <summary>
		/// additionalFields and moreFieldIds are lists here, unlike the arrays on the invoice line
		/// item reads.
		/// </summary>
		Guid GeneratePrebillPreview(Guid resultsId, List<GridColumn> additionalFields, List<GridColumn> moreFieldIds, BillingSettings settings);
        InvoiceModel RetrievePrebillPreview(Guid resultsId);
        Guid EmailInvoicesInBulk(Guid resultsId, int templateId, int clientFieldForBillableObject, string emailFromAddress, string emailFromName);
		/// <summary>
		/// allFields is a string list.
		/// </summary>
		Guid EmailMergeInBulk(Guid resultsId, int templateId, List<string> allFields, int objectType, string emailFromAddress, string emailFromName);
		CBKeyValuePair[] GetTimeExpenseEntryRateSources(string[] entries);
		TimeExpenseAdditionalInfo GetTimeExpenseAddlInfo(Guid userId, Guid productId, Guid objectId = default(Guid), string entryDate = "");
		/// <summary>
		/// Returns timekeepers and groups through two out lists.
		/// </summary>
		void GetAllTimekeepersAndGroups(bool defaultRate, out List<UserOrGroupWithRate> timekeepers, out List<UserOrGroupWithRate> groups);
		/// <summary>
		/// Returns a list of strings.
		/// </summary>
		List<string> ValidateTimeExpenseForm(TimeExpense timeExpenseEntry);
        int GetNumDaysFirstConnect(int plaidId);
        void UpdatePlaidAccount(int plaidId);
       
        /// <summary>
        /// plaidTransactionId defaults to an empty string.
        /// </summary>
        TimeExpense GetTimeExpenseModel(Guid timeExpenseId, Guid linkedObjectId, string plaidTransactionId = "");
        /// <summary>
        /// The rate type, source table and plaidTransactionId are required, while isClassTime and
        /// hasTimekeeperChanged default to true.
        /// </summary>
        CBObjectData SaveTimeExpense(Guid entryId, CBKeyValuePairCollection fieldChanges, Guid linkedObjectId, bool startTimer, BillingRateTypes rateType, Guid sourceRateTableId, string plaidTransactionId, bool isClassTime = true, bool hasTimekeeperChanged = true);
        void UpdateLinkedObject(Guid objectId, Guid linkedObjectId, int objectTypeId);
		string SetInvoiceAutoNumber(Guid invoiceId);
		/// <summary>
		/// recalcPayments defaults to true and unlockUnallocation to false; the vendor bill
		/// counterpart has no unlock flag.
		/// </summary>
		void SavePaymentsUnallocated(List<PaymentUnallocated> unallocateds, bool recalcPayments = true, bool unlockUnallocation = false);
		/// <summary>
		/// paymentId is nullable with no default, while clientId and matterId default to null.
		/// </summary>
		PaymentUnallocated[] GetPaymentsUnallocated(Guid? paymentId, Guid? clientId = null, Guid? matterId = null);
		void DeletePaymentUnallocated(int unallocatedId);
		/// <summary>
		/// Takes an int array and returns a bool.
		/// </summary>
		bool EnsurePaymentUnallocatedAccountHasValue(int[] unallocatedIds);
		/// <summary>
		/// includePrebills defaults to true.
		/// </summary>
		TransactionTabViewModel GetClientOrVendorTransactions(Guid objectId, int start, int take, bool includePrebills = true);
		UserPermission[] GetUserPermissions(Guid userId);
		UserTitleHistory GetUserTitleHistory(Guid userId);
		/// <summary>
		/// parentId is an int defaulting to -1 and allChildren defaults to false.
		/// </summary>
		CBKeyValuePair[] GetSubTypesForObjectType(int objectType, int parentId = -1, bool allChildren = false);
		void SaveUserPermissions(List<UserPermission> permissions, Guid userId);
		decimal GetBillableArBalance(Guid billableId);
		decimal GetClientArBalance(Guid clientId);

		/// <summary>
		/// Returns an int for one object id.
		/// </summary>
		int GetOldestArAge(Guid objectId);

		/// <summary>
		/// include is a params string array after the id; T must be a class implementing
		/// IEntityObject.
		/// </summary>
		T GetEntityById<T>(int entityId, params string[] include) where T : class, IEntityObject;

		T SaveEntity<T>(T entityToSave) where T : class, IEntityObject;
		/// <summary>
		/// checkForExisting defaults to false.
		/// </summary>
		T[] AddMultipleEntities<T>(T[] entitiesToAdd, bool checkForExisting = false) where T : class, IEntityObject;
		ImportAutoNaming GetAutonamingForObjectType(int objectType);
		void SetAutonamingForObjectType(ImportAutoNaming autoNamingModel);
		void StopAutoNamingForMatter();
		/// <summary>
		/// htmlBrowserWidth defaults to 800, as on GenerateStatementPdfToMemory.
		/// </summary>
		CBFileInfo GenerateStatementPdf(string fileName, string htmlString, string baseUrl, int htmlBrowserWidth = 800);
		/// <summary>
		/// Takes the ids as one string.
		/// </summary>
		List<Invoice> Get_GetInvoicesByConsolidatedBill(string consolidatedBillIds);
		List<Invoice> GetInvoicesToBeAdded(Guid consolidatedBillId);
		ConsolidatedBillModel GetConsolidatedBillData(Guid consolidatedBillId);
		/// <summary>
		/// isCredit defaults to false.
		/// </summary>
		List<PaymentCreditDistribution> GetConsolidatedBillTypeFirstDistributions(Guid consolidatedBillId, decimal paymentAmount, bool isCredit = false);
		ClientsVendorsModel[] GetClientsAndVendors(string searchText);
		/// <summary>
		/// deleteInvoices defaults to false.
		/// </summary>
		void UpdateDeleteConsolidatedBillData(Guid consolidatedBillId, Guid[] invoiceIds, bool deleteInvoices = false);
		/// <summary>
		/// start and take are passed by ref, so callers assign both beforehand.
		/// </summary>
		List<InvoiceModels.LineItemModel> Get_GetHistoryBillEntries(BillHistoryEntryFilter billHistoryFilter, GridColumn[] additionalFields, GridColumn[] moreFieldIds, ref int start, ref int take);
		SegmentValues[] GetAllSegmentValues();
		SegmentInformation GetSegmentInformation(int segmentid);
		List<SegmentInformation> GetAllSegments();
		SegmentInformation[] GetSegmentedNumberOrder();
		SegmentInformation[] GetSegmentLabels();
		AccountNumberSegmentModel GetAccountNumberSegmentModel();
		/// <summary>
		/// Returns an int array and takes a separator string with an int position array.
		/// </summary>
		int[] SaveSegmentInformation(SegmentInformation info, string separator, int[] position);
		void DeleteSegment(int segmentid);
		void DeleteSegmentValue(int valueid);
		/// <summary>
		/// trialOver comes back through out.
		/// </summary>
		string GetTrialRemainingDaysAlert(Mesa.MesaSysSettingsKeys trialStartedKey, out bool trialOver);
		/// <summary>
		/// inactive defaults to false.
		/// </summary>
		Guid CreateNewUser(string userName, string displayName, bool inactive = false);
        /// <summary>
        /// actionTaken defaults to an empty string.
        /// </summary>
        void ThrowIfNotPermitted(string permissionKey, string permissionSubKey, string actionTaken = "");
		/// <summary>
		/// includeDetails defaults to true on all four e-billing and template readers.
		/// </summary>
		EbillSystemSettings GetEBillingSettings(bool includeDetails = true);
		EBillSetting GetEBillingSetting(int templateId, bool includeDetails = true);
		BillTemplateSystemSettings GetBillingTemplatesSettings(bool includeDetails = true);
		BillTemplateSetting GetBillingTemplateSetting(int templateId, bool includeDetails = true);
		/// <summary>
		/// objectId defaults to null and lookupFields is a params array.
		/// </summary>
		CBKeyValuePairCollection GetMultipleSettings(List<string> settingsKeys, Guid? objectId = null, params int[] lookupFields);
		void Set_InsertUpdateTriggerInfo(Guid billableId, TriggerInfoForMatter triggerInfoToSave);
		void DeleteTriggerForMatter(int TriggerID);
		/// <summary>
		/// billableId is nullable with no default.
		/// </summary>
		List<TriggerInfoForMatter> Get_GetTriggersForMatter(Guid? billableId);
		TriggerInfoForMatter GetTriggerInfoForTriggerDateActivity(Guid activityId);
		List<ExistingAppointments> GetExistingAppointments(int ID);
		/// <summary>
		/// startDate is a string and pushToOutlook is required.
		/// </summary>
		void ScheduleUsersOnExistingDeadlines(Guid parentId, List<Guid> objectIds, string startDate, bool pushToOutlook);
		void SetObjectTaggingSetting(Guid parentId, List<Guid> objectIds, ObjectTaggingTypes type);
		List<Guid> GetObjectTaggingSetting(Guid parentId, ObjectTaggingTypes tagType);
		string GetDeadlineCodeDescription(int deadlineCode);
		/// <summary>
		/// data is a string.
		/// </summary>
		void QueueProcess(ProcessType processType, string data);
        Guid Set_AddAllSchemaNoWait(string schemaId);
        /// <summary>
        /// id defaults to -1 and trackDeletion is required; the next overload takes an
        /// ImportObjectModel instead.
        /// </summary>
        int Set_AddObject(string singularName, string pluralName, int showMode, int hideMode, string iconKey, bool trackDeletion, int id = -1);
        int Set_AddObject(ImportObjectModel obj);
        /// <summary>
        /// itemType defaults to 0; the next overload takes an ImportFieldModel instead.
        /// </summary>
        void Set_AddField(int objectType, string label, int lookupType, int lookupOptions, ItemCtrlType bulkType, string ctsDataType, int validations, bool required, bool trackChanges, int itemType = 0);
        void Set_AddField(ImportFieldModel field);
		/// <summary>
		/// onlyActiveUsers defaults to false.
		/// </summary>
		MessageUserModel[] GetMessageUserList(bool onlyActiveUsers = false);
		MessageModel[] GetMessageList(Guid chatId);
		string GetMessageOption();
		Guid GetMessageUser(string message_id);
		void SaveMessage(MessageModel message, Guid chat_id, string id);
		void UpdateMessage(MessageModel message, Guid chat_id, string id);
		/// <summary>
		/// message_id is typed object here, while other message members take a string.
		/// </summary>
		void DeleteMessage(object message_id);
		MessageModel GetMessageInfo(string message_id);
		Guid[] GetSubscriberList(Guid chat_id);
		bool CheckSubscription(Guid user_id, Guid chat_id);
		bool CheckMessageSaved(string message_id, Guid chat_id);
		void ChatSubscribe(Guid user_id, Guid chat_id);
		void ChatUnsubscribe(Guid user_id, Guid chat_id);
		Notification[] GetNotificationList(Guid userId);
		Notification[] GetUnreadNotificationList(Guid userId);
		Notification[] GetSystemNotificationList(Guid userId);
		Notification[] GetUnreadSystemNotificationList(Guid userId);
		Notification GetNotificationInfo(Guid id);
		/// <summary>
		/// The mention and new message notifications have identical parameter lists.
		/// </summary>
		void UserMentionedNotif(Guid user_id, Guid chat_id, int type, string message, string date, Guid sender_id);
		void NewMessageNotif(Guid user_id, Guid chat_id, int type, string message, string date, Guid sender_id);
		void NewSecureChatNotif(Guid userId, Guid secureChatId, string message, string date, Guid senderId);
		void NotifRead(Guid id);
		void NotifMarkUnread(Guid id);
		void MarkAllNotifsRead(Guid user_id);
		void RemoveNotification(int type, Guid chat_id, Guid user_id);
		int NumOfNewNotifs(Guid user_id);
		void ReminderNotif(Guid user_id, Guid activity_id, int type, string message, Guid sender_id);
		/// <summary>
		/// Returns a Guid array.
		/// </summary>
		Guid[] RemoveReminderNotifs(Guid activity_id, int type);
		Notification[] GetUpcomingReminders();
		Notification[] GetReminderData(Guid userId);
		void DismissReminder(Guid reminder_id);
		/// <summary>
		/// snooze_time is a double.
		/// </summary>
		void SnoozeReminder(Guid reminder_id, double snooze_time);
		Notification GetReminderObjectId(Guid reminder_id);
		/// <summary>
		/// The Guid array is named totalRecords in both multi-subscribe members.
		/// </summary>
		void MultiSubscribe(Guid[] totalRecords, Guid currentUser);
		void MultiUnsubscribe(Guid[] totalRecords, Guid currentUser);
		bool CheckReminderActive(Guid reminder_id);
		bool CheckGenerateReminderActive(Guid reminder_id);
		Guid GetUserIdFromContactId(Guid contact_id);
		bool CheckContactIsUser(Guid contact_id);
		void ResetReminders(Guid activity_id);
		void ResetGenerateReminders(Guid objectid);
		bool CheckForUnreadSystemMessages(Guid userId);
		void UploadChatAvatar(Guid userId, string fileName);
		string DeleteChatAvatar(Guid userId);
		string GetChatAvatar(Guid userId);
		NotificationSettings GetNotificationSettings(Guid userId);
		void SetNotifSound(Guid userId, bool notifsound);
		/// <summary>
		/// closeTime is a nullable decimal.
		/// </summary>
		void SetCloseNotificationTime(Guid userId, decimal? closeTime);
		string GetUserNameFromId(Guid User_id);
		/// <summary>
		/// approvedStatus is an int and approvedString a string, on both the single and multiple
		/// forms.
		/// </summary>
		void UpdateApprovedStatus(int approvedStatus, Guid billingEntryId, string approvedString);
		void UpdateMultipleApprovedStatus(int approvedStatus, Guid[] billingEntryIds, string approvedString);
		void UpdateBillingEntryDescription(Guid billingEntryid, string currentDescr);
		/// <summary>
		/// Hours and prices are decimals.
		/// </summary>
		void UpdateBillingEntryActual(Guid billingEntryid, decimal currentHours, decimal totalPrice);
		void UpdateBillingEntryBillable(Guid billingEntryid, decimal currentHours, decimal totalPrice, bool isnonbillable);
		/// <summary>
		/// isnonbillable is required here and on UpdateBillingEntryBillable.
		/// </summary>
		void UpdateBillingEntryRate(Guid billingEntryid, decimal currentPrice, decimal totalPrice, bool isnonbillable);
		void RemoveEntries(Guid[] billingEntryIds);
		void SetBillingEntryInactive(Guid entry);
		bool CheckForUnapprovedTime(Guid matter, string startDate, string endDate);
		/// <summary>
		/// feeArrangementId defaults to 0 and feeArrangementIdList to null.
		/// </summary>
		List<FeeArrangement> GetFeeArrangements(Guid matterId, int feeArrangementId = 0, int[] feeArrangementIdList = null);
		FeeArrangement GetActiveFeeArrangement(Guid matterId);
		/// <summary>
		/// errorMsg is by ref and skipValidation defaults to false.
		/// </summary>
		int SaveFeeArrangementDetails(FeeArrangement feeArrangement, ref string errorMsg, bool skipValidation = false);
		/// <summary>
		/// Returns a string.
		/// </summary>
		string DeleteFeeArrangement(int arrangementId);
		/// <summary>
		/// rowCount comes back through out.
		/// </summary>
		Guid CheckMatterTimeApproved(Guid resultId, BillingSettings settings, out int rowCount);
		Guid CheckPrebillTimeApproved(Guid result, bool onlyApproved, bool PreBillApproval);
		int GetTimeEntryResponsibleType();
		string GetResponsibleTypeName(int type);
		Guid GetBillingEntryMatterId(Guid billingEntryId);
		/// <summary>
		/// Returns an int.
		/// </summary>
		int ResetBillingEntryInvoiceId(Guid billingEntryId, Guid invoiceId);
		string GetBillingEntryMatterName(Guid matterId);
		/// <summary>
		/// Dates are strings.
		/// </summary>
		void RunFlatFeeAllocations(string startDate, string endDate, int arrangementId);
		void RemoveAllocationsAndActivate(FeeArrangement feeArrangement);
		bool CheckPrebillForUnapprovedTime(Guid invoiceId);
		bool CheckForUnapprovedEntries(Guid[] entryIds);
		void SetEntryPosition(Guid[] entryIds);
		int CheckFeeArrangement(Guid? invoiceId);
		void ResetInvoicePosition(Guid[] entryIds);
		void UpdateBillingEntryCredit(Guid entryId, decimal hours);
		void ApprovePostedEntries(Guid[] entryIds, string approvedString);
		bool CheckForPrebillSnapshot(Guid invoiceId);
		void SavePrebillModel(Guid invoiceId, string prebillModel);
		/// <summary>
		/// version is an int.
		/// </summary>
		string GetPrebillModel(Guid invoiceId, int version);
		PrebillSnapshotHistory GetPrebillSnapshotHistory(Guid invoiceId);
		void UpdatePrebillModel(Guid invoiceId, string prebillModel, int version, string userName, Guid userId);
		PrebillApprovalInvoiceInfo GetPrebillApprovalInvoiceInfo(Guid userId, bool outsideApproval, Guid invoiceId);
		string[] GetMatterIdandName(Guid invoiceId);
		bool UpdateHasApprovalAction(int nodeId, int actionId, bool approvalaction);
		string GetCurrentUserColor(Guid userId);
		bool CheckHasApprovalAction(int nodeId);
		string GetObjectTypeName(int objectType, bool plural = false);
		bool CheckIfEntryIsOnPosted(Guid billingEntryId);
		bool CheckIfEntryFlatRate(Guid billingEntryId);
		/// <summary>
		/// currentDate is a string.
		/// </summary>
		void PrebillFinalApproval(Guid invoiceId, string currentDate);
		int GetPrebillLicenseActiveCount();
		void UpdatePrebillApprovalLicenseUsers(List<Guid> users);
		bool CheckForOutsideApprovals(Guid invoiceId, Guid currentUserId);
		SecureChatDefinition[] GetSecureChatList(Guid userId, Guid objectId);
		SecureChatMessages FindSecureChatIdSenderId(string phoneNumber, string plivoNumber);
		void StoreSMSInSecureChatMessages(SecureChatMessages smsInfo);
		SecureChatMember[] FindOtherSecureChatMembers(Guid chatGuid, Guid senderGuid);
		SecureCallUserInfo FindSecureCallUserInfo(string plivoNumber);
		void CreateSecureChatSMSNotification(Guid userId, Guid chatGuid, string textMessage, Guid senderId);
		SecureChatThreadInformation GetSecureThreadMessagesAndMembers(Guid chatGuid, Guid userId);
		bool GetSecureChatMuted(Guid userId, Guid chatGuid);
		void SetSecureChatMuted(Guid userId, Guid chatGuid, bool chatMuted);
		/// <summary>
		/// Both dates are strings.
		/// </summary>
		void SetSaveSecureChatWebMessage(Guid chatGuid, string text, string localDate, string utcDate, string url);
		Guid SetCreateSecureChatThread(Guid currentUser, Guid currentObject, int objectType, Guid linkedObject, int linkedObjectType, string phoneNumber);
		/// <summary>
		/// Returns a string and also fills two ref parameters.
		/// </summary>
		string GetUserSettings(int settingsType, ref string settingreturn, ref DateTime lastUpdate);
		SchemaObject GetSchemaObject(int objectType);
		DataSet MesaObjectGetCompleteObject(Guid mesaObjId);
		DataSet MesaObjectGetRelatedObjectByRelationships(string objectIds, string relationshipTypes);
		DataSet GetObjectFindItems(string searchObjectTypes, int itemType, int maxCount, int wildCardInfo, string find, int sysItemTypeSet, bool findInactive);
		DataSet GetObjectFindBulk(int mesaObjType, int itemType, string find, bool findInactive);
		/// <summary>
		/// downloadFile and buffer are both passed by ref and the call returns an int; bytesToRead
		/// is the requested count.
		/// </summary>
		int FileRead(ref MesaFile downloadFile, ref byte[] buffer, int bytesToRead);
		bool GetAuthorizedEdit(Guid objectId, int objectType);
		bool IsAuthorized(Guid objectId, int objectType, int allowRights);
		/// <summary>
		/// Takes and returns a list of the same model type.
		/// </summary>
		List<UserActionRecordSecurityModel> GetIsAuthorizedBulk(List<UserActionRecordSecurityModel> securityToCheck);
		NameGuidType GetNameGuidType(Guid objectid);
		long GetEmailSizeLimit();
		/// <summary>
		/// nextByteToRead is a long.
		/// </summary>
		MesaFile EmailAttachmentDownload(EmailAttachmentInfo attachmentToDownload, long nextByteToRead);
		SchemaItem ItemGet(int objectType, int itemType);
		SchemaItem ItemGetFromFieldId(string fieldId);
		int ItemTypeByCtrlName(string ctrlName, int objectType);
		bool IsValidSubType(int objectType, int subType);
		string SubTypeNameGet(int objectType, int subType);
		/// <summary>
		/// parentType and parentField are nullable ints defaulting to null.
		/// </summary>
		string BuildFieldId(int objectType, int subType, int? parentType = null, int? parentField = null);
		string ItemLabelGet(int objectType, int itemType);
		int ItemCtrlTypeGet(int objectType, int itemType);
		/// <summary>
		/// Returns three ints through out parameters.
		/// </summary>
		void ParseFieldId(string fieldId, out int objectType, out int itemType, out int parentItemType);
		/// <summary>
		/// Returns the table and column names through out.
		/// </summary>
		void ItemGetTableInformation(int objectType, int itemType, out string tableName, out string columnName);
		/// <summary>
		/// Returns a bool and three outputs through out.
		/// </summary>
		bool ParseReportingField(string reportField, out int fieldObjectType, out int fieldType, out string chain);
		bool IsDateWithTime(int objectType, int itemType);
		FieldType FieldTypeGet(int objectType, int itemType);
		List<SchemaItem> GetLookupFields(int objectType, int lookupType);
		List<SchemaItem> GetObjectFormItems(int objectType);
		Mesa.CBDateFormat GetDefaultDateFormat(int objectType, int itemType);
		PluginInfo GetPluginInfoById(int objectType);
		List<FormulaModel> ReadForumlas(int objectType, int itemType);
		DataTable Get_GetAppRegistry();
		DataSet UsersGetRoles(int type, string nameSearchString, bool findInactive, bool getFullRoleDetails);
		DataSet GetDefaultValues(Guid userId, int objectType, bool allFields);
		List<int> ItemsGetByCtsType(int objectType);
		Guid MesaObjectGetObjectByItemValue(int mesaObjectType, int itemType, object itemValue);
		bool Get_ItemExists(int objectType, int itemType, Guid objectId, bool isBulkType);
		SchemaItemDropDownValues GetAllDropDownValues(int objectType);
		/// <summary>
		/// canEdit comes back through out.
		/// </summary>
		DataSet GetObjectData(Guid objectId, out bool canEdit);
		/// <summary>
		/// lookupId and rowCount are by ref.
		/// </summary>
		DataSet LookupGetObjectsOutlook(ref Guid lookupId, int objectType, int startRow, int pageSize, string search, bool bAsc, bool bGetLastRow, ref int rowCount);
		void MesaObjectSetMultipleRelationships(Guid parentObject, string relationString);
		void AuditLogClearLog(DateTime maxDate);
		/// <summary>
		/// objectIds is a string and value is typed object.
		/// </summary>
		void SetFieldValues(string objectIds, int objectType, int parentFieldType, int itemType, object value);
		void MesaObjectSetSubType(Guid mesaObjId, int subType);
		/// <summary>
		/// relate is required.
		/// </summary>
		void MesaObjectRelate(Guid mesaObjId1, Guid mesaObjId2, bool relate);
		void UsersCreateContacts();
		void ObjectSetAs(int objectType, int itemType, Guid parentObjectID, Guid objectID);
		void CBDSPlivoSendMessage(string src, string dst, string text, string clientSite);
		void CBDSPlivoReceiveMessage(string src, string dst, string text, string totalAmount, string messageUid);
		string CBDSPlivoReceiveCall(string src, string dst, string callUid);
		void CBDSPlivoSendStatusUpdate(string messageUUID, string totalAmount, string to, string from, string date);
		SecureChatUsersandLinkedContacts GetUsersAndLinkedContacts(Guid chatGuid, Guid currentObject);
		SecureChatPhoneNumberSelect[] GetPhoneNumbersByObject(Guid objectId);
		void AddMemberToSecureChat(Guid chatGuid, Guid memberId, int memberType, string phoneNumber);
		SecureChatLinkedObjects GetSecureChatLinkedItems(Guid objectId, int objectType);
		bool DeleteSecureChatThread(Guid chatGuid);
		bool UnlinkSecureChatThread(Guid chatGuid);
		SecureChatMemberInformation[] GetSecureChatMemberList(Guid chatGuid);
		bool AssignNumberToNewMember(Guid chatGuid, Guid memberId);
		void SecureChatRemoveMember(Guid chatGuid, Guid memberId);
		bool SecureChatUpdatePhoneNumber(Guid chatGuid, Guid memberId, string phoneNumber);
		bool GetReportRunOnOpen(int reportId);
		bool CheckEntriesForEditPermission(Guid[] ids);
		bool CheckInvoicesHasPayment(Guid[] ids);
		SecureChatDefinition GetSecureChatDefinitionFromId(Guid chatId);
		SecurePhoneNumberSettings[] GetPhoneNumbersForSettings();
		Guid GetSecureChatMatter(Guid objectId);
		bool UpdateAccountingSettingsCheckDate(string fromDate);
		void MarkDuplicateRemindersRead(Guid[] reminderIds);
		/// <summary>
		/// success is passed by ref here and on DeleteSecureChatNumber.
		/// </summary>
		string AddSecureChatNumber(string phoneNumber, string url, ref bool success);
		string DeleteSecureChatNumber(string phoneNumber, string url, ref bool success);
		void SaveSecureChatAssignedTimekeepers(SecurePhoneNumberSettings[] settings);

		// CBDS
		void SendAutoMessage(Guid chatGuid, string message, string url);
		bool CheckObjectForEditPermission(Guid objectId, int objectType);
		int GetUpcomingPrebills(Guid currentUserId);
		/// <summary>
		/// Every parameter is a string.
		/// </summary>
		void CBDSSavePlivoCallMetaData(string to, string from, string startTime, string utcStartTime, string duration, string callUid, string callPrice, string plivoNumber, string matterId, string contactId);
		string GetPlivoAssignedNumber();
		void CreateCallBillableEvent(string to, string from, string startTime, string utcStartTime, string duration);
		void UpdateSMSInSecureChatMessages(Guid messageUid, double price, string to, string from, string date);
		/// <summary>
		/// price is a double and duration an int.
		/// </summary>
		void CreateCallLogEntry(Guid callUid, double price, string to, string from, string date, int duration, Guid matterId, Guid contactId);

		// PLIVO
		string CBDSAddPhoneNumber(string phoneNumber, string clientSite);
		/// <summary>
		/// Same shape as CBDSAddPhoneNumber: a phone number and clientSite string.
		/// </summary>
		string CBDSDeletePhoneNumber(string phoneNumber, string clientSite);
		string CBDSGetOutboundCallerId(string phoneNumber);
		string GetOutboundId(string phoneNumber);

		void QueuePrebillApprovalUsers(Guid[] invoiceIds);
		bool CheckIfActivityInOutlook(Guid activityId);
		void SetBankAccountSecurityRights(BankAccountSecuritySettings settings);
		List<EventAttendeeResponse> O365_GetResponsesByActivityId(Guid activityId);
		Office365Info GetOffice365Info(Guid objectId, int objectType);

		// Service reference
		AttachmentCollection AttachEmbeddedImages(int templateId);
		/// <summary>
		/// Returns a bool plus an error message and the chart id through out.
		/// </summary>
		bool SaveChartFromWizard(ChartWizardEditModel chartData, out string errMessage, out Guid chartId);
		ChartWizardEditModel GetChartForWizard(Guid chartId);
		/// <summary>
		/// resultSetId defaults to null.
		/// </summary>
		CBChartModel GetChartDataForWizard(CBChartModel model, Guid? resultSetId = null);
		bool SaveReportDefaultColumns(ObjectTypeDefaultColumnsModel[] model);
		/// <summary>
		/// objectType defaults to 0.
		/// </summary>
		ObjectTypeDefaultColumnsModel[] GetReportDefaultColumns(int objectType = 0);
		int GetUncategorizedReportTabId();
		bool GetReportHasChart(int reportId);
		Guid GetChartIdByReportId(int reportId);
		Guid GetContactIdFromUserId(Guid userId);
		void UpdateTaxItemRateLog(Guid billId, Guid taxItemId);
		/// <summary>
		/// Returns a string.
		/// </summary>
		string CheckLineItemsForValidDebitAccounts(List<InvoiceModels.LineItemModel> lineItemsToCheck);
		/// <summary>
		/// Each duplicate check also takes the record's own id; the matter form adds clientId and a
		/// global flag.
		/// </summary>
		bool CheckDuplicateVendorBillNumber(string billNumber, Guid vendorId, Guid vendorBillId);
		bool CheckDuplicateMatterNumber(string matterNumber, Guid clientId, bool global, Guid objectId);
		bool CheckDuplicateClientNumber(string clientNumber, Guid objectId);
		/// <summary>
		/// Returns a bool for one transaction id and resource list, while ReleaseLocks below takes
		/// only the transaction id.
		/// </summary>
		bool LockResources(Guid transactionID, List<Guid> resources);
		void ReleaseLocks(Guid transactionID);
		BankAccountSecuritySettings GetBankAccountSecurityRights(int bankAccountId);
		BankAccountSecuritySettings GetBankAccountSecurityRightsForUser(int bankAccountId);
		BankAccountSecuritySettings GetAllBankAccountSecurityRightsForUser();
		bool GetPaidInFullStatus(Guid entryGuid);
		ExagoDataObjectModel[] GetListOfExagoDataObjects(string xmlPath);
		ExagoDataObjectFieldModel[] GetFieldsForExagoDataObject(string xmlPath, string dataObjectName, int objectType = 0);
		/// <summary>
		/// errorMessage comes back through out on both save members.
		/// </summary>
		bool SaveExagoDataObjectSettings(ExagoDataObjectModel[] model, string xmlPath, string parentXmlPath, out string errorMessage);
		bool SaveExagoDataDomainSettings(ExagoDataObjectModel[] model, string xmlPath, out string errorMessage);
		bool CheckObjectLookupsExists(Guid objectId);

		//Web Form Settings
		string GetWebFormToken(int webFormId, out DateTime generatedOn);
		/// <summary>
		/// generatedOn comes back as a DateTime through out, while SaveWebFormToken below takes it
		/// as a string.
		/// </summary>
		string GetWebFormTokenByName(string webFormName, out DateTime generatedOn);
		WebFormModel GetWebFormByName(string webFormName);
		WebFormField[] GetWebFormFields(int webFormId);
		void SaveWebFormToken(int webFormId, string jwt, string generatedOn);

		// Viewinvoice
		PaymentBillingEntry[] GetPaymentBillingEntryHasNoTimeKeeper(Guid[] invoiceIds);
		Guid[] GetIsOnTrustBankTransferIds(List<Guid> transactionIds, Guid transferId);
		/// <summary>
		/// checkRequiredFields is required.
		/// </summary>
		CBObjectData SaveDeposit(DepositsSaveModel depositSaveModel, bool checkRequiredFields);
		/// <summary>
		/// checkRequiredFields, onlyValidate and writeCheck are all required.
		/// </summary>
		CBObjectData SaveTrustBankTransfer(TrustBankTransferSaveModel trustBankTransferSaveModel, bool checkRequiredFields, bool onlyValidate, bool writeCheck);
		void AddPayrixPaymentTransactionTracking(PaymentTransactionTrackingModel[] models);
		/// <summary>
		/// isForTransactionRelated and updateTrustTransaction default to false.
		/// </summary>
		void UpdatePayrixPaymentTransactionTracking(string transactionId, Guid updatedId, bool isForTransactionRelated = false, bool updateTrustTransaction = false);
		/// <summary>
		/// offset defaults to 0.
		/// </summary>
		FilterResult FilterMatterStatmentObjects(MatterStatementBillingSettings settings, int offset = 0);
		List<MatterStatementBillableObject> GetPageOfMatterStatementObjects(MatterStatementBillingSettings settings, Guid resultsId, int startIndex, int pageSize, List<GridColumn> moreColumns);
		/// <summary>
		/// htmlBrowserWidth defaults to 800 as on GenerateStatementPdf, but this returns a MesaFile
		/// rather than a CBFileInfo.
		/// </summary>
		MesaFile GenerateStatementPdfToMemory(string fileName, string htmlString, string baseUrl, int htmlBrowserWidth = 800);
		/// <summary>
		/// Every parameter is required, including both original dates and the recurrence.
		/// </summary>
		ConflictInfo[] CheckForRecurringSchedConflict(DateTime startDate, DateTime endDate, bool allDayEvent, List<Guid> scheduledUsers, Guid activityId, RecurrenceSettings recurrence, int utcOffset, bool checkForRecurConflict, DateTime originalStartDate, DateTime originalEndDate);
		void Set_ObjectItemValue(Guid objectId, int objectType, int itemType, string value);

		// Reports
		string GetTimekeeperName(Guid timekeeperId);
		BillsFilterSettingsList GetAllBillsFilterSettings();
		/// <summary>
		/// settingsId defaults to -1 and getDefaultSetting to false, the same pattern as
		/// GetAccountingReportFilters.
		/// </summary>
		List<BillsFilterSettings> GetBillsFilterSettings(string reportActionKey, int settingsId = -1, bool getDefaultSetting = false);
		List<BillsFilterSettings> GetBillsFiltersSettingNames(string reportActionKey);
		List<int> SaveBillsFilterSettings(BillsFilterSettingsList settings);
		void SetBillsFilterSettingDefault(int settingId, string reportActionKey);
		void DeleteBillsFilterSetting(int settingId);

        // CategoryModelService
        List<CategoryModel> GetCategoriesList();

        // CategoryService
        BurdenVersion[] GetBurdenVersions(int[] accountId, Guid? burdenId);
        BurdenDetailNamed[] GetBurdenDetails(Guid burdenId);
        /// <summary>
        /// date is a non-nullable DateTime.
        /// </summary>
        BurdenDetailNamed[] GetBurdenDetailsAccount(int accountId, DateTime date);
        void InsertUpdateBurdenVersion(BurdenVersion version, BurdenDetail[] details);
        void DeleteBurdenVersion(Guid burdenId);

        // DocumentSetting
        void SetClientReceiptDocumentSetting(Guid objectId, bool includeReceiptWithBill, string receiptsThreshold, bool useClientSetting);

        // AccountManager
        bool ConvertNegativeInvoiceBalance(Guid invoiceId);
		InvoiceGridSettings GetInvoiceGridSettings();
		/// <summary>
		/// directory defaults to an empty string.
		/// </summary>
		string GetInvoiceAttatchedDocumentsAsPdf(Guid invoiceId, string fileName, string directory = "");
		bool CheckMatterMetricsDateRange(Guid objectId);
		CBSettingsGroup GetSystemSettingsForNonDefinedGroupLedes(string groupName);
		void WritePrebillApprovalLogToDatabase(string title, DateTime startDate, DateTime endDate, string errorMessage);
		List<SharepointMatterModel> GetMattersBySiteIDs(string[] siteIds);
		Guid GetBillableEventFromTimeExpense(Guid timeExpenseId);
		bool CheckArCeiling(Guid objectId, int objectType);

		// Timers
		Guid GetBillableEventFromTimer(Guid timerId);

		//DocuSign
        bool SaveDocuSignAuthInformation(DocuSignAccessToken token);
    }
}

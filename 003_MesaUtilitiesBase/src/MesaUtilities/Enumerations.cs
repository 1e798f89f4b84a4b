/*
 * Declares int-backed enumerations for accounting, billing, calendar, date range, chart and form
 * settings, with no methods or shared state. Many members have explicit values, so their numbers
 * stay fixed when members are reordered. Several enums rely on implicit numbering instead, where
 * inserting a member shifts every later value. Several members carry a System.ComponentModel
 * Description attribute whose text can differ from the member name; that text is reached through
 * reflection on the enum field, not through ToString. A few types are marked Flags and define
 * combined members built with bitwise OR.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace MesaUtilities
{
    #region Mesa Extended Enumeration Values

    /// <summary>
    /// INVALID takes 0, so a field of this type that was never assigned, or
    /// default(CBPaymentClass), reads as INVALID rather than as PAYMENT or CREDIT.
    /// </summary>
    public enum CBPaymentClass
    {
        INVALID = 0,
        PAYMENT = 1,
        CREDIT = 2
    }

    /// <summary>
    /// Shares names and numbers 0 to 2 with CalendarWidgetViewType, so an int cast between the two
    /// maps each member to its namesake; changing a value in only one of them breaks that pairing.
    /// </summary>
    public enum CalendarFilterProfileViewType
    {
        Private = 0,
        Protected = 1,
        Public = 2
    }

    #endregion

    #region Mesa Enumeration Mimics

    /// <summary>
    /// Every number from 1 to 28 is used exactly once, but not in declaration order: Income_Other
    /// is declared after Expense_PartnerBonus yet holds 8, filling the gap between Expense_Other
    /// (7) and Expense_Compensation (9). Because every value is explicit, moving a member changes
    /// nothing, but a new member needs an unused number such as 29 or it silently aliases an
    /// existing one.
    /// </summary>
    public enum AccountSubtypes
    {
        /// <summary>
        /// The Description text is the display form and is read through the field's
        /// DescriptionAttribute; ToString returns the member name, e.g. Bank_MoneyMarket rather
        /// than Money Market.
        /// </summary>
        [Description("Checking")]
        Bank_Checking = 1,
        [Description("Money Market")]
        Bank_MoneyMarket = 2,
        [Description("Savings")]
        Bank_Savings = 3,
        [Description("Trust Account")]
        Bank_TrustAccount = 4,
        [Description("Trust")]
        CurrentLiabilities_Trust = 5,
        [Description("COGS")]
        Expense_COGS = 6,
        [Description("Other Expense")]
        Expense_Other = 7,
        [Description("Compensation")]
        Expense_Compensation = 9,
        [Description("Other Employee Costs")]
        Expense_OtherEmployeeCosts = 10,
        [Description("Recruiting")]
        Expense_Recruiting = 11,
        [Description("Occupancy")]
        Expense_Occupancy = 12,
        [Description("Operating Expense")]
        Expense_OperatingExpense = 13,
        [Description("Office Supplies")]
        Expense_OfficeSupplies = 14,
        [Description("Library")]
        Expense_Library = 15,
        [Description("Continuing Education")]
        Expense_ContinuingEducation = 16,
        [Description("Professional Expenses")]
        Expense_ProfessionalExpenses = 17,
        [Description("Insurance")]
        Expense_Insurance = 18,
        [Description("Business Development")]
        Expense_BusinessDevelopment = 19,
        [Description("Technology and Information Systems")]
        Expense_TechnologyandInformationSystems = 20,
        [Description("Professional Services")]
        Expense_ProfessionalServices = 21,
        [Description("Tax")]
        Expense_Tax = 22,
        [Description("Depreciation")]
        Expense_Depreciation = 23,
        [Description("Client Expense")]
        Expense_ClientExpense = 24,
        [Description("Partner Bonus")]
        Expense_PartnerBonus = 25,
        [Description("Other Income")]
        Income_Other = 8,
        [Description("Client Reinbursements")]
        ClientReinbursements = 26,
        [Description("Capital")]
        Capital = 27,
        [Description("Draws")]
        Draws = 28,
    }

    /// <summary>
    /// Runs 1 to 12 without gaps, so 0, the default of an unassigned field, matches no named
    /// member.
    /// </summary>
    public enum AccountTypes
    {
        [Description("Current Asset")]
        CurrentAsset = 1,
        [Description("Current Liability")]
        CurrentLiability = 2,
        [Description("Income")]
        Income = 3,
        [Description("Expense")]
        Expense = 4,
        [Description("Equity (Capital Investment)")]
        EquityCapitalInvestment = 5,
        [Description("Equity (Capital Withdrawal)")]
        EquityCapitalWithdrawal = 6,
        [Description("Long Term Liability")]
        LongTermLiability = 7,
        [Description("Other Asset")]
        OtherAsset = 8,
        [Description("Fixed Asset")]
        FixedAsset = 9,
        [Description("Bank")]
        Bank = 10,
        [Description("Retained Earnings")]
        RetainedEarnings = 11,
        [Description("Credit Card")]
        CreditCard = 12,
    }

    public enum ActiveObjects
    {
        Active = 0,
        Inactive = 1,
        Both = 2,
    }

    public enum ActivityEventType
    {
        SingleInstance = 0,
        Occurrence = 1,
        Exception = 2,
        SeriesMaster = 3,
    }

    /// <summary>
    /// None is -1, so the default value 0 means Field, not None; a "no group" state has to be set
    /// to None explicitly.
    /// </summary>
    public enum ActivityGroupType
    {
        None = -1,
        Field = 0,
        LinkedType = 1,
    }

    /// <summary>
    /// Numbers match ActivityType member for member (1 and 2), and neither enum names 0, so a zero
    /// value is outside both.
    /// </summary>
    public enum ActivitySubType
    {
        Activity = 1,
        Task = 2,
    }

    public enum ActivityType
    {
        Appointment = 1,
        Task = 2,
    }

    public enum ActivityTypeFilter
    {
        Appointments = 0,
        Tasks = 1,
        Both = 2,
    }

    public enum ActivityUserFilter
    {
        [Description("Current user")]
        CurrentUser = 0,
        [Description("All users")]
        AllUsers = 1,
        [Description("Custom")]
        Custom = 2,
    }

    /// <summary>
    /// Count is an ordinary member with value 3, not the number of members: six are declared, and
    /// Tax (4) and Invalid (5) come after it.
    /// </summary>
    public enum AllocationCategory
    {
        Fee = 0,
        Expense = 1,
        Interest = 2,
        Count = 3,
        Tax = 4,
        Invalid = 5,
    }

    public enum AppendMatterNameSetting
    {
        None = 0,
        BeforeSubject = 1,
        AfterSubject = 2,
        AfterDescription = 3,
    }

    public enum AuditLogChangeType
    {
        Deleted = 0,
        Updated = 1,
        ReplaceFields = 2,
        Merged = 3,
        Imported = 4,
        AutoNamed = 5,
        FieldCopy = 6,
    }

    /// <summary>
    /// Only Invalid has an explicit value; every later member is numbered by position, so ThisHour
    /// is 1, Custom is 30 and LastYearToDate is 33. Inserting or reordering a member renumbers
    /// everything after it and changes the meaning of any stored or transmitted integer, so new
    /// members belong at the end.
    /// </summary>
    public enum DateRange
    {
        Invalid = 0,
        ThisHour,
        ThisDay,
        ThisWeek,
        ThisMonth,
        ThisQuarter,
        ThisYear,
        LastHour,
        LastDay,
        LastWeek,
        LastMonth,
        LastQuarter,
        LastYear,
        FirstQuarter,
        SecondQuarter,
        ThirdQuarter,
        FourthQuarter,
        /// <summary>
        /// A member named DateRange inside the DateRange enum is legal; it is referred to as
        /// DateRange.DateRange and holds 17.
        /// </summary>
        DateRange,
        All,
        Wildcard,
        NextHour,
        NextDay,
        NextWeek,
        NextMonth,
        NextQuarter,
        NextYear,
        Past,
        Future,
        TodayAndFuture,
        TodayAndPast,
        Custom,
        ThisMonthToDate,
        ThisYearToDate,
        LastYearToDate,
    }
    /// <summary>
    /// Values are explicit and not in declaration order: After is 2, Before 3, OnOrAfter 4 and
    /// OnOrBefore 5, while 1, 6 and 7 are unnamed. The numbers therefore cannot be derived from
    /// position or walked as a contiguous range.
    /// </summary>
    public enum DateRangePeriod
    {
        Invalid = -1,
        On = 0,
        After = 2,
        OnOrAfter = 4,
        Before = 3,
        OnOrBefore = 5,
        WildCard = 8,
    }
    public enum DateRangeType
    {
        Invalid = -1,
        Constant = 0,
        UserSpecified = 1,
        DynamicRange = 2,
        WildCard = 3,
    }
    /// <summary>
    /// Quarter members are zero-based: FirstQuarter is 0 and FourthQuarter is 3, one less than the
    /// calendar quarter number, while All sits at -1.
    /// </summary>
    public enum DateRangeConstant
    {
        All = -1,
        FirstQuarter = 0,
        SecondQuarter = 1,
        ThirdQuarter = 2,
        FourthQuarter = 3,
    }
    /// <summary>
    /// The numbering of the enumerations must match the tab indexing used in the rdcDateRange control
    /// </summary>
    public enum DateRangeTabType
    {
        /// <summary>
        /// Simple through StaticDates are consecutive from 0, so each value works directly as a
        /// zero-based index, and Invalid at -1 never matches one.
        /// </summary>
        Invalid = -1,
        Simple = 0,
        Advanced = 1,
        Wildcard = 2,
        StaticDates = 3,
    }

    /// <summary>
    /// Implicit numbering continues from Invalid = -1, so Last is 0, Next 1, LastAndToday 2 and
    /// NextAndToday 3.
    /// </summary>
    public enum CustomDateDirection
    {
        Invalid = -1,
        Last,
        Next,
        LastAndToday,
        NextAndToday,
    }
    /// <summary>
    /// Past is 0 and Next is 1, numbered by position after Invalid = -1.
    /// </summary>
    public enum DateRangeAdvPeriod
    {
        Invalid = -1,
        Past,
        Next,
    }

    public enum DateUnits
    {
        /// <summary>
        /// None at -1 carries no Description attribute, unlike the units 0 to 7, so reflection
        /// finds no DescriptionAttribute on this field.
        /// </summary>
        None = -1,
        [Description("Minute(s)")]
        Minutes = 0,
        [Description("Hour(s)")]
        Hours = 1,
        [Description("Day(s)")]
        Days = 2,
        [Description("Week(s)")]
        Weeks = 3,
        [Description("Month(s)")]
        Months = 4,
        [Description("Quarter(s)")]
        Quarters = 5,
        [Description("Year(s)")]
        Years = 6,
        [Description("Weekday(s)")]
        Weekdays = 7,
    }

    public enum DefaultAccountSettings
    {
        ClientAccountId = 1,
        MatterAccountId = 2,
        TrustAccountId = 3,
        FeesAccountId = 4,
        HardCostExpenseAccountId = 5,
        HardCostIncomeAccountId = 6,
        SoftCostAccountId = 7,
        PaymentAccountId = 8,
        DepositAccountId = 9,
        TrustLiabilityAccountId = 10,
        BillPaymentAccountId = 11,
        VendorPrepaidAccountId = 12,
        SalesTaxLiabilityAccountId = 13,
        FinanceChargeAccountId = 14,
        NegativeBillAccountId = 15,
        UnallocatedFeesReceivedAccountId = 16,
        RetainerLiabilityAccountId = 17,
        CreditCardConvFeeAccountId = 18,
        CreditCardConvFeeTaxAccountId = 19,
        VendorExpenseAccountId = 20,
        DiscountAccountId = 21,
        CreditAccountId = 22,
        VendorCreditAccountId = 23,
        /// <summary>
        /// These two members are aliases: CreditCardFeeRevenueAccountId equals 18 and
        /// CreditCardFeeLiabilityAccountId equals 19. Enum.Parse accepts either name of a pair and
        /// yields the same number, but a switch cannot list both names of one value as separate
        /// cases, and ToString on 18 or 19 may return either name.
        /// </summary>
        CreditCardFeeRevenueAccountId = CreditCardConvFeeAccountId, CreditCardFeeLiabilityAccountId = CreditCardConvFeeTaxAccountId
    }

    /// <summary>
    /// Current is 1, ThirtyRange 2, SixtyRange 3 and NinetyPlus 4 by position. Total's explicit 5
    /// equals the next implicit value, so a section inserted after NinetyPlus would also get 5 and
    /// collide with Total.
    /// </summary>
    public enum AgedReportSections
    {
        Current = 1,
        ThirtyRange,
        SixtyRange,
        NinetyPlus,
        Total = 5,
    }

    public enum BillDateBehavior
    {
        UseDateRange = 0,
        UseEntryDates = 1,
    }

    public enum BillableEventBillingStatus
    {
        Unbilled = 0,
        Billed = 1,
        Excluded = 2,
        NotExcluded = 3,
    }

    public enum BillableEventType
    {
        /// <summary>
        /// Unknown is 0 and still carries a Description, so even an unassigned value has display
        /// text.
        /// </summary>
        [Description("Unknown")]
        Unknown = 0,
        [Description("Phone")]
        Phone = 1,
        [Description("Text")]
        Text = 2,
        [Description("Email")]
        Email = 3,
        [Description("Appointment")]
        Appointment = 4,
        [Description("Task")]
        Task = 5,
        [Description("Global Timer")]
        GlobalTimer = 6,
        [Description("Word Timer")]
        WordTimer = 7,
        [Description("Outlook Timer")]
        OutlookTimer = 8,
        [Description("Time Expense Timer")]
        TimeExpenseTimer = 9,
    }

    public enum BillableOption
    {
        ALL = 0,
        BILLABLE = 1,
        NONBILLABLE = 2,
    }

    public enum BillableTimerTiers
    {
        Unknown = 0,
        VideoCall = 1,
        PhoneCall = 2,
        ObjectTimers = 3,
        Standard = 4,
        SecureChatActivities = 5,
    }

    /// <summary>
    /// Single bits are 1, 2, 4 and 8, and the composite members are ORs of them. For example,
    /// ActivityRestrictToDate is 1|2 = 3, FindBalances is 4|8 = 12, ActivityAndBalances is 1|4|8 =
    /// 13 and ActivityAndBalancesAndRestrictToDate is 15. A bit is tested with (value &amp; flag)
    /// == flag or HasFlag; an equality check against a composite only matches that exact
    /// combination.
    /// </summary>
    [Flags]
    public enum BillingActivityFilter
    {
        None = 0,
        FindActivity = 1,
        RestrictToDateRange = 2,
        ActivityRestrictToDate = FindActivity | RestrictToDateRange,
        FindPositiveBalances = 4,
        FindNegativeBalances = 8,
        FindBalances = FindPositiveBalances | FindNegativeBalances,
        ActivityAndBalances = FindActivity | FindPositiveBalances | FindNegativeBalances,
        ActivityAndBalancesAndRestrictToDate = FindActivity | FindPositiveBalances | FindNegativeBalances | RestrictToDateRange,
    }

    public enum BillingEntryTypes
    {
        Time = 1,
        Expense = 2,
    }

    /// <summary>
    /// Each include bit is the previous one shifted left once, giving 1, 2 and 4. IncludeAll is -1,
    /// whose two's-complement form sets every bit, so (IncludeAll &amp; flag) == flag holds for
    /// these bits and for any bit added later.
    /// </summary>
    [Flags]
    public enum BillingFeeArrangementFilter
    {
        None = 0,
        IncludeHourly = 0x01,
        IncludeProject = IncludeHourly << 1,
        IncludeSubscription = IncludeProject << 1,
        IncludeAll = -1,
    }

    /// <summary>
    /// Implicit numbering after Invalid = -1 gives All 0, Posted 1 and PreBills 2, so the default
    /// value of a field of this type is All.
    /// </summary>
    public enum BillingHomePageViewMode
    {
        // This first one "Invalid" really isn't part of the UI as a selectable option but we need to find the correct item in the viewModes collection
        Invalid = -1,
        /// <summary>Both posted and unposted bills can be viewed</summary>
        All, 
        /// <summary>Just posted bills will be selectable</summary>
        Posted, 
        /// <summary>Just unposted bills will be selectable</summary>
        PreBills,
    }

    public enum BillingPaymentTypes
    {
        [Description("ACH")]
        ACH = 0, 
        [Description("Cash")]
        Cash = 1, 
        [Description("Check")]
        Check = 2, 
        [Description("Credit Card")]
        CreditCard = 3, 
        [Description("Other")]
        Other = 4, 
        [Description("Trust Account")]
        TrustAccount = 5,
        [Description("Check")]
        Checks = Check
    }

    public enum BillingProcessing
    {
        Remove = -1,
        Normal = 0,
        DoBilling = 1,
    }
    public enum BillingSettingsQueries
    {
        ActiveBillable = -1,
        AllBillable = -2,
    }

    /// <summary>
    /// JAN to DEC take 1 to 12 by position, the same numbering as DateTime.Month, so a month number
    /// casts straight to its member. Quarter1 restarts at 20, giving Quarter2 21, Quarter3 22,
    /// Quarter4 23 and Yearly 24, while 13 to 19 are unnamed.
    /// </summary>
    public enum BudgetSectionNumber
    {
        JAN = 1,
        FEB,
        MAR,
        APR,
        MAY,
        JUN,
        JUL,
        AUG,
        SEP,
        OCT,
        NOV,
        DEC,
        Quarter1 = 20,
        Quarter2,
        Quarter3,
        Quarter4,
        Yearly,
    }

    public enum BulkItemProcessing
    {
        Remove = -1,
        Normal = 0,
        AvoidUpload = 1,
        MakePrivate = 2,
    }
    /// <summary>
    /// Numbers run 1 to 51 without gaps. Description text does not always follow the member name:
    /// UnappliedBillPayment displays as Unapplied Vendor Bill Payment and
    /// VenodrBillCreditAllocation as Vendor Bill Credit Allocation, so user-facing text has to come
    /// from the attribute.
    /// </summary>
    public enum CBAccountingTransactionTypes
    {
        [Description("Payment")]
        Payment = 1,
        [Description("Payment Allocation")]
        PaymentAllocation = 2,
        [Description("Unallocated Flat Fee Payment")]
        UnallocatedFlatFeePayment = 3,
        [Description("Tax Allocation")]
        TaxAllocation = 4,
        [Description("Interest Allocation")]
        InterestAllocation = 5,
        [Description("Unallocated Payment")]
        UnallocatedPayment = 6,
        [Description("Convenience Fee")]
        ConvenienceFee = 7,
        [Description("Convenience Fee Tax")]
        ConvenienceFeeTax = 8,
        [Description("Flat Fee Allocation")]
        FlatFeeAllocation = 9,
        [Description("Bill")]
        Bill = 10,
        [Description("Negative Bill")]
        NegativeBill = 11,
        [Description("Bill Tax")]
        BillTax = 12,
        [Description("Negative Bill Tax")]
        NegativeBillTax = 13,
        [Description("Credit")]
        Credit = 14,
        [Description("Unallocated Credit")]
        UnallocatedCredit = 15,
        [Description("Negative Bill Allocation")]
        NegativeBillAllocation = 16,
        [Description("Vendor Bill")]
        VendorBill = 17,
        [Description("Vendor Bill Tax")]
        VendorBillTax = 18,
        [Description("Vendor Bill Credit")]
        VendorBillCredit = 19,
        [Description("Vendor Bill Payment")]
        VendorBillPayment = 20,
        [Description("Vendor Bill Refund")]
        VendorBillRefund = 21,
        [Description("Vendor Bill Allocation")]
        VendorBillAllocation = 22,
        [Description("Vendor Bill Tax Allocation")]
        VendorBillTaxAllocation = 23,
        [Description("Bill Payment Balance")]
        BillPaymentBalance = 24,
        [Description("Unapplied Vendor Bill Payment")]
        UnappliedBillPayment = 25,
        [Description("Negative Vendor Bill")]
        NegativeVendorBill = 26,
        [Description("Negative Vendor Bill Allocation")]
        NegativeVendorBillAllocation = 27,
        [Description("Vendor Bill Negative Allocation")]
        VendorBillNegativeAllocation = 28,
        [Description("Vendor Bill Positive Allocation")]
        VendorBillPositiveAllocation = 29,
        [Description("Unallocated Vendor Bill Payment")]
        UnallocatedVendorBillPayment = 30,
        [Description("Vendor Bill Credit Allocation")]
        VenodrBillCreditAllocation = 31,
        [Description("Deposit")]
        Deposit = 32,
        [Description("Refund")]
        Refund = 33,
        [Description("Trust To Operating Transfer")]
        TrustToOperatingTransfer = 34,
        [Description("Trust Transfer Tax Allocation")]
        TrustTransferTaxAllocation = 35,
        [Description("Operating To Trust Transfer")]
        OperatingToTrustTransfer = 36,
        [Description("Journal Entry")]
        JournalEntry = 37,
        [Description("Retainer: Deposit")]
        RetainerDeposit = 38,
        [Description("Retainer: Disburse Funds")]
        RetainerDisburseFunds = 39,
        [Description("Retainer: Refund")]
        RetainerRefund = 40,
        [Description("Trust: Deposit")]
        TrustDeposit = 41,
        [Description("Trust: Disburse Funds")]
        TrustDisburseFunds = 42,
        [Description("Trust: Refund")]
        TrustRefund = 43,
        [Description("Trust: Transfer")]
        TrustTransfer = 44,
        [Description("Trust: Apply Payment To Invoice")]
        TrustApplyPayment = 45,
        [Description("Trust: Reversal of Apply Payment To Invoice")]
        TrustReverseApplyPayment = 46,
        [Description("Check Line Item")]
        CheckLineItem = 47,
        [Description("Check")]
        Check = 48,
        [Description("Billable Expense")]
        BillableExpense = 49,
        [Description("Retainer Transaction")]
        RetainerTransaction = 50,
        [Description("Trust Transaction")]
        TrustTransaction = 51
    }
    /// <summary>
    /// Count is 0 and Average 1 here, while FormulaAggregate puts Average at 0 and Count at 1.
    /// Minimum and Maximum are also swapped between the two enums, so an int cast between them
    /// keeps only Invalid and Sum.
    /// </summary>
    public enum CBChartMeasureAggregates
    {
        Invalid = -1,
        Count,
        Average,
        Maximum,
        Minimum,
        Sum,
        None,
        Distinct,
        UniqueDistinct,
    }
    public enum CBChartRoles
    {
        Invalid = -1,
        Category,
        SubCategory,
        Measure,
    }
    /// <summary>
    /// 0 has no name, so the default value of a field of this type matches neither INVALID (-1) nor
    /// any extension.
    /// </summary>
    public enum CBFullTextFileExtensions
    {
        INVALID = -1,
        TXT = 1,
        DOC = 2,
        DOCX = 3,
        PDF = 4
    }
    /// <summary>
    /// As with the file extensions, INVALID is -1, the methods start at 1 and 0 is unnamed.
    /// </summary>
    public enum CBFullTextSearchMethods
    {
        INVALID = -1,
        EXACT = 1,
        CONTAINS = 2,
        ANY = 3,
        ALL = 4,
        CONTAINSANY = 5,
        CONTAINSALL = 6
    }
    /// <summary>
    /// No explicit values: Client is 0, Server 1, Connect 2 and SSL 3.
    /// </summary>
    public enum CBMailLogMessageType
    {
        Client,
        Server,
        Connect,
        SSL,
    }

    /// <summary>
    /// <para>Defines the processing of Plaid transactions in the Webv3 Reconcile Page.</para>
    /// <para>Status types: Any unknown status is "NONE" until the bank feed has input the transaction created.</para>
    /// <para>Matched and Excluded transactions are not editable by the user.</para>
    /// </summary>
    public enum CBPlaidTranStatusType
    {
        /// <summary>
        /// Positions after None = 0 give ToReview 1, Matched 2, Excluded 3, Archived 4 and All 5.
        /// </summary>
        None = 0,
        /// <summary>Normal Bank Feed status is initialized as "To Review"</summary>
        ToReview,
        /// <summary>If a matching statuses are changed, they no longer appear in the Webv3 Bank Feed.</summary>
        Matched,
        /// <summary>If a matching statuses are changed, they no longer appear in the Webv3 Bank Feed.</summary>
        Excluded,
        /// <summary>Not currently used, but stubbed into the enum for reserved future use.</summary>
        Archived,
        All
    }
    public enum CBPlaidTransactionNewStatus
    {
        /// <summary>
        /// 0 is unnamed between Invalid (-1) and UndoExclude (1), so an unassigned field matches no
        /// member.
        /// </summary>
        Invalid = -1,
        UndoExclude = 1,
        Exclude = 2,
        Archive = 3,
    }

    public enum CalendarWidgetUserFilter
    {
        Current = 0,
        AllUsers = 1,
        Custom = 2,
    }

    public enum CalendarWidgetViewType
    {
        Private = 0,
        Protected = 1,
        Public = 2,
    }

    public enum CalendarWidgetWorkflowFilter
    {
        Workflow = 0,
        NonWorkflow = 1,
        Both = 2,
    }

    public enum ChartDateFrequency
    {
        /// <summary>
        /// Day is 0, and Week, Month, Quarter and Year follow as 1 to 4.
        /// </summary>
        None = -1,
        Day = 0,
        Week,
        Month,
        Quarter,
        Year,
    }

    /// <summary>The status of a document/paper with respect to whether it, or it's container, is Shared and/or has the Client Portal enabled.</summary>
    public enum ClientPortalObjectShareStatus
    {
        /// <summary>
        /// Members are declared from highest to lowest. The default value 0 is
        /// SharedAndPortalDisabled, not NotShared (-1), so a field that was never set reads as
        /// shared with the portal disabled.
        /// </summary>
        DocumentEnabledOutOfSync = 3,
        MatterPortalEnabled = 2,
        SharedAndPortalEnabled = 1,
        SharedAndPortalDisabled = 0,
        NotShared = -1,
    }

    public enum ColorFormat
    {
        Invalid = -1,
        Name,
        ARGB,
        HEX,
        HEXwithPound,
        ColorObject,
    }

    [Flags]
    public enum ConvFeeApplyOptions
    {
        /// <summary>
        /// BillPayments (1) and TrustAndRetainerReplenishments (2) are the only bits, and Both is
        /// 3. No member equals 0, so a value with no bits set has no name and ToString prints 0.
        /// </summary>
        BillPayments = 1,
        TrustAndRetainerReplenishments = 2,
        Both = BillPayments | TrustAndRetainerReplenishments,
        /// <summary>
        /// Three more names alias existing values: ApplyOnlyToOperatingAmount is 1,
        /// ApplyToTrustOrRetainer 2 and ApplyToEntireCharge 3, so they test and compare identically
        /// to the originals.
        /// </summary>
        ApplyOnlyToOperatingAmount = BillPayments, ApplyToTrustOrRetainer = TrustAndRetainerReplenishments, ApplyToEntireCharge = Both
    }

    /// <summary>
    /// The explicit int base is the same as the default, so it changes neither storage nor casting.
    /// </summary>
    public enum CsvImportType : int
    {
        Invalid = 0,
        RateTables = 1,
        ChartOfAccounts = 2,
        Users = 3,
        AccountingHistory = 4
    }

    /// <summary>
    /// LEDES1998B is 0 and the rest count up by position to LEDES1998BTAXE123 at 8, so inserting a
    /// format shifts every later value.
    /// </summary>
    public enum EBillFormats
    {
        Invalid = -1,
        LEDES1998B = 0,
        LSS,
        LEDES1998BI,
        LEDESXML2000,
        LEDESXML20,
        LEDES1998BTAX,
        LEDES1998BZIP,
        LEDESXML20ZIP,
        LEDES1998BTAXE123,
    }

    public enum EMailDirection
    {
        Unknown = 0,
        Incoming = 1,
        Outgoing = 2,
    }
    /// <summary>
    /// Values are explicit and sparse; a new code needs a number not already taken, because a
    /// repeated number would silently alias an existing member.
    /// </summary>
    public enum ErrorCodes
    {
        None = 0,
        Validation = 32,
        Security = 42,
        NotLoggedIn = 52,
        InvalidLogin = 62,
        LinkedInAccessTokenNeeded = 72,
        LinkedInThrottleLimit = 73,
        UnrecognizedDevice = 82,
        ReportDataLimit = 92,
        DoNotLog = 1234,
    }

    /// <summary>
    /// Each Description is a key that differs from the member name only in its lowercase first
    /// letter, e.g. UseHistoricalTitles carries useHistoricalTitles, so the key has to be read from
    /// the attribute, not from ToString.
    /// </summary>
    public enum ExagoCustomParameters
    {
        [Description("useHistoricalTitles")]
        UseHistoricalTitles = 0,
        [Description("invoicePostedFilter")]
        InvoicePostedFilter = 1,
        [Description("earliestDate")]
        EarliestDate = 2,
        [Description("latestDate")]
        LatestDate = 3,
        [Description("isCashBasis")]
        IsCashBasis = 4,
        [Description("prevEndDate")]
        PrevEndDate = 5,
        [Description("currentStartDate")]
        CurrentStartDate = 6,
        [Description("groupBy")]
        GroupBy = 7,
        [Description("includeAllTrust")]
        IncludeAllTrust = 8,
        [Description("activeStatus")]
        ActiveStatus = 9,
    }

    /// <summary>
    /// Hourly 0, Project 1 and Subscription 2 line up with the bits of BillingFeeArrangementFilter
    /// as 1 &lt;&lt; value: Subscription gives 1 &lt;&lt; 2 = 4, which is IncludeSubscription.
    /// Invalid at -1 has no bit counterpart.
    /// </summary>
    public enum FeeArrangementCategories
    {
        [Description("Not Valid")]
        Invalid = -1,
        [Description("Hourly")]
        Hourly = 0,
        [Description("Project")]
        Project = 1,
        [Description("Subscription")]
        Subscription = 2,
    }

    public enum FieldAdjustors
    {
        None = -1,
        Percent = 0,
        URL = 1,
        DateWithTime = 2,
    }

    /// <summary>
    /// Numbered 0 to 25 without gaps. Invalid (-1), Unknown (23) and None (24) are three distinct
    /// values, so a check for one does not catch the others.
    /// </summary>
    public enum FieldType
    {
        Invalid = -1,
        Text = 0,
        Numeric = 1,
        Date = 2,
        DateTime = 3,
        Button = 4,
        Label = 5,
        PlugIn = 6,
        Selector = 7,
        Memo = 8,
        URL = 9,
        YesNo = 10,
        PhoneNumber = 11,
        Address = 12,
        EmailAddress = 13,
        Note = 14,
        History = 15,
        Lookup = 16,
        Color = 17,
        File = 18,
        FullText = 19,
        YesNoText = 20,
        ScheduledUsers = 21,
        LookupCollection = 22,
        Unknown = 23,
        None = 24,
        ItemFindName = 25
    }

    public enum FormLayoutType
    {
        ItemDetail = 1,
        HomePage = 2
    }

    public enum FormMode
    {
        Invalid = -1,
        View = 0,
        Edit = 1,
        Design = 2,
    }

    public enum FormPropertyContext
    {
        None = -1,
        CellStyle,
        CellProperty,
        HeaderStyle,
        LabelStyle,
        ValueStyle,
    }

    /// <summary>
    /// General is 0, so HasFlag(General) is true for every value and (value &amp; General) is
    /// always 0; Date is the only bit that can be tested meaningfully.
    /// </summary>
    [Flags]
    public enum FormPropertyFieldType
    {
        General = 0,
        Date = 1,
    }
    public enum FormPropertyValueType
    {
        /// <summary>
        /// Default is 0, Numeric 1 and Color 2 by position.
        /// </summary>
        Default,
        Numeric,
        Color,
    }

    public enum FormulaAggregate
    {
        Invalid = -1,
        Average,
        Count,
        Minimum,
        Maximum,
        Sum,
    }

    /// <summary>
    /// Default is 0 and carries no Description; the rest run 1 to 34 by position, so inserting a
    /// member renumbers all later ones. Msline (11) and MultiSeriesLine (32) share the Description
    /// msline, so mapping a description string back to a member is not one-to-one.
    /// </summary>
    public enum FusionChartsType
    {
        Default = 0,
        [Description("area2d")]
        Area2D,
        [Description("msarea")]
        MSArea,
        [Description("bar2d")]
        Bar2D,
        [Description("msbar2d")]
        MSBar2D,
        [Description("boxandwhisker2d")]
        BoxAndWhisker,
        [Description("column2d")]
        Column2D,
        [Description("mscolumn2d")]
        MSColumn2D,
        [Description("doughnut2d")]
        Doughnut2D,
        [Description("funnel")]
        Funnel,
        [Description("line")]
        Line,
        [Description("msline")]
        Msline,
        [Description("pie2d")]
        Pie2D,
        [Description("pyramid")]
        Pyramid,
        [Description("radar")]
        Radar,
        [Description("scrollarea2d")]
        ScrollArea,
        [Description("scrollbar2d")]
        ScrollBar2D,
        [Description("scrollcolumn2d")]
        ScrollColumn2D,
        [Description("scrollline2d")]
        ScrollLine2D,
        [Description("scrollstackedbar2d")]
        ScrollStackedBar2D,
        [Description("scrollstackedcolumn2d")]
        ScrollStackedColumn2D,
        [Description("scrollmsstackedcolumn2d")]
        ScrollMSStackedColumn2D,
        [Description("spline")]
        Spline,
        [Description("msspline")]
        Msspline,
        [Description("splinearea")]
        SplineArea,
        [Description("mssplinearea")]
        MSSplineArea,
        [Description("stackedarea2d")]
        StackedArea2D,
        [Description("stackedbar2d")]
        StackedBar2D,
        [Description("stackedcolumn2d")]
        StackedColumn2D,
        [Description("msstackedcolumn2d")]
        MSStackedColumn2D,
        [Description("table")]
        Table,
        [Description("basicreport")]
        BasicReport,
        [Description("msline")]
        MultiSeriesLine,
        [Description("pie3d")]
        Pie3D,
        [Description("scrollcombidy2d")]
        ScrollCombiDY2D
    }

    /// <summary>
    /// Values 1 to 8 are explicit, so this declaration order has no bearing on the numbers.
    /// </summary>
    public enum GLBudgetingSectionNames
    {
        [Description("Income")]
        Income = 1,
        [Description("Net Operating Income")]
        NetOperatingIncome = 2,
        [Description("Gross Profit")]
        GrossProfit = 3,
        [Description("Expenses")]
        Expenses = 4,
        [Description("Net Income")]
        NetIncome = 5,
        [Description("Cost of Goods Sold")]
        COGS = 6,
        [Description("Other Expenses")]
        OtherExpenses = 7,
        [Description("Other Income")]
        OtherIncome = 8,
    }
    
    public enum GridFilterType
    {
        All = 0,
        LinkedItems = 1,
        ItemsWithLookup = 2,
        Query = 3
    }

    /// <summary>
    /// Bits are 1, 4 and 8, with 2 unnamed, and Default is 0, so HasFlag(Default) is always true.
    /// Combined values such as RelatedList | AdminOnly = 9 have no member of their own.
    /// FindWindow's Description is Search, not its name.
    /// </summary>
    [Flags]
    public enum HideModes
    {
        [Description("Default")]
        Default = 0,
        [Description("Related List")]
        RelatedList = 1,
        [Description("Search")]
        FindWindow = 4,
        [Description("Admin Only")]
        AdminOnly = 8,
    }

    public enum HomePageContent
    {
        /// <summary>
        /// Chart is 0, then List 1, FormulaList 2, TodayAppointmentsWidget 3, TodayTasksWidget 4
        /// and SystemFormula 5, all by position.
        /// </summary>
        Invalid = -1,
        Chart = 0,
        List,
        FormulaList,
        TodayAppointmentsWidget,
        TodayTasksWidget,
        SystemFormula,
    }

    public enum HorizontalAlignment
    {
        /// <summary>
        /// None is 0, so an unset alignment reads as None; Left, Center and Right follow as 1 to 3.
        /// </summary>
        None = 0,
        Left,
        Center,
        Right
    }

    #endregion
}

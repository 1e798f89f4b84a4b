using System;
using System.ComponentModel;

namespace MesaUtilities
{
    public enum RepeatMonthlyType
    {
        DayOfMonth = 1,
        DayOfWeek = 2
    }

    public enum RepeatType
    {
        Daily = 1,
        Weekly = 2,
        Monthly = 3,
        Yearly = 4
    }

    public enum RepeatYearlyType
    {
        MonthOfYear = 1,
        DayMonthOfYear = 2
    }

    /// <summary>
    /// Enumeration for report field aggregate types. NONE, SUM, AVG, MIN, MAX, COUNT
    /// </summary>
    public enum ReportAggregateTypes
    {
        NONE,
        SUM,
        AVG,
        MIN,
        MAX,
        COUNT
    }

    /// <summary>
    /// Enumeration for report alignment. NONE, LEFT, CENTER, RIGHT
    /// </summary>
    public enum ReportAlignment
    {
        NONE,
        LEFT,
        CENTER,
        RIGHT
    }

    /// <summary>
    /// Enumeration for report column alignment. NONE, LEFT, CENTER, RIGHT
    /// </summary>
    public enum ReportColumnAlignment
    {
        /// <summary>
        /// Names and values (0 to 3) mirror ReportAlignment, so a cast maps each member to its
        /// like-named one.
        /// </summary>
        NONE,
        LEFT,
        CENTER,
        RIGHT
    }

    /// <summary>
    /// Enumeration for report column data types. INVALID, TEXT, INTEGER, DECIMAL, DATE, DATETIME, BOOL, GUID.
    /// </summary>
    public enum ReportColumnDataType
    {
        INVALID,
        TEXT,
        INTEGER,
        DECIMAL,
        DATE,
        DATETIME,
        BOOL,
        GUID
    }

    /// <summary>
    /// Enumeration for report filter types. NONE, TEXT, NUMBER, NUMBERPICKER, CHECKBOX, RADIO, BOOL, DROPDOWN, ACCOUNTSDROPDOWN, LOOKUP, DATE, TAGMANAGER, SIMPLEDATE, HIDDEN.
    /// </summary>
    public enum ReportFilterTypes
    {
        NONE,
        TEXT,
        NUMBER,
        NUMBERPICKER,
        CHECKBOX,
        RADIO,
        BOOL,
        DROPDOWN,
        ACCOUNTSDROPDOWN,
        LOOKUP,
        DATE,
        TAGMANAGER,
        SIMPLEDATE,
        HIDDEN
    }

    /// <summary>
    /// Enumeration for report sort direction. NONE, ASC, DESC
    /// </summary>
    public enum ReportSortDirection
    {
        NONE,
        ASC,
        DESC
    }

    /// <summary>
    /// Enumeration for report stored proc types. INVALID, FILTER, DATA.
    /// </summary>
    public enum ReportStoredProcType
    {
        INVALID,
        FILTER,
        DATA
    }

    /// <summary>
    /// Enumeration for report types. INVALID, BASIC, CUSTOM, SYSTEM.
    /// </summary>
    public enum ReportTypes
    {
        INVALID,
        BASIC,
        CUSTOM,
        SYSTEM
    }

    public enum RoleType
    {
        /// <summary>
        /// Both equals User | Group numerically (1 | 2 = 3), though the enum is not marked [Flags].
        /// </summary>
        User = 1,
        Group = 2,
        Both = 3
    }

    /// <summary>
    /// Enumeration for describing the ranking and labeling sort operations. Values: (RANK_DESC, RANK_ASC, LABEL_DESC, LABEL_ASC)
    /// </summary>
    public enum SearchFilterSort
    {
        RANK_DESC,
        RANK_ASC,
        LABEL_DESC,
        LABEL_ASC
    }

    /// <summary>
    /// Enumeration for describing the different type of searching operators
    /// </summary>
    public enum SearchOperatorType
    {
        Default = -1,
        Equals = 0,
        DoesNotEqual = 1,
        GreatherThan = 2,
        LessThan = 3,
        GreatherThanOrEqual = 4,
        LessThanOrEqual = 5,
        IsEmpty = 6,
        IsNotEmpty = 7,
        DateWildcard = 9,
        ExactMatch = 13,
        EndsWith = 14,
        Contains = 15,
        DoesNotContain = 16,
        ContainsAny = 17,
        ContainsAll = 18,
        StartsWithAny = 19,
        StartsWithAll = 20,
        FreeText = 21,
        IsBetween = 22,
        LookupCollectionContains = 23,
        LookupCollectionDoesNotContain = 24,
        LookupCollectionExactlyMatches = 25
    }

    /// <summary>
    /// Enumeration for describing the What term the search should be using. Values: (OR, AND, NOT)
    /// </summary>
    public enum SearchTermType
    {
        /// <summary>
        /// OR is 0, so default(SearchTermType) is OR. AND is 1 both here and in SearchType, but OR
        /// is 2 there, so a cast between the two keeps only AND.
        /// </summary>
        OR = 0,
        AND = 1,
        NOT = -1
    }

    /// <summary>
    /// Search type enumeration. Values: (AND, OR)
    /// </summary>
    public enum SearchType
    {
        AND = 1,
        OR = 2
    }

    /// <summary>
    /// Security Rights Enumeration. Standard use: extend and modify as necessary. Values: (VIEW, RELATE, EDIT, DELETE, their denials, FULLRIGHTS, FULLDENY)
    /// </summary>
    [Flags]
    public enum SecurityRights
    {
        None = 0,
        View = 1 << 0,
        DenyView = 1 << 1,
        Relate = 1 << 2,
        DenyRelate = 1 << 3,
        Edit = 1 << 4,
        DenyEdit = 1 << 5,
        Delete = 1 << 6,
        DenyDelete = 1 << 7,
        /// <summary>
        /// Every right has its own deny bit, so one value can carry both, e.g. View | DenyView = 3.
        /// The enum itself does not decide which wins. FullRights is 85 and FullDeny is 170, and
        /// together they fill the low byte (255).
        /// </summary>
        FullRights = View | Relate | Edit | Delete,
        FullDeny = DenyView | DenyRelate | DenyEdit | DenyDelete
    }

    public struct ShowInTreeArgs
    {
        /// <summary>
        /// default(ShowInTreeArgs) holds Guid.Empty in both Guid fields and false in
        /// ExpandFirstNode.
        /// </summary>
        public System.Guid ObjectIdToList;
        public NameGuidType_List NameGuidTypeList;
        public bool ExpandFirstNode;
        public string context;
        public Guid ResultSetId;
        public int ResultSetObjectType;
    }

    [Flags]
    public enum ShowModes
    {
        #region Flag Values

        /// <summary>
        /// All has no bits set, so HasFlag(All) is true for any value. Test for it with equality
        /// instead.
        /// </summary>
        [Description("All")]
        All = 0x00,
        [Description("New Menu")]
        AllowNew = 0x10, //10000
        [Description("Copy To")]
        AllowNewRelated = 0x80, //10000000

        FindMenu = 0x100, //100000000
        /// <summary>
        /// Creation is 0x90 (144), holding both AllowNew and AllowNewRelated. HasFlag(Creation)
        /// needs both bits, not either one.
        /// </summary>
        Creation = AllowNew | AllowNewRelated,

        #endregion Flag Values
    }

    public struct ShowObjectArgs
    {
        public bool InvokeRequired;
        public object Sender;
        public NameGuidType Ngt;
    }

    /// <summary>
    /// Sorting direction
    /// </summary>
    public enum SortDirection
    {
        Ascending,
        Descending
    }

    /// <summary>
    /// Day part of week
    /// </summary>
    public enum SqlDayOfWeek
    {
        /// <summary>
        /// System.DayOfWeek numbers Sunday 0 and Monday 1, while this enum runs from Monday 1 to
        /// Sunday 7. A cast between the two agrees for Monday to Saturday but not for Sunday.
        /// </summary>
        Monday = 1,
        Tuesday = 2,
        Wednesday = 3,
        Thursday = 4,
        Friday = 5,
        Saturday = 6,
        Sunday = 7
    }

    public enum StatementIncomeSectionNames
    {
        #region Flag Values

        /// <summary>
        /// Values are explicit and not in listed order (1, 6, 3, 7, 8), so each member keeps its
        /// number wherever it sits. 2, 4 and 5 are not used here.
        /// </summary>
        [Description("Revenue")]
        Revenue = 1,
        [Description("Cost of Goods Sold")]
        COGS = 6,
        [Description("Expenses")]
        Expenses = 3,
        [Description("Other Expenses")]
        OtherExpenses = 7,
        [Description("Other Revenue")]
        OtherRevenue = 8,

        #endregion Flag Values
    }

    public enum StringOperator
    {
        Invalid = -1,
        StartsWith = 0,
        DoesNotStartWith = 1,
        /// <summary>
        /// 13 to 16 match the same-named members of SearchOperatorType, so a cast keeps their
        /// meaning. 0 does not: it is StartsWith here but Equals there.
        /// </summary>
        ExactMatch = 13,
        EndsWith = 14,
        Contains = 15,
        DoesNotContain = 16
    }

    /// <summary>
    /// Synchronization status enumeration
    /// </summary>
    public enum SyncStatus
    {
        Invalid = -1,

        /// <summary>
        /// Synchronized gets 0, so default(SyncStatus) and an unset field read as Synchronized, not
        /// Invalid.
        /// </summary>
        Synchronized,
        NotPushed,
        OutOfSync
    }

    public enum SystemFormulaSecurityType
    {
        Private = 0,
        Protected = 1,
        Public = 2
    }

    public enum SystemLogDetailType
    {
        SECURITY = 1
    }

    public enum SystemLogLevel
    {
        NONE = -1,
        ERROR = 0,
        WARNING = 1,
        INFO = 2,
        SUCCESS = 3
    }

    public enum TabularViewType
    {
        RelatedTab = 0,
        ItemExplorer = 1,
        CustomView = 2,
        TaskList = 3,
        Export = 4,
        DuplicatesWorkbench = 5,
        Lookup = 6,
        HomePage = 7,
        DefaultView = 8,
        LookupField = 9,
        CustomGrid = 10,
        StandardGrid = 11,
        SuperCustomGrid = 12,
        Finance = 13
    }

    /// <summary>
    /// Enumeration to represent task grouping type. Values: (Text, Date, DateWithTime, DateConditional, Priority)
    /// </summary>
    public enum TaskGroupType
    {
        Text = -1,
        Date = 1,
        DateWithTime = 2,
        DateConditional = 3,
        Priority = 4
    }

    /// <summary>
    /// Enumeration for TaxItemType
    /// </summary>
    public enum TaxItemType
    {
        ITEM = 1,
        GROUP = 2
    }

    /// <summary>
    /// Enumeration for describing the mail template type
    /// </summary>
    public enum TemplateType
    {
        /// <summary>
        /// denotes no template
        /// </summary>
        None = -1,

        /// <summary>
        /// denotes HTML file type
        /// </summary>
        HTML,

        /// <summary>
        /// denotes Word document file type
        /// </summary>
        WordDocument
    }

    public enum TrustBankTransferOperations
    {
        #region Flag Values

        [Description("PTO")]
        PTO,
        [Description("POT")]
        POT,

        #endregion Flag Values
    }

    public enum TrustTransactionTypes
    {
        /// <summary>
        /// Members after Invalid count up from 0 (Deposit 0 through TransferReversal 11). Inserting
        /// or reordering members shifts every later number.
        /// </summary>
        Invalid = -1,
        [Description("Deposit")]
        Deposit,

        [Description("Disburse Funds")]
        Disburse,

        [Description("Refund")]
        Refund,

        [Description("Transfer")]
        Transfer,

        [Description("Apply Payment To Invoice")]
        ApplyToInvoice,

        [Description("Pay To Account")]
        PayToAccount,

        [Description("Reversal of Pay To Account")]
        ToAccountReversal,

        [Description("Reversal of Apply To Invoice")]
        ToInvoiceReversal,

        [Description("Reversal of Deposit")]
        DepositReversal,

        [Description("Reversal of Disburse Funds")]
        DisburseReversal,

        [Description("Reversal of Refund")]
        RefundReversal,

        [Description("Reversal of Transfer")]
        TransferReversal,
        /// <summary>
        /// Each alias below reuses an earlier member's value. For example, Checks_and_Transfers =
        /// DisburseReversal = 9. ToString or Enum.GetName on such a value may return either name,
        /// and each alias repeats its original's Description.
        /// </summary>
        [Description("Deposit")]
        Deposit_Check = Deposit,
        [Description("Disburse Funds")]
        Transfer_Out = Disburse,
        [Description("Reversal of Disburse Funds")]
        Checks_and_Transfers = DisburseReversal,
        [Description("Reversal of Deposit")]
        Deposit_Reversal = DepositReversal,
        [Description("Transfer")]
        TransferBetweenTrustLedger = Transfer,
        [Description("Apply Payment To Invoice")]
        TrustToBilling = ApplyToInvoice
    }

    public enum UploadFileType
    {
        Invalid = -1,
        /// <summary>
        /// ACT is 0 and the default value; Invalid is -1. Reordering shifts the numbers of every
        /// member below it.
        /// </summary>
        [Description("ACT! 2005-2010 (v7-v12)")]
        ACT,

        [Description("CSV")]
        CSV,

        [Description("Attachments")]
        Attachment,

        [Description("Goldmine 6.X")]
        GoldMine,

        [Description("DBF")]
        DBF,

        [Description("DBT")]
        DBT,

        [Description("Goldmine Fields")]
        GoldMineFields,

        [Description("E-mail Attachment")]
        MailAttachment,

        [Description("Temporal E-mail Attachment")]
        TempMailAttachment,

        [Description("MSG")]
        MSG,

        [Description("Latest version of an attachment")]
        Latest
    }

    /// <summary>
    /// Enumeration for describing the time/person type of search
    /// </summary>
    public enum UserOperator
    {
        Invalid = -1,
        CurrentUser = 1
    }

    public enum UserPermissions
    {
        Invalid = -1,
        /// <summary>
        /// Import is 0, so default(UserPermissions) is Import. Later members count up to
        /// ManageBilling = 10, and reordering shifts them.
        /// </summary>
        Import = 0,
        Export,
        MailMerge,
        ActivityReports,
        Customize,
        ManageUsers,
        DatabaseStatistics,
        ServerMonitor,
        ReportingPrinting,
        AuditLog,
        ManageBilling
    }

    public enum ValidationType
    {
        None = -1,
        /// <summary>
        /// InvalidField is 0 and so is the default value, not None.
        /// </summary>
        InvalidField = 0,
        RequiredField,
        InvalidValue,
        EditNotPermitted,
        DeleteNotPermitted
    }

    /// <summary>
    /// Week number in month, where 5 is considered the last
    /// </summary>
    public enum WeekIndex
    {
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
        Last = 5
    }

    public enum WildCardMonthAddons
    {
        ThisMonth = 13,
        LastMonth = 14,
        NextMonth = 15
    }

    public enum WorkflowActionType
    {
        Invalid = -1,
        AutomaticAction = 0,
        /// <summary>
        /// UserAction is 1 and AutomaticAction 0, so default(WorkflowActionType) is
        /// AutomaticAction, not Invalid.
        /// </summary>
        UserAction = 1,
        BeginWorkflow = 2,
        EndWorkflow = 3
    }

    public enum WorkflowCommandType
    {
        Invalid = -1,
        Create = 1,
        Update = 2,
        Delete = 3,
        Email = 4,
        MailMerge = 5,
        CustomCode = 50
    }

    public enum WorkflowFilter
    {
        NonWorkflow,
        Workflow,
        Both
    }

    public enum WorkflowGraphNodeType
    {
        Unknown,
        Start,
        Delay,
        [Description("Jump To Workflow")]
        End,
        Condition,
        Split,
        Jump,
        User,
        Create,
        Update,
        Email,
        Task
    }

    public enum WorkflowNodeType
    {
        Unknown,
        Start,
        Task,
        Condition,
        Wait,
        Merge,
        End
    }

    public enum WorkflowRecipientAddressType
    {
        Invalid = -1,
        Text = 1,
        Object = 2,
        Lookup = 3,
        LinkedObjects = 4,
        MainObject = 5,
        CurrentUser = 6
    }

    public enum WorkflowStatusType
    {
        Invalid = -1,
        Inactive = 0,
        Active = 1,
        StandAlone = 2
    }

    public enum WorkflowTimeOperator
    {
        /// <summary>
        /// Invalid is 0 here, so an unset value reads as Invalid.
        /// </summary>
        Invalid = 0,
        Add = 1,
        Subtract = 2
    }

    public enum WorkflowTimeUnit
    {
        /// <summary>
        /// Invalid is 0, so an unset unit reads as Invalid. Minutes through Years run from 1 to 6.
        /// </summary>
        Invalid = 0,
        Minutes = 1,
        Hours = 2,
        Days = 3,
        Weeks = 4,
        Months = 5,
        Years = 6
    }

    public enum WorkflowTrigger
    {
        None = -1,
        /// <summary>
        /// ObjectCreation is 0 and the default; None is -1. ImportFinished is 3.
        /// </summary>
        ObjectCreation,
        ObjectModified,
        ActivityScheduleSet,
        ImportFinished
    }

    public enum qbClassification
    {
        None,
        Asset,
        Equity,
        Expense,
        Liability,
        Revenue
    }
}

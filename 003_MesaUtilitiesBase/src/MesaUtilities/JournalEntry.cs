/*
 * Data contracts for journal entries and their lines, expense splits among users, check editing,
 * payments picked for a deposit, and transactions picked for trust bank transfers. Fields marked
 * DataMember are serialized. The read-only totals and formatted strings have no DataMember, so
 * they are not serialized and are recomputed from the current lists on every read. Constructors
 * start list properties as empty lists, which lets the Sum-based totals be read before any line is
 * added. TransactionsForTrustBankTransfer does not hold its two subsets; it filters its one
 * Transactions list by flag each time they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace MesaUtilities
{
    /// <summary>
    /// Header of a journal entry together with its line items; the debit, credit and imbalance
    /// figures are derived from LineItems and never stored.
    /// </summary>
    [DataContract]
    public class JournalEntry
    {
        [DataMember]
        public int EntryId { get; set; }
        [DataMember]
        public string TypeName { get; set; }
        [DataMember]
        public string RefNum { get; set; }
        [DataMember]
        public bool IsFinishedLoading { get; set; }
        [DataMember]
        public DateTime EntryDate { get; set; }
        [DataMember]
        public string ClosingDate { get; set; }
        [DataMember]
        public Guid EntryAccountGuid { get; set; }
        /// <summary>
        /// Uses ToShortDateString, so the text follows the current culture's short date pattern and
        /// can differ between machines for the same EntryDate.
        /// </summary>
        public string EntryDateString {
            get
            {
                return EntryDate.ToShortDateString();
            }
        }
        [DataMember]
        public DateTime LastModified { get; set; }
        public string LastModifiedString
        {
            get
            {
                return LastModified.ToShortDateString();
            }
        }
        /// <summary>
        /// Summed over LineItems on every read, so it always reflects the current lines; an entry
        /// with no lines gives 0, and a null LineItems makes Sum throw.
        /// </summary>
        public decimal DebitTotal
        {
            get
            {
                return LineItems.Sum(x => x.Debit);
            }
        }
        public decimal CreditTotal
        {
            get
            {
                return LineItems.Sum(x => x.Credit);
            }
        }
        /// <summary>
        /// The "C" format takes the currency symbol and decimal places from the current culture.
        /// </summary>
        public string DebitTotalString
        {
            get
            {
                return DebitTotal.ToString("C");
            }
        }
        public string CreditTotalString
        {
            get
            {
                return CreditTotal.ToString("C");
            }
        }
        /// <summary>
        /// Credit minus debit, so the sign shows which side is larger: credits 150 and debits 100
        /// give 50 formatted as currency, debits 150 and credits 100 give -50, and a balanced entry
        /// gives 0.
        /// </summary>
        public string UnbalancedTotalString
        {
            get
            {
                return (CreditTotal - DebitTotal).ToString("C");
            }
        }
        [DataMember]
        public string Memo { get; set; }
        [DataMember]
        public List<JournalEntryLineItem> LineItems { get; set; }
        [DataMember]
        public List<int> DeleteIds { get; set; }
        [DataMember]
        public JournalEntryTypes Type { get; set; }
        [DataMember]
        public Guid? Document { get; set; }
        [DataMember]
        public string DocumentName { get; set; }

        /// <summary>
        /// Starts both lists empty so the totals can be read straight away, and sets Type to None
        /// instead of leaving it at the enum's zero value.
        /// </summary>
        public JournalEntry()
        {
            this.LineItems = new List<JournalEntryLineItem>();
            this.DeleteIds = new List<int>();
            this.Type = JournalEntryTypes.None;
        }
    }

    /// <summary>
    /// A single debit/credit line of a journal entry, tied to an account and optionally to a client
    /// or vendor, matter, deposit and category.
    /// </summary>
    [DataContract]
    public class JournalEntryLineItem
    {
        [DataMember]
        public Guid EntryAccountGuid { get; set; }
        [DataMember]
        public int EntryAccountId { get; set; }
        [DataMember]
        public int EntryId { get; set; }
        [DataMember]
        public Guid? ClientOrVendorId { get; set; }
        [DataMember]
        public Guid? MatterId { get; set; }
        [DataMember]
        public string MatterName { get; set; }
        [DataMember]
        public int AccountId { get; set; }
        [DataMember]
        public string AccountName { get; set; }
        [DataMember]
        public decimal Debit { get; set; }
        [DataMember]
        public decimal Credit { get; set; }
        public string DebitString
        {
            get
            {
                return Debit.ToString("C");
            }
        }
        public string CreditString
        {
            get
            {
                return Credit.ToString("C");
            }
        }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public Guid? DepositId { get; set; }
        /// <summary>
        /// True only when DepositId holds a non-empty Guid; a null value and Guid.Empty both count
        /// as not deposited.
        /// </summary>
        public bool IsDeposited
        {
            get
            {
                if (DepositId != null && DepositId != Guid.Empty)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        [DataMember]
        public bool IsReconciled { get; set; }
        [DataMember]
        public string PlaidTransactionId { get; set; }
        [DataMember]
        public bool IsInactive { get; set; }
        [DataMember]
        public Guid? CategoryId { get; set; }
        [DataMember]
        public string CategoryName { get; set; }
    }

    /// <summary>
    /// Splits one expense among users, with a percentage and an amount on each line; the totals
    /// come from LineItems on each read.
    /// </summary>
    [DataContract]
    public class AssignExpense
    {
        [DataMember]
        public Guid ExpenseId { get; set; }
        /// <summary>
        /// Sum of the line percentages, for example lines of 60 and 40 give 100; this class does
        /// not require the sum to reach 100.
        /// </summary>
        public decimal PercentageTotal
        {
            get
            {
                return LineItems.Sum(x => x.Percentage);
            }
        }
        public decimal AmountTotal
        {
            get
            {
                return LineItems.Sum(x => x.Amount);
            }
        }
        /// <summary>
        /// "N2" gives two decimals with group separators, so 1234.5 becomes "1,234.50" under an
        /// en-US culture.
        /// </summary>
        public string PercentageTotalString
        {
            get
            {
                return PercentageTotal.ToString("N2");
            }
        }
        public string AmountTotalString
        {
            get
            {
                return AmountTotal.ToString("C");
            }
        }
        [DataMember]
        public List<AssignExpenseLineItem> LineItems { get; set; }

        public AssignExpense()
        {
            this.LineItems = new List<AssignExpenseLineItem>();
            this.ExpenseId = Guid.Empty;
        }

        /// <summary>
        /// Keeps the list that is passed in rather than a copy, so later changes to the caller's
        /// list show up in the totals; lines must not be null or the totals throw.
        /// </summary>
        public AssignExpense(List<AssignExpenseLineItem> lines, Guid expenseId)
        {
            this.LineItems = lines;
            this.ExpenseId = expenseId;
        }
    }

    [DataContract]
    public class AssignExpenseLineItem
    {
        [DataMember]
        public Guid UserId { get; set; }
        [DataMember]
        public Guid ExpenseId { get; set; }
        public string PercentageString
        {
            get
            {
                return Percentage.ToString("N2");
            }
        }
        public string AmountString
        {
            get
            {
                return Amount.ToString("C");
            }
        }
        [DataMember]
        public decimal Percentage { get; set; }
        [DataMember]
        public decimal Amount { get; set; }
        [DataMember]
        public string UserName { get; set; }
    }

    /// <summary>
    /// Plain model that carries an object id, its name, an integer type with a display name, and a
    /// payable-to name.
    /// </summary>
    public class ClientsVendorsModel
    {
        public string ObjectId { get; set; }
        public string ObjectName { get; set; }
        public int ObjectType { get; set; }
        public string ObjectTypeName { get; set; }
        public string PayableToName { get; set; }
    }

    /// <summary>
    /// Counts and amounts for a set of invoices, all starting at zero.
    /// </summary>
    public class InvoicesSummary
    {
        public int Count { get; set; }
        public decimal Balance { get; set; }
        public decimal Fees { get; set; }
        public decimal Expenses { get; set; }
        public decimal Total { get; set; }
        public InvoicesSummary()
        {
            this.Count = 0;
            this.Balance = 0;
            this.Fees = 0;
            this.Expenses = 0;
            this.Total = 0;
        }
    }

    /// <summary>
    /// View model for writing or editing a check; CheckType is compared as a string to decide which
    /// account kind the check draws on.
    /// </summary>
    public class CheckObjectModel
    {
        public string CheckType { get; set; }
        public Guid MatterId { get; set; }
        public string MatterName { get; set; }
        public string TrustId { get; set; }
        public Guid CheckGuid { get; set; }
        public Guid? LinkedObjectId { get; set; }
        public Guid? TrustTransactionId { get; set; }
        public TrustTransactionTypes TrustTransactionType { get; set; }
        public bool IsTrustBankTransferDeposited { get; set; }
        public int? LinkedObjectType { get; set; }
        public string PaymentType { get; set; }
        /// <summary>
        /// Initialized so that Payee is non-null even when no payee has been set.
        /// </summary>
        public CBKeyValuePair Payee { get; set; } = new CBKeyValuePair();
        public string CheckDate { get; set; }
        public string CheckNumber { get; set; }
        public bool Voided { get; set; }
        public decimal Amount { get; set; }
        public string AmountString
        {
            get
            {
                return Amount.ToString("C");
            }
        }
        public string Currency { get; set; }
        public string CurrencySymbol { get; set; }
        public string Address { get; set; }
        public int PayeeObjectType { get; set; }
        public int AccountId { get; set; }
        public string Memo { get; set; }
        /// <summary>
        /// DeletedLineItems, LineItems and ToBeDeleted are not set by the constructor and stay null
        /// until assigned, whereas Distributions starts as an empty list.
        /// </summary>
        public string[] DeletedLineItems { get; set; }
        public List<InvoiceModels.LineItemModel> LineItems { get; set; }
        public List<VendorModels.VendorBillPaymentDistribution> Distributions { get; set; }
        public List<Guid> ToBeDeleted { get; set; }
        public bool UsesLineItems { get; set; }
        public string PlaidTransactionId { get; set; }
        public bool IsCheckReconciled { get; set; }
        /// <summary>
        /// The comparison is exact and case-sensitive, so only "trustAccount" and "retainerAccount"
        /// give true; null or any other value gives false.
        /// </summary>
        public bool IsTrustOrRetainerCheck
        {
            get
            {
                if(CheckType == "trustAccount" || CheckType == "retainerAccount")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        public bool IsTrustTransactionReconciled { get; set; }
        public bool IsTrustBankTransferReconciled { get; set; }
        public bool IsVendorBillPaymentReconciled { get; set; }
        /// <summary>
        /// True only for the exact string "operatingAccount"; a CheckType that matches none of the
        /// three strings makes this property and IsTrustOrRetainerCheck both false.
        /// </summary>
        public bool IsOperatingCheck
        {
            get
            {
                if (CheckType == "operatingAccount")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        public bool ToBePrinted { get; set; }
        public bool HideAccountBalance { get; set; }
        public string RoutingNumber { get; set; }
        public string AccountNumber { get; set; }
        public string CbAccountNumber { get; set; }
        public Guid VoidOf { get; set; }
        public Guid VoidCheckGuid { get; set; }
        /// <summary>
        /// The defaults describe a dollar check that is unreconciled, not marked to print and not
        /// linked to any object or trust transaction.
        /// </summary>
        public CheckObjectModel()
        {
            this.LinkedObjectId = null;
            this.TrustTransactionId = null;
            this.LinkedObjectType = null;
            this.Distributions = new List<VendorModels.VendorBillPaymentDistribution>();
            this.IsCheckReconciled = false;
            this.IsTrustTransactionReconciled = false;
            this.ToBePrinted = false;
            this.HideAccountBalance = false;
            this.Currency = "Dollars";
            this.CurrencySymbol = "$";
            this.IsTrustBankTransferDeposited = false;
        }
    }

    /// <summary>
    /// A vendor bill as listed when a check is being written, showing its original amount, the
    /// balance still due and the payment applied.
    /// </summary>
    [DataContract]
    public class VendorBillForCheck
    {
        [DataMember]
        public DateTime IssueDate { get; set; }
        /// <summary>
        /// The "d" format is the current culture's short date pattern, the same output
        /// ToShortDateString gives.
        /// </summary>
        public string IssueDateString
        {
            get
            {
                return IssueDate.ToString("d");
            }
        }
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public string BillNumber { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public decimal OriginalAmount { get; set; }
        [DataMember]
        public decimal BalanceDue { get; set; }
        [DataMember]
        public decimal Payment { get; set; }
    }
    /// <summary>
    /// PaymentsCount is a separate serialized field and is not derived from Payments, so whoever
    /// fills the list must set it too; both start at zero.
    /// </summary>
    [DataContract]
    public class PaymentsForDeposit
    {
        [DataMember]
        public List<PaymentForDeposit> Payments { get; set; }
        [DataMember]
        public int PaymentsCount { get; set; }

        public PaymentsForDeposit()
        {
            this.Payments = new List<PaymentForDeposit>();
            this.PaymentsCount = 0;
        }
    }
    [DataContract]
    public class PaymentForDeposit
    {
        [DataMember]
        public Guid PaymentId { get; set; }
        [DataMember]
        public Guid ClientId { get; set; }
        [DataMember]
        public string ClientName { get; set; }
        [DataMember]
        public Guid BillableId { get; set; }
        [DataMember]
        public string BillableName { get; set; }
        [DataMember]
        public string Date { get; set; }
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public string Reference { get; set; }
        [DataMember]
        public string Notes { get; set; }
        [DataMember]
        public decimal Amount { get; set; }
        public string AmountFormatted
        {
            get
            {
                return Amount.ToString("C");
            }
        }
        [DataMember]
        public bool IsDeposited { get; set; }
        [DataMember]
        public int CategoryId { get; set; }
        [DataMember]
        public bool PrintOnDepositSlip { get; set; }
        [DataMember]
        public bool MultipleTrustBankTransfers { get; set; }
        [DataMember]
        public bool IsPayment { get; set; }
        [DataMember]
        public int? TrustBankAccountId { get; set; }

        /// <summary>
        /// CategoryId starts at 1 rather than 0, and TrustBankAccountId starts as null.
        /// </summary>
        public PaymentForDeposit()
        {
            this.ClientId = Guid.Empty;
            this.BillableId = Guid.Empty;
            this.Amount = 0;
            this.IsDeposited = false;
            this.CategoryId = 1;
            this.PrintOnDepositSlip = false;
            this.TrustBankAccountId = null;
            this.MultipleTrustBankTransfers = false;
        }
    }

    /// <summary>
    /// A set of transactions offered for trust bank transfer; PTOTransactions and POTTransactions
    /// are views over Transactions picked by the IsPTO and IsPOT flags.
    /// </summary>
    [DataContract]
    public class TransactionsForTrustBankTransfer
    {
        [DataMember]
        public List<TransactionForTrustBankTransfer> Transactions{get;set;}
        /// <summary>
        /// Stored on its own and not kept in step with Transactions.Count.
        /// </summary>
        [DataMember]
        public int TransactionsCount { get; set; }
        /// <summary>
        /// Builds the filtered list and then counts it, so every read scans all of Transactions.
        /// </summary>
        public int PTOCount
        {
            get
            {
                return PTOTransactions.Count();
            }
        }
        public int POTCount
        {
            get
            {
                return POTTransactions.Count();
            }
        }
        /// <summary>
        /// Returns a new list on each read, so adding to the result leaves Transactions unchanged;
        /// a null Transactions gives an empty list, so the count is 0.
        /// </summary>
        public List<TransactionForTrustBankTransfer> PTOTransactions
        {
            get
            {
                if(Transactions != null)
                {
                    return Transactions.Where(x => x.IsPTO).ToList();
                }
                else
                {
                    return new List<TransactionForTrustBankTransfer>();
                }
            }
        }
        /// <summary>
        /// A transaction that has both IsPTO and IsPOT set appears in both lists, and one with
        /// neither flag appears in neither.
        /// </summary>
        public List<TransactionForTrustBankTransfer> POTTransactions
        {
            get
            {
                if (Transactions != null)
                {
                    return Transactions.Where(x => x.IsPOT).ToList();
                }
                else
                {
                    return new List<TransactionForTrustBankTransfer>();
                }
            }
        }
        public TransactionsForTrustBankTransfer()
        {
            this.Transactions = new List<TransactionForTrustBankTransfer>();
            this.TransactionsCount = 0;
        }
    }
    [DataContract]
    public class TransactionForTrustBankTransfer
    {
        [DataMember]
        public Guid TransactionId { get; set; }
        [DataMember]
        public Guid PaymentId { get; set; }
        [DataMember]
        public Guid BillableId { get; set; }
        [DataMember]
        public string BillableName { get; set; }
        [DataMember]
        public string Date { get; set; }
        [DataMember]
        public string Reference { get; set; }
        [DataMember]
        public string Notes { get; set; }
        [DataMember]
        public decimal Amount { get; set; }
        public string AmountFormatted { get
            {
                return Amount.ToString("C");
            } }
        [DataMember]
        public bool IsTransferred { get; set; }
        [DataMember]
        public int TrustBankAccountId { get; set; }
        [DataMember]
        public string TrustBankAccountName { get; set; }
        [DataMember]
        public int LiabilityAccountId { get; set; }
        [DataMember]
        public string LiabilityAccountName { get; set; }
        [DataMember]
        public int OperatingAccountId { get; set; }
        [DataMember]
        public string OperatingAccountName { get; set; }
        [DataMember]
        public bool IsPTO { get; set; }
        [DataMember]
        public bool IsPOT { get; set; }
        [DataMember]
        public bool WasTransferred { get; set; }

        /// <summary>
        /// A new transaction has neither flag set, so it is counted in neither PTOCount nor
        /// POTCount until one flag is set.
        /// </summary>
        public TransactionForTrustBankTransfer()
        {
            this.BillableId = Guid.Empty;
            this.Amount = 0;
            this.IsTransferred = false;
            this.IsPTO = false;
            this.IsPOT = false;
        }
    }
}

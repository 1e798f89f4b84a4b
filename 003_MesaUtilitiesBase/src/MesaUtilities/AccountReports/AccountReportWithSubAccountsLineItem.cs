/*
 * Models one account line of an accounting report as a node of a tree. Each line keeps its own
 * period, comparison and year-to-date amounts, and ChildLines holds its sub-accounts. Each Total
 * property adds a line's own amount to the matching Total of each child, so reading one on a
 * parent walks the whole subtree on every read, with nothing cached. The class also carries
 * transaction fields and per-segment amounts. Two small models hold segment totals by subtype and
 * the segment columns of the statement of income.
 */
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    /// <summary>
    /// An account of an accounting report with its amounts and its sub-accounts
    /// </summary>
    public class AccountReportWithSubAccountsLineItem
    {
        public AccountReportWithSubAccountsLineItem()
        {
            // ChildLines starts empty so a new line is a leaf; the setter can still assign null,
            // which SumOfChildren treats as having no children.
            ChildLines = new List<AccountReportWithSubAccountsLineItem>();
        }

        public bool IsIncome { get; set; }
        public int AccountTypeID { get; set; }
        public int AccountSubtypeId { get; set; }
        public string AccountSubtypeName { get; set; }
        public decimal Amount { get; set; }
        public decimal ComparisonAmount { get; set; }
        public decimal YTDAmount { get; set; }
        public decimal ComparisonYTDAmount { get; set; }
        public List<AccountReportWithSubAccountsLineItem> ChildLines { get; set; }

        // The account's amounts with those of all its sub-accounts
        public decimal TotalAmount { get { return Amount + SumOfChildren(x => x.TotalAmount); } }
        /// <summary>
        /// Example: a parent with ComparisonAmount 100 and two leaf children with 30 and 20 gives a
        /// TotalComparisonAmount of 150.
        /// </summary>
        public decimal TotalComparisonAmount { get { return ComparisonAmount + SumOfChildren(x => x.TotalComparisonAmount); } }
        public decimal TotalYTDAmount { get { return YTDAmount + SumOfChildren(x => x.TotalYTDAmount); } }
        public decimal TotalComparisonYTDAmount { get { return ComparisonYTDAmount + SumOfChildren(x => x.TotalComparisonYTDAmount); } }

        /// <summary>
        /// Sums the given selector over the direct children only. Passing a Total property makes
        /// the sum recurse down the tree, and a leaf with a null or empty list adds 0, which ends
        /// the recursion.
        /// </summary>
        private decimal SumOfChildren(System.Func<AccountReportWithSubAccountsLineItem, decimal> total)
        {
            return ChildLines == null ? 0 : ChildLines.Sum(total);
        }

        public int AccountId { get; set; }
        public string AccountNumber { get; set; }
        public string AccountName { get; set; }
        public string ParentAccountName { get; set; }
        public bool IsUncategorized { get; set; }
        public string AmountString => Amount.ToString("C");
        public string ComparisonAmountString => ComparisonAmount.ToString("C");
        public string YTDAmountString => YTDAmount.ToString("C");
        public string ComparisonYTDAmountString => ComparisonYTDAmount.ToString("C");
        /// <summary>
        /// Uses only the line's own amounts, not its children's: an Amount of 100 against a
        /// ComparisonAmount of 80 gives 20, which is positive when the current period is higher.
        /// </summary>
        public decimal ComparisonAmountDiff => Amount - ComparisonAmount;
        public decimal ComparisonYTDAmountDiff => YTDAmount - ComparisonYTDAmount;
        /// <summary>
        /// Unlike the two diffs above, this one compares subtree totals.
        /// </summary>
        public decimal TotalComparisonAmountDiff => TotalAmount - TotalComparisonAmount;

        // a general ledger transaction of the account
        public string TransactionType { get; set; }
        public string TransactionDate { get; set; }
        public string Payee { get; set; }
        public string RefNumber { get; set; }
        public string TransactionNotes { get; set; }
        public string Account { get; set; }

        // the account's amounts by account segment, and in no segment
        public List<AccountSegmentTotalPerAccount> SegmentTotalPerAccount { get; set; }
        public decimal AllOthersAmount { get; set; }
    }

    /// <summary>
    /// The totals of an account segment for one account subtype
    /// </summary>
    public class AccountReportAcctSegmentTotals
    {
        public bool IsIncome { get; set; }
        public int AccSubTypeId { get; set; }
        public int SegmentValueId { get; set; }
        public decimal SegmentTotal { get; set; }
    }

    /// <summary>
    /// The account segments shown as columns of the statement of income
    /// </summary>
    public class StatementIncomeAccountSegments
    {
        public int SegmentValueId { get; set; }
        public string Label { get; set; }
        public decimal GrossProfit { get; set; }
        public decimal NetOperatingIncome { get; set; }
        public decimal NetIncome { get; set; }
    }
}

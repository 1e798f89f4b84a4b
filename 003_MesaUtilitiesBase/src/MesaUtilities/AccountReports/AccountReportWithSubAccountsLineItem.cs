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
        public decimal TotalComparisonAmount { get { return ComparisonAmount + SumOfChildren(x => x.TotalComparisonAmount); } }
        public decimal TotalYTDAmount { get { return YTDAmount + SumOfChildren(x => x.TotalYTDAmount); } }
        public decimal TotalComparisonYTDAmount { get { return ComparisonYTDAmount + SumOfChildren(x => x.TotalComparisonYTDAmount); } }

        private decimal SumOfChildren(System.Func<AccountReportWithSubAccountsLineItem, decimal> total)
        {
            return ChildLines == null ? 0 : ChildLines.Sum(total);
        }
    }

    /// <summary>
    /// The totals of an account segment for one account subtype
    /// </summary>
    public class AccountReportAcctSegmentTotals
    {
        public bool IsIncome { get; set; }
        public int AccSubTypeId { get; set; }
    }

    /// <summary>
    /// The account segments shown as columns of the statement of income
    /// </summary>
    public class StatementIncomeAccountSegments
    {
    }
}

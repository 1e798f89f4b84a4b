/*
 * Groups the account lines of one section of the statement of income under a
 * StatementIncomeNameStruct, from which Name and Order are read. Each total sums the subtree
 * totals of the section's lines, so each line's sub-accounts are included.
 */
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public enum IncomeOrExpense
    {
        // a section of its own (cost of goods sold, other revenue, other expenses), outside the main income and expense sections
        None = 0,
        Income = 1,
        Expense = 2
    }

    /// <summary>
    /// A section of the statement of income: the accounts it lists and their totals
    /// </summary>
    public class StatementIncomeSection
    {
        public StatementIncomeNameStruct SectionsNameStruct { get; set; }
        public IncomeOrExpense IncomeOrExpense { get; set; }
        public List<AccountReportWithSubAccountsLineItem> LineItems { get; set; }

        public int Order
        {
            get { return SectionsNameStruct.Order; }
        }

        public decimal SectionTotal
        {
            get { return LineItems.Sum(x => x.TotalAmount); }
        }

        public decimal ComparisonAmountSectionTotal
        {
            get { return LineItems.Sum(x => x.TotalComparisonAmount); }
        }

        public decimal SectionYTDTotal
        {
            get { return LineItems.Sum(x => x.TotalYTDAmount); }
        }

        public decimal ComparisonAmountSectionYTDTotal
        {
            get { return LineItems.Sum(x => x.TotalComparisonYTDAmount); }
        }

        public StatementIncomeSection(StatementIncomeNameStruct name, List<AccountReportWithSubAccountsLineItem> lineItems, List<AccountReportAcctSegmentTotals> segmentTotals = null)
        {
            SectionsNameStruct = name;
            // A null list becomes an empty one, so every total reads 0 instead of throwing.
            LineItems = lineItems ?? new List<AccountReportWithSubAccountsLineItem>();
            // Only the Revenue and Expenses sections get a kind; any other section keeps None, the
            // enum's default.
            if (name == StatementIncomeSectionNames.Revenue)
            {
                IncomeOrExpense = IncomeOrExpense.Income;
            }
            else if (name == StatementIncomeSectionNames.Expenses)
            {
                IncomeOrExpense = IncomeOrExpense.Expense;
            }
        }

        public string Name
        {
            get { return SectionsNameStruct.Name; }
        }

        public decimal ComparisonAmountSectionTotalDiff
        {
            // Positive when the current period's total exceeds the comparison total.
            get { return SectionTotal - ComparisonAmountSectionTotal; }
        }
    }
}

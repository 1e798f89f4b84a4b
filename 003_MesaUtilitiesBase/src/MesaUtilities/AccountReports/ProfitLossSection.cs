using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    /// <summary>
    /// A section of the profit and loss report (Order as StatementIncomeSectionNames: 1 revenue, 3 expenses, 6 cost of goods
    /// sold, 7 other expenses, 8 other revenue): its accounts, totals and totals by account segment
    /// </summary>
    public class ProfitLossSection
    {
        public string Name { get; set; }
        public int Order { get; set; }
        public List<AccountReportWithSubAccountsLineItem> LineItems { get; set; } = new List<AccountReportWithSubAccountsLineItem>();
        public List<AccountReportAcctSegmentTotals> AccountSegmentTotals { get; set; } = new List<AccountReportAcctSegmentTotals>();
        public decimal SectionTotal => LineItems.Sum(x => x.TotalAmount);
        public decimal ComparisonAmountSectionTotal => LineItems.Sum(x => x.TotalComparisonAmount);
        public decimal ComparisonAmountSectionTotalDiff => SectionTotal - ComparisonAmountSectionTotal;
    }
}

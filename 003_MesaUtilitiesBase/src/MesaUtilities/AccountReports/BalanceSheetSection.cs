using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    /// <summary>
    /// The accounts of one account type (or trust subtype) on the balance sheet
    /// </summary>
    public class BalanceSheetSection
    {
        public string TypeName { get; set; }
        public string SubtypeName { get; set; }
        public bool IsTrustSubtype { get; set; }
        public List<AccountReportWithSubAccountsLineItem> Items { get; set; } = new List<AccountReportWithSubAccountsLineItem>();
        public decimal SectionTotal => Items.Sum(x => x.TotalAmount);
    }
}

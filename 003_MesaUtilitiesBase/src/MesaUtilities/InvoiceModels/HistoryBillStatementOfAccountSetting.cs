/*
 * Statement-of-account choices numbered 0 to 2; an unset value reads as All, labeled All Bills.
 */
using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    public enum HistoryBillStatementOfAccountSetting
    {
        [Description("All Bills")]
        All = 0,
        [Description("Open Bills")]
        Open = 1,
        [Description("None")]
        None = 2,
    }
}

/*
 * Payment filter for history bills with explicit values 0 to 3; the zero default selects All, not
 * None.
 */
using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    public enum HistoryBillPaymentSettings
    {
        [Description("All")]
        All = 0,
        [Description("Posted")]
        Posted = 1,
        [Description("Unposted")]
        Unposted = 2,
        [Description("None")]
        None = 3,
    }
}

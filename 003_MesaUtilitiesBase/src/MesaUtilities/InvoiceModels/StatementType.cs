/*
 * Statement kinds numbered 1 to 5, with OpenItems an alias of OpenItemsWithPayment.
 */
using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    public enum StatementType
    {
        [Description("Transaction History")]
        TransactionHistory = 1,
        [Description("Open Items with Payments")]
        OpenItemsWithPayment,
        [Description("Statement of Account")]
        StatementOfAccount,
        [Description("History Bill")]
        HistoryBill,
        [Description("Open Items with Payments")]
        OpenItems = OpenItemsWithPayment,
        /// <summary>
        /// Invoice is set to 5 explicitly; left implicit, it would follow OpenItems (2), become 3
        /// and clash with StatementOfAccount.
        /// </summary>
        [Description("Invoice")]
        Invoice = 5
    }
}

/*
 * Three billing-entry filters numbered 0 to 2, so default(BillEntrySettings) is All.
 */
namespace MesaUtilities.InvoiceModels
{
    public enum BillEntrySettings
    {
        All,
        Billed,
        Unbilled
    }
}

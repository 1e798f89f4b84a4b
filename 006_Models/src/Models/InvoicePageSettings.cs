using MesaUtilities;

namespace Models
{
    /// <summary>
    /// The grids of the invoice page and of the statements printed from it
    /// </summary>
    public class InvoicePageSettings
    {
        public CbGridSettings InvoiceGridSettings { get; set; }
        public CbGridSettings TransactionHistoryGridSettings { get; set; }
        public CbGridSettings OpenItemsGridSettings { get; set; }
        public CbGridSettings StatementOfAccountGridSettings { get; set; }

        public InvoicePageSettings()
        {
            InvoiceGridSettings = new CbGridSettings();
            TransactionHistoryGridSettings = new CbGridSettings();
            OpenItemsGridSettings = new CbGridSettings();
            StatementOfAccountGridSettings = new CbGridSettings();
        }
    }
}

namespace Models
{
    /// <summary>
    /// The client's page settings: the grids of the invoice and vendor bill pages
    /// </summary>
    public class CBInfo
    {
        public InvoicePageSettings InvoiceSettings { get; set; }
        public VendorBillSettings VendorBillSettings { get; set; }

        public CBInfo()
        {
            InvoiceSettings = new InvoicePageSettings();
            VendorBillSettings = new VendorBillSettings();
        }
    }
}

namespace Models
{
    /// <summary>
    /// The CB settings of a site, loaded from its settings file: the settings of each page (the grids of the invoice
    /// and vendor bill pages, the job order search)
    /// </summary>
    public class CBInfo
    {
        public InvoicePageSettings InvoiceSettings { get; set; }
        public VendorBillSettings VendorBillSettings { get; set; }
        public JobOrderSearchSettings JobOrderSearchSettings { get; set; }

        public CBInfo()
        {
            InvoiceSettings = new InvoicePageSettings();
            VendorBillSettings = new VendorBillSettings();
        }

        /// <summary>
        /// Gives each page the settings the file left out, and their defaults
        /// </summary>
        public void SetMissingDefaultSettings()
        {
            if (JobOrderSearchSettings == null)
            {
                JobOrderSearchSettings = new JobOrderSearchSettings();
            }
            JobOrderSearchSettings.SetDefaultSettings();
        }
    }
}

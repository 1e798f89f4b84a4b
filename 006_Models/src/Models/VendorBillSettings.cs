using System;
using MesaUtilities;

namespace Models
{
    /// <summary>
    /// The vendor bill page: its grid and the accounting opening date
    /// </summary>
    public class VendorBillSettings
    {
        public CbGridSettings VendorBillGridSettings { get; set; }
        public DateTime? OpeningDate { get; set; }

        public VendorBillSettings()
        {
            VendorBillGridSettings = new CbGridSettings();
        }
    }
}

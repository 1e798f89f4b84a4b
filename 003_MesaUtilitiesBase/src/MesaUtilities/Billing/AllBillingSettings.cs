using System;

namespace MesaUtilities
{
    /// <summary>
    /// The server's billing settings, read as one object (GetServerSettings)
    /// </summary>
    public class AllBillingSettings
    {
        public InvoiceSettings InvoiceSettings { get; set; }
        public TimeSheetSettings TimeSheetSettings { get; set; }
        public VendorSettings VendorSettings { get; set; }
        public LineItemFields LineItemFields { get; set; }

        // If the user cannot manage billing, time entry rates are left to the server
        public bool HideRates { get; set; }

        // The lookup field of a billing entry to its billable object (matter)
        public int EntryBillableLookup { get; set; }

        // The lookup field of a billable object to its client
        public int BillableObjectClientField { get; set; }

        // The object type payments are received from (4 = contact, else company)
        public int PaymentClientType { get; set; }

        public DateTime? OpeningDate { get; set; }

        // Whether accounting is part of the product and turned on (trust deposits then post to the bank account the server picks)
        public bool IncludeAccounting { get; set; }
        public bool AccountingTurnedOn { get; set; }

        public AllBillingSettings()
        {
            InvoiceSettings = new InvoiceSettings();
            TimeSheetSettings = new TimeSheetSettings();
            VendorSettings = new VendorSettings();
            LineItemFields = new LineItemFields();
        }
    }
}

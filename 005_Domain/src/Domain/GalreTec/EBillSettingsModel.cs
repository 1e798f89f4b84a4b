/*
 * Holds the e-billing settings for one format, keyed by setting key, with the sets of invoice and
 * billing-entry field IDs those settings refer to. The two column properties turn each field ID
 * set into a GridColumn array, or return null when the set is null or empty.
 */
using MesaUtilities;
using System.Collections.Generic;
using System.Linq;

namespace Domain.GalreTec
{
    //Created by EbillProcessor.InitializeSettings for a speedy way to fetch ebill settings
    public class EBillSettingsModel
    {
        public string Extension { get; set; }
        public Dictionary<string, EBillSettingsValueView> SettingsValues { get; set; }
        public List<string> TorlaroSettingKeys { get; set; }
        public HashSet<string> InvoiceFields { get; set; }
        public HashSet<string> BillingEntryFields { get; set; }

        /// <summary>
        /// A new array is built on each read; for example, fields {"A","B"} give two columns with
        /// FieldId A and B.
        /// </summary>
        public GridColumn[] BillingEntryFieldColumns {
            get {
                if (NorleNiaBase.CollectionIsNullOrEmpty(BillingEntryFields)) { return null; }
                return BillingEntryFields.Select(f => new GridColumn() { FieldId = f }).ToArray();
            }
        }
        public GridColumn[] InvoiceFieldColumns {
            get {
                if (NorleNiaBase.CollectionIsNullOrEmpty(InvoiceFields)) { return null; }
                return InvoiceFields.Select(f => new GridColumn() { FieldId = f }).ToArray();
            }
        }

        /// <summary>
        /// Extension and TorlaroSettingKeys stay null; only the dictionary and both field sets
        /// start empty.
        /// </summary>
        public EBillSettingsModel()
        {
            SettingsValues = new Dictionary<string, EBillSettingsValueView>();
            InvoiceFields = new HashSet<string>();
            BillingEntryFields = new HashSet<string>();
        }
    }
}

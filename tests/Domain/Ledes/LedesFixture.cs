/*
 * Seeds the store of the inherited server with everything the e-billing and NACHA tests read: firm
 * settings, a client company with its address, contact and matter, a timekeeper, code and tax
 * objects, two invoices with their line items, one e-bill settings record per format plus three
 * broken ones, and vendor payments. Each later object refers to earlier ones through the Guids
 * that AddObject returns, so creation runs in dependency order. The tests see only the ids exposed
 * as properties and the settings ids derived from EBillFormats.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;
using Newtonsoft.Json.Linq;

namespace Tests.Domain.Ledes
{
    /// <summary>
    /// The stand-in holding two invoices of one client and matter (the first with two fees, an expense and a discount),
    /// their timekeeper, task / activity / expense codes and sales tax, the firm's EBilling settings, vendor bill payments,
    /// and e-bill settings records (ids = the EBillFormats value + 1; 20 and up for the validation cases)
    /// </summary>
    public class LedesFixture : ServerFixture
    {
        /// <summary>
        /// First invoice: three billable items, one hidden entry and a 50 discount, taxed at 8%.
        /// </summary>
        public Guid Invoice { get; }
        /// <summary>
        /// One fee line of 2 × 300 and no tax or discount, so its total is 600.00.
        /// </summary>
        public Guid SecondInvoice { get; }
        /// <summary>
        /// Two payments from account record 5 to vendors with bank details, in the order their
        /// NACHA entries are expected.
        /// </summary>
        public Guid[] Payments { get; }
        /// <summary>
        /// Kept out of Payments because the vendor has none of the bank fields, so NACHA generation
        /// for it must fail.
        /// </summary>
        public Guid PaymentWithoutBank { get; }

        public LedesFixture()
        {
            // Every record below goes into this one store, which all tests in the class share.
            var s = Server.Store;
            foreach (var setting in new Dictionary<string, string>
            {
                { "EBilling_LawFirmId", "24-6753122" }, { "EBilling_LawFirmName", "Smith & Jones LLP" },
                { "EBilling_LawFirmAddress1", "100 Court St" }, { "EBilling_LawFirmCity", "Chicago" },
                { "EBilling_LawFirmStateOrRegion", "IL" }, { "EBilling_LawFirmPostCode", "60601" },
                { "EBilling_ContactFirstname", "Bill" }, { "EBilling_ContactLastname", "Keeper" },
                { "EBilling_ContactEmail", "billing@smithjones.example" }
            })
            {
                // These values feed the firm columns: the id fills LAW_FIRM_ID through
                // TorlaroSettingKey, and the post code is appended to it by the ZIP formats.
                s.SetServerSetting(setting.Key, setting.Value);
            }
            // The 2000 XML test expects this value as the firm phone.
            s.SettingsObjects["MesaUtilities.InvoiceModels.InvoiceGridSettings"] = JObject.FromObject(new { CompanyPhone = "312-555-0100" });

            var address = s.AddObject(53, null, (1027, "1 Main St"), (1030, "Springfield"), (1031, "IL"), (1032, "62701"));
            var company = s.AddObject(3, null, (1026, "Acme Corporation"), (3641, address), (3642, "217-555-0100"), (3643, "C-0042"));
            var contact = s.AddObject(4, company, (1078, "Wile"), (1079, "Coyote"));
            var matter = s.AddObject(1001, company, (1026, "Acme v. Roadrunner"), (1083, "M-0001"));
            var jane = s.AddObject(1, null, (1026, "Jane Partner"), (1014, "Jane"), (1015, "Partner"), (1436, "JP"), (1438, "PT"), (1439, "Partner"));
            var task = s.AddObject(31, null, (1026, "L110 Fact Investigation"), (3108, "L110"));
            var activity = s.AddObject(31, null, (1026, "A101 Plan and prepare"), (3108, "A101"));
            var copying = s.AddObject(31, null, (1026, "E101 Copying"), (3108, "E101"));
            var tax = s.AddObject(78, null, (1026, "Sales Tax"), (7801, 8), (7802, 1), (7807, "Illinois"));

            // Totals traced through the tests: fees and expenses 750 + 270 + 25 = 1045.00, less
            // the 50 discount gives 995.00, and 8% of that is 79.60, so 1074.60 is due.
            Invoice = s.AddObject(30, matter, (1026, "Invoice 1001"), (3001, "1001"), (3002, "2024-03-31"), (3003, 0.08m), (3065, 50),
                (3004, company), (3005, "2024-03-01"), (3006, "2024-03-31"), (30101, tax), (1000151, matter), (1000152, contact), (1000154, jane));
            // 2.5 units × 300 gives the 750.00 line total.
            s.AddObject(32, matter, (3230, Invoice), (3254, 1), (3252, "2024-03-04"), (1211, "Review documents"), (3201, 2.5m), (3202, 300),
                (3253, jane), (3231, task), (3268, activity), (3203, true));
            // 1 × 300 = 300, and the -30 adjustment leaves 270.00.
            s.AddObject(32, matter, (3230, Invoice), (3254, 1), (3252, "2024-03-05"), (1211, "Call with client"), (3201, 1), (3202, 300), (3277, -30),
                (3253, jane), (3231, task), (3268, activity), (3203, true));
            // 100 units × 0.25 gives the 25.00 expense line; it has no timekeeper or activity, so
            // those columns stay empty.
            s.AddObject(32, matter, (3230, Invoice), (3254, 2), (3252, "2024-03-06"), (1211, "Copies"), (3201, 100), (3202, 0.25m), (3231, copying));
            // This entry never appears in any expected output, so lines with this flag are left
            // out of the bill.
            s.AddObject(32, matter, (3230, Invoice), (3254, 1), (3252, "2024-03-07"), (1211, "Hidden entry"), (3201, 1), (3202, 300), (3256, true));

            SecondInvoice = s.AddObject(30, matter, (1026, "Invoice 1002"), (3001, "1002"), (3002, "2024-04-30"), (3004, company),
                (3005, "2024-04-01"), (3006, "2024-04-30"), (1000151, matter), (1000152, contact), (1000154, jane));
            s.AddObject(32, matter, (3230, SecondInvoice), (3254, 1), (3252, "2024-04-02"), (1211, "Draft motion"), (3201, 2), (3202, 300),
                (3253, jane), (3231, task), (3268, activity));

            // e-bill settings: 1998B keys from the invoice, its client and matter, and from each line's timekeeper and codes
            var lines = new List<EbillSettingsValue>
            {
                S("INVOICE_NUMBER", "30:3001"), S("CLIENT_ID", "3:3643,30:3004"), S("LAW_FIRM_MATTER_ID", "1001:1083,30:1000151"),
                S("BILLING_START_DATE", "30:3005"), S("BILLING_END_DATE", "30:3006"),
                new EbillSettingsValue { Key = "INVOICE_DESCRIPTION", TextValue = "For services rendered" },
                new EbillSettingsValue { Key = "LAW_FIRM_ID", TorlaroSettingKey = "EBilling_LawFirmId" },
                S("LINE_ITEM_TASK_CODE", "31:3108,32:3231"), S("LINE_ITEM_EXPENSE_CODE", "31:3108,32:3231"), S("LINE_ITEM_ACTIVITY_CODE", "31:3108,32:3268"),
                S("TIMEKEEPER_ID", "1:1436,32:3253"), S("TIMEKEEPER_NAME", "1:1026,32:3253"), S("TIMEKEEPER_CLASSIFICATION", "1:1438,32:3253"),
                S("CLIENT_TAX_ID", null, "36-1234567"), S("MATTER_NAME", "1001:1026,30:1000151"), S("INVOICE_CURRENCY", null, "USD"),
                S("ACCOUNT_TYPE", null, "O"), S("TIMEKEEPER_LAST_NAME", "1:1015,32:3253")
            };
            // XML keys, all read from the invoice (object type 30)
            var xml = new List<EbillSettingsValue>
            {
                S("CLIENT_ID", "3:3643,30:3004", objectType: 30), S("CLIENT_NAME", "3:1026,30:3004", objectType: 30),
                S("INVOICE_NUMBER", "30:3001", objectType: 30), S("INVOICE_DATE", "30:3002", objectType: 30),
                S("MATTER_NUMBER", "1001:1083,30:1000151", objectType: 30), S("MATTER_NAME", "1001:1026,30:1000151", objectType: 30),
                S("MATTER_ATTORNEY", "1:1026,30:1000154", objectType: 30), S("CLIENT_CONTACT_FNAME", "4:1078,30:1000152", objectType: 30),
                S("CLIENT_CONTACT_LNAME", "4:1079,30:1000152", objectType: 30), S("CLIENT_MATTER_ID", null, "CM-77"),
                S("INVOICE_CURRENCY", null, "USD")
            };
            // The settings id is the enum value + 1, the same rule Generate uses; every format
            // gets a record, even one with no processor behind it.
            foreach (EBillFormats format in Enum.GetValues(typeof(EBillFormats)))
            {
                // The XML formats take the list read from the invoice; all other formats take the
                // 1998B list.
                var isXml = format == EBillFormats.LEDESXML2000 || format == EBillFormats.LEDESXML20 || format == EBillFormats.LEDESXML20ZIP;
                SetEBillSetting((int)format + 1, format, isXml ? xml : lines);
            }
            // validation cases: the invoice number from an empty field, descriptions of at most 10 characters; XML files without invoice number
            var faulty = new List<EbillSettingsValue>(lines) { S("INVOICE_NUMBER", "30:3999"), new EbillSettingsValue { Key = "LINE_ITEM_DESCRIPTION", MaxLength = 10 } };
            // The collection initializer appends after copying, so index 0 is still the copied
            // INVOICE_NUMBER entry; removing it leaves only the one pointing at the empty field
            // 30:3999.
            faulty.RemoveAt(0);
            SetEBillSetting(20, EBillFormats.LEDES1998B, faulty);
            // FindAll returns new lists, so the shared xml list keeps its invoice number for the
            // regular XML records.
            SetEBillSetting(21, EBillFormats.LEDESXML2000, xml.FindAll(v => v.Key != "INVOICE_NUMBER"));
            SetEBillSetting(22, EBillFormats.LEDESXML20, xml.FindAll(v => v.Key != "INVOICE_NUMBER"));

            // vendor bill payments from the operating account (routing 071000013) to two vendors, and to one without bank details
            s.SetRecord("MesaUtilities.AccountModel", 5, new AccountModel { AccountName = "Operating", RoutingNumber = "071000013", FinancialInstitution = "First Chicago Bank" });
            // The entry-detail records of the NACHA test show these three bank values and the
            // trailing id for this vendor.
            var paper = s.AddObject(73, null, (1026, "Paper Supply Co"), (7302, "PPD"), (7303, "111000025"), (7304, "123456789"), (1000968, "V-100"));
            // Its NACHA entry uses the second name value rather than the object name, and its
            // eight-digit routing value comes out zero-padded to nine digits; the account value
            // fills all 17 account characters.
            var courier = s.AddObject(73, null, (1026, "Courier Services Incorporated"), (7301, "Speedy Couriers"), (7302, "PPD"), (7303, "21000021"), (7304, "98765432109876543"));
            // Has none of the bank fields, which drives the missing-field error.
            var noBank = s.AddObject(73, null, (1026, "Cash Vendor"));
            Payments = new[]
            {
                s.AddObject(76, null, (7601, paper), (7602, 5), (7603, 1234.56m), (7604, "CHK-1")),
                s.AddObject(76, null, (7601, courier), (7602, 5), (7603, 99.5m))
            };
            PaymentWithoutBank = s.AddObject(76, null, (7601, noBank), (7602, 5), (7603, 10));
        }

        /// <summary>
        /// fieldId takes comma-separated pairs of object type and field, as in the lists above;
        /// text gives a fixed value instead, and objectType stays 0 unless set.
        /// </summary>
        private static EbillSettingsValue S(string key, string fieldId, string text = null, int objectType = 0)
        {
            return new EbillSettingsValue { Key = key, FieldId = fieldId, TextValue = text, ObjectType = objectType };
        }

        private void SetEBillSetting(int id, EBillFormats format, List<EbillSettingsValue> settings)
        {
            // The "txt" extension is what produces the file names "Invoice 1001.txt" and
            // "InvoiceExport.txt" in the tests.
            Server.Store.SetRecord("MesaUtilities.EBillSetting", id, new EBillSetting { id = id, Format = format, Extension = "txt", Settings = settings });
        }
    }
}

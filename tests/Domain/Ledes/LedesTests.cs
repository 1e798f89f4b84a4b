/*
 * Checks what EbillProcessor and NachaProcessor produce from the invoices and payments that
 * LedesFixture seeds. The 1998B family is compared line by line, the 98BI columns are read by
 * header name, and the LEDES 2000 and 2.0 XML is checked element by element. Further tests cover a
 * two-invoice batch, validation errors with their skip switch, and the NACHA file. xUnit builds
 * one fixture for the whole class, so every test reads the same store. Generate maps a format to
 * its settings id, and Lines and Xml fail the test with the processor's messages when no file
 * comes back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Domain.GalreTec;
using MesaUtilities;
using Xunit;

namespace Tests.Domain.Ledes
{
    public class LedesTests : IClassFixture<LedesFixture>
    {
        /// <summary>
        /// The trailing "[]" marks the end of each record, the header included.
        /// </summary>
        private const string Header1998B = "INVOICE_DATE|INVOICE_NUMBER|CLIENT_ID|LAW_FIRM_MATTER_ID|INVOICE_TOTAL|BILLING_START_DATE|BILLING_END_DATE|"
            + "INVOICE_DESCRIPTION|LINE_ITEM_NUMBER|EXP/FEE/INV_ADJ_TYPE|LINE_ITEM_NUMBER_OF_UNITS|LINE_ITEM_ADJUSTMENT_AMOUNT|LINE_ITEM_TOTAL|"
            + "LINE_ITEM_DATE|LINE_ITEM_TASK_CODE|LINE_ITEM_EXPENSE_CODE|LINE_ITEM_ACTIVITY_CODE|TIMEKEEPER_ID|LINE_ITEM_DESCRIPTION|LAW_FIRM_ID|"
            + "LINE_ITEM_UNIT_COST|TIMEKEEPER_NAME|TIMEKEEPER_CLASSIFICATION|CLIENT_MATTER_ID[]";

        // the invoice's part of each line: 1045.00 of fees and expenses, 50.00 discount, 8% tax on 995.00
        private const string Invoice1001 = "20240331|1001|C-0042|M-0001|1074.60|20240301|20240331|For services rendered|";

        /// <summary>
        /// Shared by all tests in the class.
        /// </summary>
        private readonly LedesFixture _fixture;

        public LedesTests(LedesFixture fixture)
        {
            _fixture = fixture;
        }

        private EBillResult Generate(EBillFormats format, bool skipValidation = false)
        {
            // Works only because the fixture gave each format the settings id value + 1;
            // skipValidation is passed through unchanged.
            return EbillProcessor.GenerateEBill(_fixture.LoggedInClient(), (int)format + 1, _fixture.Invoice, skipValidation);
        }

        private static string[] Lines(EBillResult result)
        {
            // When FileData is null, the assertion message carries the general error and every
            // validation message, so a failure shows why.
            Assert.True(result.FileData != null, result.GeneralErrorMessage + string.Join("; ", result.Errors.Select(e => e.Message)));
            // Dropping empty entries means a trailing newline does not add a blank last element to
            // the count.
            return result.FileData.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static XDocument Xml(EBillResult result)
        {
            // Called only for its null check; the split result is not used.
            Lines(result);
            return XDocument.Parse(result.FileData);
        }

        [Fact]
        public void Ledes1998B_HasAHeaderAndALinePerFeeExpenseAndDiscount()
        {
            var result = Generate(EBillFormats.LEDES1998B);

            // Besides the two header records, there is one line per fee, per expense and for the
            // discount, numbered 1 to 4. The discount is typed IF, carries -50.00 and takes the
            // invoice date.
            Assert.Equal(new[]
            {
                "LEDES1998B[]",
                Header1998B,
                Invoice1001 + "1|F|2.50|0.00|750.00|20240304|L110||A101|JP|Review documents|24-6753122|300.00|Jane Partner|PT|[]",
                Invoice1001 + "2|F|1.00|-30.00|270.00|20240305|L110||A101|JP|Call with client|24-6753122|300.00|Jane Partner|PT|[]",
                Invoice1001 + "3|E|100.00|0.00|25.00|20240306||E101|||Copies|24-6753122|0.25|||[]",
                Invoice1001 + "4|IF||0.00|-50.00|20240331|||||Discount|24-6753122||||[]"
            }, Lines(result));
            Assert.True(result.IsValid);
            // The file name is the invoice object's name plus the settings extension.
            Assert.Equal("Invoice 1001.txt", result.FileName);
        }

        [Fact]
        public void Ledes1998BTaxAndZipVariants_AddTheTaxLineOrThePostCode()
        {
            Assert.Equal(Invoice1001 + "5|E|1|0.00|79.60|20240306||E124|||Sales Tax on Fees|24-6753122|79.60|||[]", Lines(Generate(EBillFormats.LEDES1998BTAX)).Last());
            Assert.Equal(Invoice1001 + "5|E|1|0.00|79.60|20240306||E123|||Total Sales Tax|24-6753122|79.60|||[]", Lines(Generate(EBillFormats.LEDES1998BTAXE123)).Last());
            var zip = Lines(Generate(EBillFormats.LEDES1998BZIP));
            // Two header records and four item lines, the same as plain 1998B.
            Assert.Equal(6, zip.Length);
            // Skip(2) passes over the headers; each item line carries the firm id with the firm
            // post code appended.
            Assert.All(zip.Skip(2), line => Assert.Contains("|24-6753122-60601|", line));
        }

        [Fact]
        public void Ledes98BI_AddsTheInvoiceClientAndTaxColumns()
        {
            var lines = Lines(Generate(EBillFormats.LEDES1998BI));
            var header = lines[1].Replace("[]", "").Split('|');
            // Pairs each header name with the first fee line's value, so the checks below do not
            // depend on column positions.
            var fee = header.Zip(lines[2].Replace("[]", "").Split('|'), (key, value) => new { key, value }).ToDictionary(c => c.key, c => c.value);

            Assert.Equal("LEDES98BI V2[]", lines[0]);
            // Four item rows as in 1998B: two fees, the copies and the discount.
            Assert.Equal(4, lines.Length - 2);
            Assert.Equal("36-1234567", fee["CLIENT_TAX_ID"]);
            Assert.Equal("Acme v. Roadrunner", fee["MATTER_NAME"]);
            // Net total is 1045.00 less the 50 discount.
            Assert.Equal("995.00", fee["INVOICE_NET_TOTAL"]);
            Assert.Equal("USD", fee["INVOICE_CURRENCY"]);
            Assert.Equal("Partner", fee["TIMEKEEPER_LAST_NAME"]);
            Assert.Equal("Acme Corporation|1 Main St|Springfield|IL|62701", string.Join("|", fee["CLIENT_NAME"], fee["CLIENT_ADDRESS_1"], fee["CLIENT_CITY"], fee["CLIENT_STATEorREGION"], fee["CLIENT_POSTCODE"]));
            // 8% of the first fee's 750.00.
            Assert.Equal("60.00", fee["LINE_ITEM_TAX_TOTAL"]);
        }

        [Fact]
        public void Ledes2000_IsTheFirmClientInvoiceAndMatterWithFeesExpensesAndTimekeepers()
        {
            var xml = Xml(Generate(EBillFormats.LEDESXML2000));
            Func<string, string> first = name => xml.Descendants(name).First().Value;

            // The phone comes from the InvoiceGridSettings object that the fixture stored.
            Assert.Equal("24-6753122|Smith & Jones LLP|312-555-0100|CB-STANDIN", string.Join("|", first("lf_tax_id"), first("lf_name"), first("phone"), first("app_version")));
            Assert.Equal("C-0042|Acme Corporation|217-555-0100", string.Join("|", first("cl_id"), first("cl_name"), xml.Descendants("cl_address").Descendants("phone").First().Value));
            // The start and end dates come from the earliest and latest item dates, not from the
            // 03-01 to 03-31 billing period.
            Assert.Equal("1001|2024-03-31|2024-03-04|2024-03-06", string.Join("|", first("inv_id"), first("inv_date"), first("inv_start_date"), first("inv_end_date")));
            Assert.Equal("M-0001|Acme v. Roadrunner|Jane|Partner|Wile|Coyote", string.Join("|", first("lf_matter_id"), first("matter_name"),
                first("lf_managing_contact_fname"), first("lf_managing_contact_lname"), first("cl_contact_fname"), first("cl_contact_lname")));
            // The contact's last name must come before the first name in the client element.
            Assert.Equal(new[] { "cl_contact_lname", "cl_contact_fname" }, xml.Descendants("client").Elements().Select(e => e.Name.LocalName).Where(n => n.StartsWith("cl_contact")));
            // Rates and amounts carry four decimals; the copies are not a fee element.
            Assert.Equal(new[] { "20240304|JP|2.50|300.0000|750.0000", "20240305|JP|1.00|300.0000|270.0000" },
                xml.Descendants("fee").Select(f => string.Join("|", f.Element("charge_date").Value, f.Element("tk_id").Value, f.Element("units").Value, f.Element("rate").Value, f.Element("base_amount").Value)));
            Assert.Equal("Copies|25.0000", string.Join("|", xml.Descendants("expense").Select(e => e.Element("charge_desc").Value + "|" + e.Element("total_amount").Value)));
            // the timekeeper summary counts the fees only, not the copies' 100 units
            Assert.Equal("PT|3.50|1020.0000", string.Join(";", xml.Descendants("tksum").Select(t => t.Element("tk_level").Value + "|" + t.Element("tk_hours").Value + "|" + t.Element("tk_cost").Value)));
            Assert.Equal(50m, decimal.Parse(first("inv_generic_discount")));
            // 995.00 plus 79.60 tax.
            Assert.Equal(1074.60m, decimal.Parse(first("inv_total_net_due")));
        }

        [Fact]
        public void Ledes20_IsTheFirmWithItsClientInvoiceMatterAndTax()
        {
            var xml = Xml(Generate(EBillFormats.LEDESXML20));
            // Every LEDES 2.0 element is in this namespace, so lookups without it find nothing.
            XNamespace ns = "http://www.ledes.org/ledes20.xsd";
            Func<string, string> first = name => xml.Descendants(ns + name).First().Value;

            Assert.Equal("24-6753122|Keeper", string.Join("|", first("lf_vendor_id"), first("contact_lname")));
            Assert.Equal("C-0042|Acme Corporation|1001|CM-77|M-0001", string.Join("|", first("cl_id"), first("cl_name"), first("inv_id"), first("cl_matter_id"), first("lf_matter_id")));
            // The 8% rate appears as the fraction 0.0800.
            Assert.Equal("Sales Tax|0.0800|Illinois", string.Join("|", first("tx_id"), first("tax_rate_percent"), first("taxing_jurisdiction")));
            // Each fee carries exactly one tax reference, which Single enforces.
            Assert.Equal(new[] { "L110|A101|Partner|750.0000|Sales Tax", "L110|A101|Partner|270.0000|Sales Tax" }, xml.Descendants(ns + "fee").Select(f => string.Join("|",
                f.Element(ns + "task_code").Value, f.Element(ns + "task_activity").Value, f.Element(ns + "tk_level").Value, f.Element(ns + "total_amount").Value, f.Descendants(ns + "tx_id").Single().Value)));
            Assert.Equal("E101|25.0000", string.Join("|", xml.Descendants(ns + "expense").Select(e => e.Element(ns + "expense_code").Value + "|" + e.Element(ns + "total_amount").Value)));
            Assert.Equal(50m, decimal.Parse(first("matter_disc_credit_fees")));
            // Tax on fees is computed before the discount: 8% of 750 + 270 = 1020 gives 81.60,
            // unlike the 79.60 of the 1998B tax line.
            Assert.Equal(81.60m, decimal.Parse(first("matter_tax_on_fees")));
            // The ZIP variant appends the firm post code to the vendor id, as the 1998B ZIP format
            // does.
            Assert.Equal("24-6753122-60601", Xml(Generate(EBillFormats.LEDESXML20ZIP)).Descendants(ns + "lf_vendor_id").First().Value);
        }

        [Fact]
        public void SeveralInvoices_MakeOneFileNamedInvoiceExport()
        {
            var progressFile = Path.GetTempFileName();
            var processor = EbillProcessor.GetProcessor(_fixture.LoggedInClient(), (int)EBillFormats.LEDES1998B + 1);

            // The batch overload writes its progress to the given file.
            var result = processor.GenerateEBill(new List<Guid> { _fixture.Invoice, _fixture.SecondInvoice }, progressFile);

            var lines = Lines(result);
            // Both invoices share one pair of header records; after them come four lines of the
            // first invoice and one of the second.
            Assert.Equal(2 + 4 + 1, lines.Length);
            // The second invoice's 2 × 300 fee gives the 600.00 total.
            Assert.StartsWith("20240430|1002|C-0042|M-0001|600.00|20240401|20240430|For services rendered|1|F|2.00|", lines.Last());
            // A batch gets a fixed name instead of an invoice name.
            Assert.Equal("InvoiceExport.txt", result.FileName);
            // The progress file holds only "1" after two invoices, so its value is not the count
            // of invoices done.
            Assert.Equal("1", File.ReadAllText(progressFile));
            File.Delete(progressFile);
        }

        [Fact]
        public void Validation_ReportsMissingAndOverlongValues_UnlessSkipped()
        {
            var client = _fixture.LoggedInClient();

            // Settings id 20 is the broken 1998B record: the invoice number points at an empty
            // field, and descriptions are limited to 10 characters.
            var result = EbillProcessor.GenerateEBill(client, 20, _fixture.Invoice);

            Assert.False(result.IsValid);
            Assert.Null(result.FileData);
            // Distinct keys come back in order of first appearance.
            Assert.Equal(new[] { "INVOICE_NUMBER", "LINE_ITEM_DESCRIPTION" }, result.Errors.Select(e => e.Key).Distinct());
            // The required invoice number is reported three times.
            Assert.Equal(new[] { "INVOICE_NUMBER", "INVOICE_NUMBER", "INVOICE_NUMBER" }, result.Errors.Where(e => e.ErrorTypeId == EBillValidationType.Required.TypeId).Select(e => e.Key));
            // Rows 0 and 1 are "Review documents" and "Call with client", both 16 characters long;
            // "Copies" (6) and "Discount" (8) fit within 10.
            Assert.Equal(new[] { 0, 1 }, result.Errors.Where(e => e.ErrorTypeId == EBillValidationType.MaxLength.TypeId).Select(e => e.RowIndex));
            // Repeats of one key and type collapse, leaving the two kinds of fault.
            Assert.Equal(2, result.DistinctErrors.Count);

            var skipped = EbillProcessor.GenerateEBill(client, 20, _fixture.Invoice, true);
            // With validation skipped the file is still written, with an empty invoice number
            // column.
            Assert.StartsWith("20240331||C-0042|", Lines(skipped)[2]);
            // Skipping validation keeps the error list; it only stops it from blocking the file.
            Assert.Equal(result.Errors.Count, skipped.Errors.Count);

            var xml = EbillProcessor.GenerateEBill(client, 21, _fixture.Invoice);
            Assert.False(xml.IsValid);
            // The XML record without an invoice number yields one error, keyed by the element name
            // inv_id.
            Assert.Equal("inv_id", xml.Errors.Single().Key);
            Assert.NotNull(EbillProcessor.GenerateEBill(client, 21, _fixture.Invoice, true).FileData);
            // in a batch, each invoice's errors name that invoice, not the last one
            var progressFile = Path.GetTempFileName();
            var batch = EbillProcessor.GetProcessor(client, 22).GenerateEBill(new List<Guid> { _fixture.Invoice, _fixture.SecondInvoice }, progressFile);
            File.Delete(progressFile);
            // Each batch error carries the id of the invoice it came from, in batch order.
            Assert.Equal(new[] { _fixture.Invoice, _fixture.SecondInvoice }, batch.Errors.Where(e => e.Key == "invoice.inv_id").Select(e => e.InvoiceId));

            // The fixture gives LSS a settings record, but no processor exists for that format, so
            // only a general message comes back.
            Assert.StartsWith("No e-billing processor", EbillProcessor.GenerateEBill(client, (int)EBillFormats.LSS + 1, _fixture.Invoice).GeneralErrorMessage);
        }

        [Fact]
        public void Nacha_HasHeaderBatchEntriesControlsAndFillerToTenLines()
        {
            var client = _fixture.LoggedInClient();

            // Payments are passed in fixture order, which sets the entry order and trace numbers.
            var lines = Lines(NachaProcessor.GenerateNachaBill(client, _fixture.Payments.ToList()));

            // Six records padded with filler records to a multiple of ten, as NACHA files require.
            Assert.Equal(10, lines.Length);
            // Every NACHA record is exactly 94 characters.
            Assert.All(lines, line => Assert.Equal(94, line.Length));
            Assert.StartsWith("101 07100001324-6753122", lines[0]);
            Assert.EndsWith("1094101" + "First Chicago Bank".PadRight(23) + "Smith & Jones LLP".PadRight(31), lines[0]);
            // The batch header cuts the firm name to 16 characters.
            Assert.StartsWith("5200Smith & Jones LL" + new string(' ', 20) + "24-6753122PPD", lines[1]);
            Assert.EndsWith("1071000010000001", lines[1]);
            // The amount is in cents over 10 digits, so 1234.56 becomes 0000123456; the trace
            // number is the first 8 digits of the account routing value plus the sequence 0000001.
            Assert.Equal("622111000025" + "123456789".PadRight(17) + "0000123456" + "V-100".PadRight(15) + "Paper Supply Co".PadRight(22) + "  0" + "071000010000001", lines[2]);
            // The vendor without a trailing id gets 15 spaces in that field; 99.5 becomes
            // 0000009950.
            Assert.Equal("622021000021987654321098765430000009950" + new string(' ', 15) + "Speedy Couriers".PadRight(22) + "  0" + "071000010000002", lines[3]);
            // Batch control: two entries, entry hash 11100002 + 02100002 = 13200004 from the first
            // 8 routing digits of each entry, and a credit total of 1234.56 + 99.5 = 1334.06 as
            // 133406.
            Assert.Equal("82000000020013200004000000000000000000133406" + "24-6753122" + new string(' ', 25) + "071000010000001", lines[4]);
            Assert.Equal("9000001000001000000020013200004000000000000000000133406" + new string(' ', 39), lines[5]);
            // The four records that pad the file to ten are all nines.
            Assert.All(lines.Skip(6), line => Assert.Equal(new string('9', 94), line));

            // A payment whose vendor lacks bank details fails validation and produces no file.
            var missing = NachaProcessor.GenerateNachaBill(client, new List<Guid> { _fixture.PaymentWithoutBank });
            Assert.False(missing.IsValid);
            Assert.Null(missing.FileData);
            // All missing fields are joined into one message that starts with the vendor name.
            Assert.Equal("Cash Vendor: ACH Type,DFI Identification,DFI Account Number are missing", missing.Errors.Single().Key);
        }
    }
}

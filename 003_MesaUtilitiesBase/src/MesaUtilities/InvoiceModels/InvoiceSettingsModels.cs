using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// The entries that a history bill shows and how they are grouped
    /// </summary>
    public class BillHistoryEntryFilter
    {
        public HistoryBillGroup HistoryBillGroup { get; set; }
        public HistoryBillStatementOfAccountSetting HistoryBillStatementOfAccountSetting { get; set; }
        /// <summary>
        /// The date bounds are held as text; this class does not parse or check them.
        /// </summary>
        public string StartEntryDate { get; set; }
        public string EndEntryDate { get; set; }
        public bool ShowTimeKeeperSummary { get; set; }
        public bool ShowExpenseSummary { get; set; }
        public bool ShowPhaseSummary { get; set; }
    }

    /// <summary>
    /// The columns of the line item table of a bill
    /// </summary>
    public class InvoiceGridSettings : CbGridSettings
    {
        public bool ShowZeroPayments { get; set; }
        public string FooterMessage { get; set; }
        public string LogoImagePath { get; set; }
        public string CompanyName { get; set; }
        public string CompanyStreetAddress { get; set; }
        public string CompanySuite { get; set; }
        public string CompanyCityStateZip { get; set; }
        public string CompanyPhone { get; set; }
        public string CompanyEmail { get; set; }
        public string CompanyWebsite { get; set; }
        public string CompanyTaxId { get; set; }
        public string CompanyFax { get; set; }
    }

    /// <summary>
    /// The bill-to block of a bill
    /// </summary>
    public class BillToFieldsSettings
    {
        public string BillToContactName { get; set; }
        public string BillToCompanyName { get; set; }
        public string BillToPhoneNumber { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public bool UseClientSettings { get; set; }
        public bool defaultedToMatterClientName { get; set; }

        /// <summary>
        /// True only when both names are null or empty. A name made of spaces counts as present.
        /// </summary>
        public bool NamesAreEmpty
        {
            get { return string.IsNullOrEmpty(BillToContactName) && string.IsNullOrEmpty(BillToCompanyName); }
        }

        /// <summary>
        /// All seven address parts must be null or empty. The phone number and the names are not
        /// part of this test.
        /// </summary>
        public bool AddressIsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(Address1) && string.IsNullOrEmpty(Address2) && string.IsNullOrEmpty(Address3)
                    && string.IsNullOrEmpty(City) && string.IsNullOrEmpty(State) && string.IsNullOrEmpty(Zip) && string.IsNullOrEmpty(Country);
            }
        }
    }

    /// <summary>
    /// The template a bill is printed with
    /// </summary>
    public class InvoiceTemplate
    {
    }

    /// <summary>
    /// The statement of account printed with a bill
    /// </summary>
    public class StatementOfAccount
    {
        public List<Invoice> invoices { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public decimal balanceTotal { get; set; }

        /// <summary>
        /// Starts with an empty list and a balance total of zero.
        /// </summary>
        public StatementOfAccount()
        {
            invoices = new List<Invoice>();
        }

        /// <summary>
        /// The statement of the bills of a matter (or client): the bills and the balance they leave
        /// </summary>
        public StatementOfAccount(List<Invoice> invoices, string name, string type)
        {
            // The list is kept rather than copied, so later changes to it show here. A null list
            // makes Sum throw.
            this.invoices = invoices;
            Name = name;
            Type = type;
            // Summed once, here. For example, balances of 100.00, -20.00 and 0 give 80.00, and an
            // empty list gives 0. Later changes to the list do not update it.
            balanceTotal = invoices.Sum(i => i.Balance);
        }

        public StatementOfAccount Clone()
        {
            var clone = (StatementOfAccount)MemberwiseClone();
            // The clone gets its own list, so adding or removing invoices leaves the original
            // alone. The Invoice objects themselves are still shared.
            clone.invoices = new List<Invoice>(invoices);
            return clone;
        }
    }

    /// <summary>
    /// A document attached to an expense of a bill
    /// </summary>
    public class ExpenseDocument
    {
    }

    /// <summary>
    /// Which columns the line items of a bill are edited with
    /// </summary>
    public class LineItemConfig
    {
        public int Class { get; set; }
        public int Description { get; set; }
        public int IsTaxable { get; set; }
        public int IsFlatRate { get; set; }
        public int Price { get; set; }
        public int ActualPrice { get; set; }
        public int ProductId { get; set; }
        public int LocationId { get; set; }
        public int Quantity { get; set; }
        public int ActualQuantity { get; set; }
        public int CreditQuantity { get; set; }
        public int Date { get; set; }
        public int User { get; set; }
        public int Total { get; set; }
        public int IsNonBillable { get; set; }
        public int HideFromInvoice { get; set; }
        public int LinkedObjectId { get; set; }
        public int AccountId { get; set; }
        public int CategoryId { get; set; }
        public int DocumentId { get; set; }
        public int SendWithBill { get; set; }
    }
}

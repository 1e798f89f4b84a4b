using System;

namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// The entries that a history bill shows and how they are grouped
    /// </summary>
    public class BillHistoryEntryFilter
    {
        public HistoryBillGroup HistoryBillGroup { get; set; }
    }

    /// <summary>
    /// The columns of the line item table of a bill
    /// </summary>
    public class InvoiceGridSettings : CbGridSettings
    {
        public bool ShowZeroPayments { get; set; }
        public string CompanyPhone { get; set; }
        public string CompanyFax { get; set; }
    }

    /// <summary>
    /// The bill-to block of a bill
    /// </summary>
    public class BillToFieldsSettings
    {
        public string BillToCompanyName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string BillToPhoneNumber { get; set; }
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
    }
}

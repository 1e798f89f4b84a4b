namespace MesaUtilities
{
    /// <summary>
    /// How bills are built and printed (part of AllBillingSettings)
    /// </summary>
    public class InvoiceSettings
    {
        // The invoice's lookup fields to its bill-to contact and company
        public int BillToContactField { get; set; }
        public int BillToCompanyField { get; set; }

        // The fields of the bill-to contact and company that are printed
        public int BillToContactField_Name { get; set; }
        public int BillToContactField_Phone { get; set; }
        public int BillToContactField_Email { get; set; }
        public int BillToCompanyField_Name { get; set; }

        // The invoice's lookup field to its billable object (matter)
        public int InvoiceBillableObjectFieldId { get; set; }

        public int TermsField { get; set; }
        public int DueDateField { get; set; }
        public string CaseAlternateDisplayFieldId { get; set; }
        public string CaseLabel { get; set; }

        // Comma separated item types and semicolon separated field ids of more invoice fields
        public string AdditionalFields { get; set; }
        public string AdditionalFieldIds { get; set; }

        public bool GroupPayments { get; set; }
        public bool UsePrebillTemplate { get; set; }
        public bool IsRealTimeWebCopy { get; set; }
        public bool PrintPreviousBalance { get; set; }
        public bool PrintTrustTransactions { get; set; }
        public bool PrintRetainerTransactions { get; set; }
        public bool PrintCoverPage { get; set; }
        public bool PrintMatterStatementOfAccount { get; set; }
        public bool PrintMatterRemittanceCopy { get; set; }
        public bool PrintStaffSummary { get; set; }
        public bool GroupStaffSummaryByRate { get; set; }
        public bool PrintExpenseSummary { get; set; }

        /// <summary>
        /// The field id of a field of the bill-to contact, through the invoice's contact lookup
        /// </summary>
        public string GetContactFieldId(int contactItemType)
        {
            return NorleNiaBase.GetFieldId(InvoiceFields.ObjectType, BillToContactField, ContactFields.ObjectType, contactItemType);
        }

        /// <summary>
        /// The field id of a field of the bill-to company, through the invoice's company lookup
        /// </summary>
        public string GetCompanyFieldId(int companyItemType)
        {
            return NorleNiaBase.GetFieldId(InvoiceFields.ObjectType, BillToCompanyField, CompanyFields.ObjectType, companyItemType);
        }

        /// <summary>
        /// The field id of a part of the bill-to company's address, through the company's address lookup
        /// </summary>
        public string GetCompanyAddressFieldId(CompanyField addressField)
        {
            return NorleNiaBase.GetFieldId(CompanyFields.ObjectType, CompanyFields.Address, AddressFields.ObjectType, (int)addressField)
                + "," + NorleNiaBase.GetFieldId(InvoiceFields.ObjectType, BillToCompanyField);
        }
    }
}

using System.Collections.Generic;

namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// A line of the staff (timekeeper) summary of a bill
    /// </summary>
    public class StaffSummaryLineItem
    {
        public string Name { get; set; }
        public decimal Hours { get; set; }
        public decimal Rate { get; set; }
        public decimal Fees { get; set; }
        public bool IsNonBillable { get; set; }
        public bool HideFromInvoice { get; set; }
        public List<BasicField> AdditionalFields { get; set; }

        /// <summary>
        /// Creates the list on first use. DataValue and DisplayValue get the same text, and a
        /// repeated fieldId is added again rather than replaced.
        /// </summary>
        public void AddField(string fieldId, string value)
        {
            if (AdditionalFields == null)
            {
                AdditionalFields = new List<BasicField>();
            }
            AdditionalFields.Add(new BasicField() { FieldId = fieldId, DataValue = value, DisplayValue = value });
        }
    }

    /// <summary>
    /// A line of the phase (billing code) summary of a bill
    /// </summary>
    public class PhaseTableSummaryLineItem
    {
        public string Name { get; set; }
        public decimal Hours { get; set; }
        public decimal Rate { get; set; }
        public decimal Fees { get; set; }
        public List<BasicField> AdditionalFields { get; set; }

        /// <summary>
        /// Creates the list on first use. DataValue and DisplayValue get the same text, and a
        /// repeated fieldId is added again rather than replaced.
        /// </summary>
        public void AddField(string fieldId, string value)
        {
            if (AdditionalFields == null)
            {
                AdditionalFields = new List<BasicField>();
            }
            AdditionalFields.Add(new BasicField() { FieldId = fieldId, DataValue = value, DisplayValue = value });
        }
    }

    /// <summary>
    /// A line of the expense summary of a bill
    /// </summary>
    public class ExpenseLineItem
    {
        public string Name { get; set; }
        public decimal Charges { get; set; }
    }
}

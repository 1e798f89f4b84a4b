/*
 * Tax item kinds 1 to 3; default(TaxItemTypes) is 0, which matches no member.
 */
using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    public enum TaxItemTypes
    {
        [Description("Item")]
        Item = 1,
        [Description("Group")]
        Group = 2,
        [Description("Payable To Tax Agency")]
        PayableToTaxAgency = 3
    }
}

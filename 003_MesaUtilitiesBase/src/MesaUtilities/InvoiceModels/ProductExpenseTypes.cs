/*
 * Item and Charge share the values 1 and 2 with HardCost and SoftCost, so Enum.ToString may return
 * either name for the same value.
 */
using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    public enum ProductExpenseTypes
    {
        [Description("Hard Cost")]
        HardCost = 1,
        [Description("Soft Cost")]
        SoftCost = 2,
        [Description("Hard Cost")]
        Item = HardCost,
        [Description("Soft Cost")]
        Charge = SoftCost
    }
}

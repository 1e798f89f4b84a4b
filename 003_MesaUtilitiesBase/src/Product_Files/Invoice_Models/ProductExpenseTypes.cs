using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    public enum ProductExpenseTypes
    {
        [Description("Hard Cost")]
        HardCost = 1,
        [Description("Soft Cost")]
        SoftCost = 2
    }
}

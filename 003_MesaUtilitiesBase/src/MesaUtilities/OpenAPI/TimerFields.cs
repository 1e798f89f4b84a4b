/*
 * Gives billing entry item types the names the time entry screens use. The values come from
 * ProductLineItemFields, the same constants BillingEntry uses.
 */
namespace MesaUtilities
{
    /// <summary>
    /// Item types of the billing entry (object type 32) fields, as the time entry screens name them
    /// </summary>
    public enum TimerFields
    {
        /// <summary>
        /// The names differ from BillingEntry for the same values. Notes here equals
        /// BillingEntry.Description, and Amount equals BillingEntry.Rate (Price), so casting
        /// between the two enums by value is exact.
        /// </summary>
        Notes = ProductLineItemFields.Description,
        Quantity = ProductLineItemFields.Quantity,
        Amount = ProductLineItemFields.Price,
        IsTaxable = ProductLineItemFields.IsTaxable,
        AttachDoc = ProductLineItemFields.Document,
        SendWithBill = ProductLineItemFields.SendWithBill,
        BillableItem = ProductLineItemFields.Product,
        /// <summary>
        /// ItemTotal, which is Total, has no member in BillingEntry.
        /// </summary>
        ItemTotal = ProductLineItemFields.Total,
        EntryDate = ProductLineItemFields.EntryDate,
        TimeUser = ProductLineItemFields.User,
        IsNonBillable = ProductLineItemFields.NonBillable,
        HideFromInvoice = ProductLineItemFields.HideFromInvoice,
        IsFlatRate = ProductLineItemFields.IsFlatRate,
        ActualQuantity = ProductLineItemFields.ActualQuantity,
        CreditQuantity = ProductLineItemFields.CreditQuantity,
        Lcoation = ProductLineItemFields.LocationProduct
    }
}

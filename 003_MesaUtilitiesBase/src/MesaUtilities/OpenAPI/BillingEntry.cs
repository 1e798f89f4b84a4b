/*
 * Names the billing entry item types by reusing the ProductLineItemFields constants, so each
 * member's value follows that class and changes with it. Cast a member to int and pass it with
 * object type 32 to CBKeyValuePairCollection.Add(int, int, string), which keys the value by the
 * field id built from both numbers.
 */
namespace MesaUtilities
{
    /// <summary>
    /// Item types of the billing entry (line item, object type 32) fields
    /// </summary>
    public enum BillingEntry
    {
        Description = ProductLineItemFields.Description,
        Quantity = ProductLineItemFields.Quantity,
        /// <summary>
        /// Several names here differ from the constants behind them: Rate is Price, DocumentId is
        /// Document, TimeKeeper is User, CheckGuid is Check, VendorBillGuid is VendorBill and
        /// ProductLocation is LocationProduct. Search by the constant, not by the member name.
        /// </summary>
        Rate = ProductLineItemFields.Price,
        Taxable = ProductLineItemFields.IsTaxable,
        ProductName = ProductLineItemFields.ProductName,
        DocumentId = ProductLineItemFields.Document,
        SendWithBill = ProductLineItemFields.SendWithBill,
        Invoice = ProductLineItemFields.Invoice,
        Product = ProductLineItemFields.Product,
        EntryDate = ProductLineItemFields.EntryDate,
        TimeKeeper = ProductLineItemFields.User,
        Type = ProductLineItemFields.Type,
        NonBillable = ProductLineItemFields.NonBillable,
        HideFromInvoice = ProductLineItemFields.HideFromInvoice,
        IsFlatRate = ProductLineItemFields.IsFlatRate,
        Notes = ProductLineItemFields.Notes,
        CheckGuid = ProductLineItemFields.Check,
        RawQuantity = ProductLineItemFields.RawQuantity,
        SecondaryProduct = ProductLineItemFields.SecondaryProduct,
        ActualQuantity = ProductLineItemFields.ActualQuantity,
        ActualRate = ProductLineItemFields.ActualPrice,
        VendorBillGuid = ProductLineItemFields.VendorBill,
        VendorId = ProductLineItemFields.Vendor,
        AccountFk = ProductLineItemFields.Account,
        CreditCardId = ProductLineItemFields.CreditCardAccount,
        Payee = ProductLineItemFields.Payee,
        CreditQuantity = ProductLineItemFields.CreditQuantity,
        ProductLocation = ProductLineItemFields.LocationProduct,
        BillableEventLinkedObject = ProductLineItemFields.BillableEventLinkedObject
    }
}

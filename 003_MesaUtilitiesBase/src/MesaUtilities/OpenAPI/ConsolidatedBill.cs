namespace MesaUtilities
{
    /// <summary>
    /// Item types of the consolidated bill (object type 69) fields
    /// </summary>
    public enum ConsolidatedBill
    {
        Payments = ConsolidatedBillFields.Payments,
        Credits = ConsolidatedBillFields.Credits,
        Balance = ConsolidatedBillFields.Balance,
        Posted = ConsolidatedBillFields.IsPosted
    }
}

namespace MesaUtilities
{
    /// <summary>
    /// Time sheet settings (part of AllBillingSettings)
    /// </summary>
    public class TimeSheetSettings
    {
        // The item type of the billing entry's lookup to its billable object
        public int BillingEntryBillableObjectItemType { get; set; }
    }
}

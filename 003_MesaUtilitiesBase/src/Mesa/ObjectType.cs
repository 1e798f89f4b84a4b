namespace Mesa
{
    /// <summary>
    /// CB object types (the numbers match the ObjectType constants of CBTypeFields)
    /// </summary>
    public enum ObjectType
    {
        Undefined = 0,
        Activity = 2,
        Contact = 4,
        Task = 9,
        CE_Attachment = 17,
        Invoice = 30,
        Timecard = 32,
        JournalEntry = 35,
        Payment = 48,
        CreditAllocation = 50,
        Vendor = 73,
        VendorBillPayment = 76,
        UserDefined = 1000,
        Matter = 1001
    }
}

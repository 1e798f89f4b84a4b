namespace MesaUtilities.CBRParameters
{
    /// <summary>
    /// Where the field of an e-billing key is read: on the invoice or on its billing entries (the object types of those fields)
    /// </summary>
    public enum ControlTypeObjectTypeFieldEnum
    {
        /// <summary>
        /// Values equal the Mesa.ObjectType numbers, so a cast converts either way; Line is
        /// Timecard.
        /// </summary>
        Invoice = (int)Mesa.ObjectType.Invoice,
        Line = (int)Mesa.ObjectType.Timecard
    }
}

namespace MesaUtilities
{
    /// <summary>
    /// E-billing key levels of the LEDES XML 2.0 layout. Both are read from the invoice's fields
    /// (a client-level field through the invoice's chained fields).
    /// </summary>
    public static class EBOT
    {
        public const int ClientLevel = (int)Mesa.ObjectType.Invoice;
        public const int InvoiceLevel = (int)Mesa.ObjectType.Invoice;
    }
}

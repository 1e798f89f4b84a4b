namespace MesaUtilities
{
    /// <summary>
    /// Vendor bill settings (part of AllBillingSettings)
    /// </summary>
    public class VendorSettings
    {
        // Comma separated item types and semicolon separated field ids of more vendor bill fields
        public string AdditionalFields { get; set; }
        public string AdditionalFieldIds { get; set; }
    }
}

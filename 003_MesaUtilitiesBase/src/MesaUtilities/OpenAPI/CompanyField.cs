namespace MesaUtilities
{
    /// <summary>
    /// Item types of the parts of a company's address (address object type 53)
    /// </summary>
    public enum CompanyField
    {
        Address1 = AddressFields.Line1,
        Address2 = AddressFields.Line2,
        Address_City = AddressFields.City,
        Address_State = AddressFields.State,
        Address_PostalCode = AddressFields.Zip
    }
}

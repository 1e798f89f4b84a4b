/*
 * Payment or credit class, with INVALID at 0 as the unset default.
 */
namespace MesaUtilities.VendorModels
{
    public enum CBVendorBillPaymentClass
    {
        INVALID = 0,
        PAYMENT = 1,
        CREDIT = 2
    }
}

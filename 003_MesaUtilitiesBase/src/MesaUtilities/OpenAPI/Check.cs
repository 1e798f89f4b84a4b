/*
 * Keeps the check item types. Most are fixed 61xx numbers, and TrustCheckFields reads Voided and
 * TrustTransaction from them.
 */
namespace MesaUtilities
{
    /// <summary>
    /// A check (object type 61)
    /// </summary>
    public class Check
    {
        /// <summary>
        /// Item types of the check fields
        /// </summary>
        public enum Variable
        {
            CheckDate = 6101,
            Amount = 6102,
            CheckNumber = 6103,
            BankAccount = 6104,
            Address = 6105,
            PayableTo = 6106,
            ShowOnCheckRegister = 6107,
            Voided = 6108,
            /// <summary>
            /// These two are not 61xx numbers. ToBePrinted shares its value with
            /// RefundFields.ToBePrinted and Memo with GenericFields.Description, so they change
            /// when those constants do.
            /// </summary>
            ToBePrinted = RefundFields.ToBePrinted,
            Memo = GenericFields.Description,
            Client = 6155,
            Vendor = 6156,
            VendorBillPayment = 6157,
            TrustBankTransfer = 6158,
            TrustTransaction = 6159,
            Refund = 6160,
            VoidOf = 6161
        }
    }
}

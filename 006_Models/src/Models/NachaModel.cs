/*
 * Carries one vendor's ACH payment details: vendor identity, DFI identification and account
 * number, the linked vendor bill payment, notes, amount and reference.
 */
using System;
using Newtonsoft.Json;

namespace Models
{
    public class NachaModel
    {
        public Guid VendorId { get; set; }

        public string VendorName { get; set; }

        public string VendorNumber { get; set; }

        public string AchType { get; set; }

        public long DfiIdentification { get; set; }

        public string DfiAccountNumber { get; set; }

        public Guid VendorBillPaymentId { get; set; }

        public string PaymentNotes { get; set; }

        /// <summary>
        /// A decimal keeps the amount exact, without binary floating-point rounding.
        /// </summary>
        public decimal Amount { get; set; }
        public string ReferenceNumber { get; set; }
        public int AccountId { get; set; }
    }
}

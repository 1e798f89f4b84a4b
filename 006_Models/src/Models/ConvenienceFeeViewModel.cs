/*
 * Carries fee and tax settings for one payment. TotalFee is always FeeAmount plus TaxAmount;
 * TaxRate is not applied here, so TaxAmount must be set by the caller.
 */
using System;

namespace Models
{
    public class ConvenienceFeeViewModel
    {
        public bool ApplyConvenienceFee { get; set; }
        public bool ApplyTax { get; set; }
        public decimal TaxRate { get; set; }
        public decimal TotalFee { get
            {
                return FeeAmount + TaxAmount;
            }
        }
        public decimal FeeAmount { get; set; }
        public decimal TaxAmount { get; set; }
        public Guid PaymentId { get; set; }

        /// <summary>
        /// Starts with both flags false and all amounts zero.
        /// </summary>
        public ConvenienceFeeViewModel()
        {
            ApplyConvenienceFee = false;
            ApplyTax = false;
            TaxRate = decimal.Zero;
            FeeAmount = decimal.Zero;
            TaxAmount = decimal.Zero;
        }
    }
}

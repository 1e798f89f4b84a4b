/*
 * Data carriers for convenience-fee details and for an ACH charge, whose dollar amount is turned
 * into whole cents.
 */
namespace Domain.GalreTec
{
    public class ConvFeeDetails
    {
        public decimal TotalConvenienceFeeWithTax { get; set; }
        public decimal ConvenienceFee { get; set; }
        public decimal ConvenienceFeeTax { get; set; }
        public string ApplyOption { get; set; }
    }

    public class PayrixTransToPayACH
    {
        public decimal AmountInDollar { get; set; }
        public long Total
        {
            get
            {
                // The cast drops fractional cents toward zero, so 12.345 dollars becomes 1234
                // cents.
                return (long)(this.AmountInDollar * 100);
            }
        }
        public string Description { get; set; }
        public bool IsFirstCharge { get; set; }
    }
}

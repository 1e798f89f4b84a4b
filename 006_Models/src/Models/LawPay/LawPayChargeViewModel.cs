/*
 * Carries a charge amount in dollars as a decimal, together with a token string.
 */
namespace Models
{
	public class LawPayChargeViewModel
	{
		public decimal AmountInDollars { get; set; }
		public string Token { get; set; }
	}
}

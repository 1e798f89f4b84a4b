namespace MesaUtilities
{
    /// <summary>
    /// The body of a LawPay (AffiniPay) charge request (sent as it is named: amount in cents, the card token as method)
    /// </summary>
    public class LawPayChargeRequest
    {
        public int amount { get; set; }
        public string method { get; set; }
        public string account_id { get; set; }

        public LawPayChargeRequest(string token, string accountId, decimal amountInDollars)
        {
            method = token;
            account_id = accountId;
            // The cast truncates toward zero, so 12.345 dollars gives 1234 cents. An amount beyond
            // the int range throws OverflowException.
            amount = (int)(amountInDollars * 100m);
        }
    }
}

// Stand-in for the old Stripe.net API (StripeChargeCreateOptions, StripeRequestOptions, StripeChargeService, StripeCharge):
// only the members OnlinePaymentProcessor uses. Stripe is not reached: a charge is declined (FailureMessage set, as
// Stripe answers a declined card) unless a test's own code has set StripeChargeService.ApprovedCard.
using System;

namespace Stripe
{
    public class StripeChargeCreateOptions
    {
        /// <summary>The amount in cents.</summary>
        public int? Amount { get; set; }
        public string Currency { get; set; }
        public string Description { get; set; }
        public string SourceTokenOrExistingSourceId { get; set; }
    }

    public class StripeRequestOptions
    {
        public string ApiKey { get; set; }
        public string StripeConnectAccountId { get; set; }
    }

    public class StripeCard
    {
        public string Brand { get; set; }
        public string Last4 { get; set; }
    }

    public class Source
    {
        public StripeCard Card { get; set; }
    }

    public class StripeCharge
    {
        public DateTime Created { get; set; }
        public string FailureMessage { get; set; }
        public Source Source { get; set; }
    }

    public class StripeChargeService
    {
        /// <summary>
        /// The card a charge is approved on. Only a test's own code sets it; while it is null (always, outside tests) every
        /// charge is declined.
        /// </summary>
        public static StripeCard ApprovedCard { get; set; }

        public StripeCharge Create(StripeChargeCreateOptions options, StripeRequestOptions requestOptions = null)
        {
            StripeCharge charge = new StripeCharge() { Created = DateTime.UtcNow };
            StripeCard card = ApprovedCard;
            if (card == null || string.IsNullOrEmpty(options.SourceTokenOrExistingSourceId) || (options.Amount ?? 0) <= 0)
                charge.FailureMessage = "Your card was declined.";
            else
                charge.Source = new Source() { Card = new StripeCard() { Brand = card.Brand, Last4 = card.Last4 } };
            return charge;
        }
    }
}

/*
 * Tests the conversion of payment processor settings to view models and back, and which parameters
 * an OAuth request keeps. LawPay accounts show only when authorized, Payrix accounts without a
 * name are named from their routing and account numbers, and redirect and state parameters are
 * left out of OAuth requests.
 */
using MesaUtilities;
using Models;
using Xunit;

namespace Tests.Models
{
    public class PaymentSettingsModelTests
    {
        [Fact]
        public void LawPay_ShowsTheAccountsOnlyWhenAuthorized()
        {
            var settings = new LawPaySettings { IsAuthorized = true, IsLive = true, OperatingAccountLive = "op", TrustAccountLive = "tr", OnlyMakePaymentsFromTrust = true };

            var model = LawPayViewModel.FromServerSettings(settings);
            // Not authorized, so the operating account stays hidden even though it is set.
            var unauthorized = LawPayViewModel.FromServerSettings(new LawPaySettings { OperatingAccountLive = "op" });
            // Converting back should keep the trust account and both flags.
            var back = model.ToServerSettings();

            Assert.Equal("op", model.operatingAccountLive);
            Assert.Null(unauthorized.operatingAccountLive);
            Assert.Equal("tr", back.TrustAccountLive);
            Assert.True(back.IsLive && back.OnlyMakePaymentsFromTrust);
        }

        [Fact]
        public void Payrix_NamesAnUnnamedAccountByItsNumbers()
        {
            var named = new PayrixAccount { Token = "t1", Name = "Operating" }.ToPayrixAccountViewModel();
            var unnamed = new PayrixAccount { Token = "t2", Account = new PayrixBankAccount { Routing = "011000015", Number = "1234" } }.ToPayrixAccountViewModel();
            var payrix = PayrixViewModel.FromServerSettings(new PayrixSettings { TrustAccount = "tr", Keys = new PayrixKeys { MerchantApiKey = "k" } });

            Assert.Equal("Operating", named.Name);
            Assert.Equal("Routing: 011000015, Account Number: 1234", unnamed.Name);
            Assert.Equal("t2", unnamed.Id);
            Assert.Equal("tr", payrix.TrustAccount);
            // Settings with no keys are reported as not authorized.
            Assert.False(PayrixViewModel.FromServerSettings(new PayrixSettings { TrustAccount = "tr" }).IsAuthorized);
        }

        [Fact]
        public void OAuthRequest_LeavesTheRedirectAndStateToTheServer()
        {
            var request = new OAuthRequest("box");
            request.AddParameter("client_id", "abc");
            request.AddParameter("Redirect_URI", "http://x");
            request.AddParameter("state", "s");
            // Only client_id survives: the mixed-case Redirect_URI is dropped too, as are state
            // and the empty key.
            request.AddParameter("", "empty");

            Assert.Single(request.RequestParameters);
            Assert.Equal("client_id", request.RequestParameters[0].Key);
        }
    }
}

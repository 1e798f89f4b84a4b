// Stands in for Auth0.OidcClient (Auth0 is not rebuilt): the Auth0Client members Auth0APIHelper uses.
// It talks plain HTTP to the tenant at http://{Domain}/auth0/ (served by the CB server stand-in):
//   sign-in  the browser shows /auth0/authorize?client_id=..&redirect_uri=..&{extra parameters} and answers the tenant's
//            JSON: {access_token, id_token, expires_in, claims{...}} or {error, error_description}
//   userinfo GET /auth0/userinfo with "Authorization: Bearer {access token}" -> {claims} or {error, error_description}
//   logout   the browser shows /auth0/v2/logout?client_id=..&returnTo=..&access_token=.. (the access token of the last
//            sign-in stands for the tenant's session cookie)

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using IdentityModel.OidcClient.Results;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Auth0.OidcClient
{
    public class Auth0Client
    {
        internal static readonly HttpClient Http = new HttpClient(new HttpClientHandler { UseProxy = false });

        private readonly Auth0ClientOptions _options;
        private string _accessToken;

        public Auth0Client(Auth0ClientOptions options)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
        }

        private IBrowser Browser => _options.Browser ?? (_options.Browser = new WebBrowserBrowser());

        /// <summary>Signs the user in through the browser; extraParameters (a dictionary or an object's properties) go to the tenant.</summary>
        public async Task<LoginResult> LoginAsync(object extraParameters = null, CancellationToken cancellationToken = default)
        {
            var query = new Dictionary<string, string>
            {
                ["client_id"] = _options.ClientId,
                ["redirect_uri"] = _options.RedirectUri,
                ["response_type"] = "code",
                ["scope"] = "openid profile email",
            };
            foreach (var p in Parameters(extraParameters)) query[p.Key] = p.Value;

            // Unlike the Auth0 client, which exchanges the returned authorization code at the
            // token endpoint and validates the ID token, this stub reads the tokens and claims
            // straight from the JSON the browser page returns, with no state or signature check.
            var page = await Browser.InvokeAsync(new BrowserOptions(Url("authorize", query), _options.RedirectUri), cancellationToken).ConfigureAwait(false);
            if (page.ResultType != BrowserResultType.Success) return new LoginResult(page.Error ?? page.ResultType.ToString());

            var reply = JObject.Parse(page.Response);
            if (reply["error"] != null) return new LoginResult(ErrorOf(reply));

            _accessToken = (string)reply["access_token"];
            var identity = new ClaimsIdentity(Claims((JObject)reply["claims"]), "Auth0", "name", "role");
            return new SignedIn(new ClaimsPrincipal(identity), _accessToken, (string)reply["id_token"],
                (string)reply["refresh_token"], DateTime.Now.AddSeconds((double?)reply["expires_in"] ?? 0));
        }

        /// <summary>Ends the tenant's session of the last sign-in through the browser.</summary>
        public async Task<BrowserResultType> LogoutAsync(bool federated = false, object extraParameters = null, CancellationToken cancellationToken = default)
        {
            var query = new Dictionary<string, string> { ["client_id"] = _options.ClientId, ["returnTo"] = _options.PostLogoutRedirectUri };
            if (federated) query["federated"] = "";
            foreach (var p in Parameters(extraParameters)) query[p.Key] = p.Value;
            query["access_token"] = _accessToken;

            var page = await Browser.InvokeAsync(new BrowserOptions(Url("v2/logout", query), _options.PostLogoutRedirectUri), cancellationToken).ConfigureAwait(false);
            if (page.ResultType == BrowserResultType.Success) _accessToken = null;
            return page.ResultType;
        }

        /// <summary>The claims the tenant holds for an access token.</summary>
        public async Task<UserInfoResult> GetUserInfoAsync(string accessToken)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, Url("userinfo", null));
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                using (var response = await Http.SendAsync(request).ConfigureAwait(false))
                {
                    var reply = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                    return reply["error"] != null ? new UserInfoResult { Error = ErrorOf(reply) } : new UserInfo(Claims(reply));
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is JsonException)
            {
                return new UserInfoResult { Error = ex.Message };
            }
        }

        /// <summary>
        /// Builds plain http URLs under /auth0/, where the Auth0 client calls https endpoints at
        /// the root of the domain (/authorize, /userinfo, /v2/logout).
        /// </summary>
        private string Url(string path, IDictionary<string, string> query) =>
            $"http://{_options.Domain}/auth0/{path}" + (query == null ? "" : "?" + string.Join("&",
                query.Where(p => p.Value != null).Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value))));

        private static IEnumerable<KeyValuePair<string, string>> Parameters(object extra) =>
            extra == null ? Enumerable.Empty<KeyValuePair<string, string>>()
            : extra as IEnumerable<KeyValuePair<string, string>>
              ?? extra.GetType().GetProperties().Select(p => new KeyValuePair<string, string>(p.Name, p.GetValue(extra)?.ToString()));

        private static string ErrorOf(JObject reply) => (string)reply["error_description"] ?? (string)reply["error"];

        private static List<Claim> Claims(JObject claims) =>
            (claims ?? new JObject()).Properties()
            .Select(p => new Claim(p.Name, p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None)))
            .ToList();

        private sealed class SignedIn : LoginResult
        {
            public SignedIn(ClaimsPrincipal user, string accessToken, string identityToken, string refreshToken, DateTime expiration)
            {
                _user = user;
                _accessToken = accessToken;
                _identityToken = identityToken;
                _refreshToken = refreshToken;
                _expiration = expiration;
            }

            private readonly ClaimsPrincipal _user;
            private readonly string _accessToken, _identityToken, _refreshToken;
            private readonly DateTime _expiration;

            public override ClaimsPrincipal User => _user;
            public override string AccessToken => _accessToken;
            public override string IdentityToken => _identityToken;
            public override string RefreshToken => _refreshToken;
            public override DateTime AccessTokenExpiration => _expiration;
        }

        private sealed class UserInfo : UserInfoResult
        {
            private readonly List<Claim> _claims;

            public UserInfo(List<Claim> claims)
            {
                _claims = claims;
            }

            public override IEnumerable<Claim> Claims => _claims;
        }
    }
}

// Stands in for Auth0.OidcClient (Auth0 is not rebuilt): the options of Auth0Client that Auth0APIHelper sets.

using IdentityModel.OidcClient.Browser;

namespace Auth0.OidcClient
{
    public class Auth0ClientOptions
    {
        /// <summary>The tenant's host (and port); the stand-in talks plain HTTP to http://{Domain}/auth0/...</summary>
        public string Domain { get; set; }

        public string ClientId { get; set; }

        public string RedirectUri { get; set; }

        public string PostLogoutRedirectUri { get; set; }

        /// <summary>Shows the tenant's pages (null: a <see cref="WebBrowserBrowser"/>).</summary>
        public IBrowser Browser { get; set; }
    }
}

/*
 * Wraps an Auth0 OIDC client so a user can sign in through an embedded browser window, sign out,
 * and fetch user info, with each result turned into an SSOUserProfile. The constructor reads the
 * domain and client id from app settings, changes process-wide TLS settings, and builds the one
 * client that all the public methods share. Login runs LoginAsync, then LoginToAuth0Async, then
 * GetExtraParametersForLogin. Login and GetUserInfo map the same claim types onto profile fields.
 * Failures this code detects come back as a profile ErrorMessage or a returned string rather than
 * as thrown exceptions.
 */
using Auth0.OidcClient;
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Auth0API
{
    public class Auth0APIHelper
    {
        private readonly string _domain;
        private readonly string _clientId;
        /// <summary>
        /// Built once in the constructor and reused for login, logout and user-info calls.
        /// </summary>
        private readonly Auth0Client _client;

        // The namespace of the custom claims configured in Auth0
        private const string _namespaceCBUserId = "https://torlaro.com/cbuserid";
        /// <summary>
        /// These three values are matched exactly as claim types in both the login mapping and the
        /// GetUserInfo mapping, so a change here affects both.
        /// </summary>
        private const string _namespaceIsAdmin = "https://torlaro.com/isadmin";
        private const string _namespaceSessionId = "https://torlaro.com/sessionid";

        /// <summary>
        /// Auth0APIHelper constructor
        /// </summary>
        public Auth0APIHelper()
        {
            _domain = ConfigurationManager.AppSettings["auth0:Domain"];
            _clientId = ConfigurationManager.AppSettings["auth0:ClientId"];

            // AppSettings gives null for a missing key, so a missing, empty or blank setting stops
            // construction before any TLS change or client creation happens.
            if (string.IsNullOrWhiteSpace(_domain) || string.IsNullOrWhiteSpace(_clientId))
                throw new Exception("Cannot make the authorization request. If you continue to see this error, please contact Torlaro Support.");

            // Runs before the client exists and changes ServicePointManager for the whole process,
            // not just this helper.
            SetSecurityLevel();

            // The login redirect and the post-logout redirect share one URI, built from the
            // configured domain with "/mobile" appended.
            var redirectUri = $"https://{_domain}/mobile";
            var options = new Auth0ClientOptions
            {
                Domain = _domain,
                ClientId = _clientId,
                RedirectUri = redirectUri,
                PostLogoutRedirectUri = redirectUri,
                Browser = new WebBrowserBrowser("Authenticating...", 1024, 768)
            };
            _client = new Auth0Client(options);
        }

        /// <summary>
        /// The login
        /// </summary>
        /// <param name="orgID">The organization identifier.</param>
        /// <returns>Task.&lt;SSOUserProfile&gt;.</returns>
        public async Task<SSOUserProfile> LoginAsync(string orgID)
        {
            SSOUserProfile userProfile = await LoginToAuth0Async(orgID);

            // Replacing a null result with a generic error means callers of LoginAsync always
            // receive a non-null profile.
            if (userProfile == null)
                userProfile = new SSOUserProfile { ErrorMessage = "There was an unknown error during authentication." };

            return userProfile;
        }

        /// <summary>
        /// Logouts this instance.
        /// </summary>
        public async Task<string> LogoutAsync()
        {
            string errorMessage = string.Empty;

            IdentityModel.OidcClient.Browser.BrowserResultType browserResult = await _client.LogoutAsync();
            // An empty string means the browser logout succeeded. Any other outcome returns the
            // enum member's name, for example "UserCancel" or "Timeout".
            if (browserResult != IdentityModel.OidcClient.Browser.BrowserResultType.Success)
                errorMessage = browserResult.ToString();

            return errorMessage;
        }

        /// <summary>
        /// Gets the user information claims from the remote Identity provider
        /// </summary>
        /// <param name="accessToken">The access token.</param>
        /// <returns>Task.&lt;SSOUserProfile&gt;.</returns>
        public async Task<SSOUserProfile> GetUserInfo(string accessToken)
        {
            SSOUserProfile userProfile = new SSOUserProfile();
            IdentityModel.OidcClient.Results.UserInfoResult userResult = await _client.GetUserInfoAsync(accessToken);
            // A null result and an error result both return a profile whose only set field is
            // ErrorMessage.
            if (userResult == null)
            {
                userProfile.ErrorMessage = "Unknown error getting user information";
                return userProfile;
            }
            if (userResult.IsError)
            {
                // A blank provider error is replaced with the generic message, so ErrorMessage is
                // never empty on this path.
                string errMsg = !string.IsNullOrEmpty(userResult.Error)
                    ? userResult.Error
                    : "Unknown error getting user information";
                userProfile.ErrorMessage = errMsg;
                return userProfile;
            }

            // Claims are applied in order, so when two mapped types for one field are both
            // present, the later claim wins. For example, if "email" comes after the emailaddress
            // schema claim, "email" is used. Claim types not listed here are ignored.
            foreach (System.Security.Claims.Claim claim in userResult.Claims)
            {
                switch (claim.Type)
                {
                    case "display_name":
                    case "nickname":
                        userProfile.DisplayName = claim.Value;
                        break;

                    case "email":
                    case "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress":
                        userProfile.Email = claim.Value;
                        break;

                    case "sub":
                    case "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier":
                        userProfile.SSOUserID = claim.Value;
                        break;

                    case "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name":
                    case "name":
                        userProfile.UserName = claim.Value;
                        break;

                    case _namespaceCBUserId:
                        userProfile.CBUserID = NorleNiaBase.ParseGuid(claim.Value);
                        break;

                    case _namespaceIsAdmin:
                        userProfile.IsAdmin = NorleNiaBase.ParseBoolean(claim.Value, false);
                        break;

                    case _namespaceSessionId:
                        userProfile.CBSessionID = NorleNiaBase.ParseGuid(claim.Value);
                        break;
                }
            }

            return userProfile;
        }

        /// <summary>
        /// Logs the user in by calling Auth0
        /// </summary>
        /// <returns>The user's SSOUserProfile</returns>
        private async Task<SSOUserProfile> LoginToAuth0Async(string orgID)
        {
            SSOUserProfile userProfile = new SSOUserProfile();
            Dictionary<string, string> extraParameters = GetExtraParametersForLogin(orgID);
            // The extra parameters are sent with the authorize request, next to the options set in
            // the constructor.
            IdentityModel.OidcClient.LoginResult loginResult = await _client.LoginAsync(extraParameters);

            // A null login result returns the blank profile as it is, with no ErrorMessage set.
            if (loginResult == null)
                return userProfile;

            if (loginResult.IsError)
            {
                string errMsg = !string.IsNullOrEmpty(loginResult.Error)
                    ? loginResult.Error
                    : "Unknown error during authentication";

                userProfile.ErrorMessage = errMsg;
                return userProfile;
            }

            // If the identity is not a ClaimsIdentity, the cast gives null. Every lookup below
            // then uses ?., so those profile fields stay null and nothing throws.
            ClaimsIdentity claimsIdentity = loginResult.User.Identity as ClaimsIdentity;

            userProfile.IdentityToken = loginResult.IdentityToken;
            userProfile.AccessToken = loginResult.AccessToken;
            userProfile.RefreshToken = loginResult.RefreshToken;

            // Each field tries one claim type first and falls back to a second when the value is
            // null or whitespace. For example, with no display_name and nickname "jdoe",
            // DisplayName becomes "jdoe".
            userProfile.DisplayName = claimsIdentity?.FindFirst(c => c.Type == "display_name")?.Value;
            if (string.IsNullOrWhiteSpace(userProfile.DisplayName))
                userProfile.DisplayName = claimsIdentity?.FindFirst(c => c.Type == "nickname")?.Value;

            userProfile.Email = claimsIdentity?.FindFirst(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress")?.Value;
            if (string.IsNullOrWhiteSpace(userProfile.Email))
                userProfile.Email = claimsIdentity?.FindFirst(c => c.Type == "email")?.Value;

            userProfile.SSOUserID = claimsIdentity?.FindFirst(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier")?.Value;
            if (string.IsNullOrWhiteSpace(userProfile.SSOUserID))
                userProfile.SSOUserID = claimsIdentity?.FindFirst(c => c.Type == "sub")?.Value;

            // The first lookup uses the identity's own NameClaimType, whatever it is configured to
            // be, and only then falls back to the plain "name" claim.
            userProfile.UserName = claimsIdentity?.FindFirst(c => c.Type == claimsIdentity.NameClaimType)?.Value;
            if (string.IsNullOrWhiteSpace(userProfile.UserName))
                userProfile.UserName = claimsIdentity?.FindFirst(c => c.Type == "name")?.Value;

            // A missing custom claim passes null into the NorleNiaBase parse helpers. IsAdmin
            // passes false as the second argument.
            userProfile.CBUserID = NorleNiaBase.ParseGuid(claimsIdentity?.FindFirst(c => c.Type == _namespaceCBUserId)?.Value);
            userProfile.IsAdmin = NorleNiaBase.ParseBoolean(claimsIdentity?.FindFirst(c => c.Type == _namespaceIsAdmin)?.Value, false);
            userProfile.CBSessionID = NorleNiaBase.ParseGuid(claimsIdentity?.FindFirst(c => c.Type == _namespaceSessionId)?.Value);

            return userProfile;
        }

        /// <summary>
        /// Returns extra parameters for the login request, used for SSO connections
        /// </summary>
        /// <param name="orgID">The organization identifier.</param>
        /// <returns>Dictionary&lt;System.String, System.String&gt;.</returns>
        private Dictionary<string, string> GetExtraParametersForLogin(string orgID)
        {
            // The organization comes straight from the caller's orgID and is not validated here.
            var extraParameters = new Dictionary<string, string>
            {
                { "organization", orgID },
                { "prompt", "login" } // Forces a login by clearing out any session data
            };

            return extraParameters;
        }

        /// <summary>
        /// Sets the security level of the current application
        /// </summary>
        private void SetSecurityLevel()
        {
            // OR adds TLS 1.1 and 1.2 while keeping any protocols already enabled. For example,
            // Ssl3|Tls becomes Ssl3|Tls|Tls11|Tls12 at this step.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // AND with the complement clears only the Ssl3 bit and leaves every other flag as it
            // was, so the example above ends as Tls|Tls11|Tls12.
            ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Ssl3;
        }
    }
}

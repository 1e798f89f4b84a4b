// Stand-in for the product's CB server (the real server is not rebuilt): its /auth0/ endpoints are the Auth0 tenant
// that the Auth0 stand-in (stubs/Auth0, for Auth0.OidcClient) signs users in against; the add-in's auth0:Domain
// names this server's host and port. JSON replies; an error is {error, error_description}.
//   POST /auth0/authorize?client_id=..&organization=..&...  body {username, password} (what the user entered)
//        -> checks the password and the user's SSO organization, opens a CB session and answers
//           {access_token, id_token, token_type, expires_in, claims{sub, name, nickname, display_name, email,
//            https://torlaro.com/cbuserid, https://torlaro.com/isadmin, https://torlaro.com/sessionid}}
//   GET  /auth0/userinfo  (Authorization: Bearer {access_token}) -> the claims of that token's open session
//   GET  /auth0/v2/logout?access_token=..  -> closes that token's session; {}

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public class Auth0Tenant
    {
        private readonly CBStore _store;

        public Auth0Tenant(CBStore store)
        {
            _store = store;
        }

        /// <summary>Answers one request under /auth0/: (HTTP status, JSON body).</summary>
        public (int Status, string Json) Answer(HttpListenerRequest req, string path)
        {
            try
            {
                var (status, reply) = Route(req, path.Substring("/auth0".Length).ToLowerInvariant());
                return (status, reply.ToString(Formatting.None));
            }
            catch (Exception ex)
            {
                return (500, Error("server_error", ex.Message).Reply.ToString(Formatting.None));
            }
        }

        private (int Status, JObject Reply) Route(HttpListenerRequest req, string path)
        {
            if (path == "/authorize" && req.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                {
                    var entered = JObject.Parse(reader.ReadToEnd());
                    return SignIn(req.QueryString["client_id"], req.QueryString["organization"], (string)entered["username"], (string)entered["password"]);
                }
            }
            if (path == "/userinfo")
            {
                var auth = req.Headers["Authorization"] ?? "";
                var session = _store.FindSessionByAccessToken(auth.StartsWith("Bearer ") ? auth.Substring(7) : null);
                return session == null ? Error("invalid_token", "The access token is not valid.") : (200, Claims(_store.FindUser(session.UserId), session));
            }
            if (path == "/v2/logout")
            {
                var session = _store.FindSessionByAccessToken(req.QueryString["access_token"]);
                if (session != null) _store.CloseSession(session.SessionId);
                return (200, new JObject());
            }
            return (404, Error("not_found", $"{req.HttpMethod} /auth0{path} is not served by the Auth0 tenant stand-in.").Reply);
        }

        private (int, JObject) SignIn(string clientId, string organization, string userName, string password)
        {
            if (string.IsNullOrEmpty(clientId)) return Error("invalid_request", "client_id is missing.");
            var user = string.IsNullOrEmpty(userName) ? null : _store.FindUser(userName);
            if (user == null || string.IsNullOrEmpty(password) || user.PasswordHash != CBStore.HashPassword(password))
                return Error("access_denied", "Wrong username or password.");
            if (string.IsNullOrEmpty(user.SsoOrganization) || !string.Equals(user.SsoOrganization, organization, StringComparison.OrdinalIgnoreCase))
                return Error("access_denied", $"User {user.UserName} is not a member of organization '{organization}'.");

            var session = _store.OpenSsoSession(user.Id);
            var claims = Claims(user, session);
            return (200, new JObject
            {
                ["access_token"] = session.AccessToken,
                ["id_token"] = Base64Url("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + Base64Url(claims.ToString(Formatting.None)) + ".",
                ["token_type"] = "Bearer",
                ["expires_in"] = 86400,
                ["claims"] = claims,
            });
        }

        private static JObject Claims(StoredUser user, StoredSession session) => new JObject
        {
            ["sub"] = "auth0|" + user.Id.ToString("N"),
            ["name"] = user.UserName,
            ["nickname"] = user.UserName,
            ["display_name"] = user.DisplayName,
            ["email"] = user.EmailAddress,
            ["https://torlaro.com/cbuserid"] = user.Id.ToString(),
            ["https://torlaro.com/isadmin"] = user.IsAdmin,
            ["https://torlaro.com/sessionid"] = session.SessionId.ToString(),
        };

        private static (int Status, JObject Reply) Error(string error, string description) =>
            (error == "server_error" ? 500 : 401, new JObject { ["error"] = error, ["error_description"] = description });

        private static string Base64Url(string text) =>
            Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }

    public partial class CBStore
    {
        /// <summary>Opens a CB session for an SSO sign-in, with a new random access token kept with it.</summary>
        public StoredSession OpenSsoSession(Guid userId)
        {
            var bytes = new byte[32];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            lock (SyncRoot)
            {
                var session = GetSession(OpenSession(userId));
                session.AccessToken = Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                return session;
            }
        }

        /// <summary>The open session of an access token, or null.</summary>
        public StoredSession FindSessionByAccessToken(string accessToken)
        {
            lock (SyncRoot)
            {
                return string.IsNullOrEmpty(accessToken) ? null : Sessions.Values.FirstOrDefault(s => s.AccessToken == accessToken);
            }
        }
    }
}

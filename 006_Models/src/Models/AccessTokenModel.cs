/*
 * Holds an access token string and its expiry, kept as text.
 */
using Newtonsoft.Json;

namespace Models
{
    public class AccessTokenModel
    {
        public string AccessToken { get; set; }
        public string AccessTokenExpiresAt { get; set; }

    }
}

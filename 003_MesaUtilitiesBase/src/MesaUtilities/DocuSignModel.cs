/*
 * Holds an access token, its type, a refresh token and an integer expiry, named as the wire
 * fields.
 */
using MesaUtilities;
using System;
using System.Web;

namespace MesaUtilities
{
    public class DocuSignAccessToken
    {
        public String access_token { get; set; }
        public String token_type { get; set; }
        public String refresh_token { get; set; }
        public int expires_in { get; set; }
    }
}

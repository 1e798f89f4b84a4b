using System;

namespace MesaUtilities
{
    /// <summary>
    /// The user signed in through single sign-on, with the CB user and session the sign-in maps to
    /// </summary>
    public class SSOUserProfile
    {
        public string SSOUserID { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
        public string Email { get; set; }
        public Guid CBUserID { get; set; }
        public Guid CBSessionID { get; set; }
        public bool IsAdmin { get; set; }
        public string AccessToken { get; set; }
        public string IdentityToken { get; set; }
        public string RefreshToken { get; set; }
        public string ErrorMessage { get; set; }
    }
}

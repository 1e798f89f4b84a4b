/*
 * Holds a user's session and identity data: session and user Guids, credentials, server, display
 * name, email, two login preference flags and an optional SSO profile. Fixed date, time and
 * date-time format strings are exposed through get-only properties. The constructor turns both
 * login flags on, and Clone builds a copy that owns its own SSOUserProfile instance.
 */
using MesaUtilities;
using System;

namespace Models
{
    public class UserData
    {
        /// <summary>
        /// These format strings are constants shared by all instances; the get-only properties
        /// below return them, so no user can carry different formats.
        /// </summary>
        public const string DATEFORMAT = "LL"; //ll - http://momentjs.com/docs/#/displaying/format/
        public const string TIMEFORMAT = "LT"; //ll - http://momentjs.com/docs/#/displaying/format/
        public const string DATETIMEFORMAT = "LLL"; //ll - http://momentjs.com/docs/#/displaying/format/

        public Guid SessionId { get; set; }

        public Guid UserId { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string Server { get; set; }

        public string DisplayName { get; set; }

        public string EmailAddress { get; set; }

        public bool RememberPassword { get; set; }

        public bool AutoLogin { get; set; }

        public SSOUserProfile SSOUserProfile { get; set; }
        public string DateFormat
        {
            get
            {
                return DATEFORMAT;
            }
        }

        public string TimeFormat
        {
            get
            {
                return TIMEFORMAT;
            }
        }

        public string DateTimeFormat
        {
            get
            {
                return DATETIMEFORMAT;
            }
        }

        /// <summary>
        /// Both flags start as true, so a new instance opts in until a caller turns them off; Guids
        /// start as Guid.Empty and strings as null.
        /// </summary>
        public UserData() 
        {
            this.RememberPassword = true;
            this.AutoLogin = true;
        }

        /// <summary>
        /// Top-level values are assigned straight across, but SSOUserProfile gets a new object, so
        /// changing the clone's profile leaves the source's profile untouched. A null profile stays
        /// null in the copy. Only the eleven profile properties listed are copied; any others on
        /// SSOUserProfile keep their defaults in the clone.
        /// </summary>
        public UserData Clone()
        {
            return new UserData
            {
                RememberPassword = this.RememberPassword,
                AutoLogin = this.AutoLogin,
                SessionId = this.SessionId,
                UserId = this.UserId,
                UserName = this.UserName,
                Password = this.Password,
                Server = this.Server,
                DisplayName = this.DisplayName,
                EmailAddress = this.EmailAddress,
                SSOUserProfile = this.SSOUserProfile == null ? null : new SSOUserProfile
                {
                    AccessToken = this.SSOUserProfile.AccessToken,
                    IsAdmin = this.SSOUserProfile.IsAdmin,
                    CBSessionID = this.SSOUserProfile.CBSessionID,
                    DisplayName = this.SSOUserProfile.DisplayName,
                    SSOUserID = this.SSOUserProfile.SSOUserID,
                    IdentityToken = this.SSOUserProfile.IdentityToken,
                    CBUserID = this.SSOUserProfile.CBUserID,
                    Email = this.SSOUserProfile.Email,
                    ErrorMessage = this.SSOUserProfile.ErrorMessage,
                    RefreshToken = this.SSOUserProfile.RefreshToken,
                    UserName = this.SSOUserProfile.UserName
                }
            };
        }
    }
}

using System.ComponentModel;

namespace MesaUtilities
{
    /// <summary>
    /// Values are sparse (22, 24, 212, 270), so a cast int can fall outside the named set and
    /// should be checked with Enum.IsDefined. NotSet and Invalid are negative and distinct from
    /// None.
    /// </summary>
    public enum QbReconnectErrorCode
    {
        Invalid = -2,
        NotSet = -1,
        [Description("No Error")]
        None = 0,
        /// <summary>
        /// Invalid Authorization. This error can occur when an app hasn't been authorized to access the user's data.
        /// </summary>
        [Description("Invalid Authorization")]
        InvalidAuthorization = 22,
        /// <summary>
        /// App Not Approved For Production. This error is expected in Development environment.
        /// </summary>
        [Description("App Not Approved For Production")]
        AppNotApporved = 24,
        /// <summary>
        /// Reconnecting Outside of the Renewal Window. This error occurs when a reconnect request is not made within the renewal request is not made within the renewal window of 30 days.
        /// </summary>
        [Description("Reconnecting Outside of the Renewal Window")]
        RenewingOutsideWindow = 212,
        /// <summary>
        /// Access Token Is Expired. This error occurs when an Access token is expired. Refresh the token and remake the API request.
        /// </summary>
        [Description("Access Token Is Expired")]
        AccessTokenExpired = 270
    }
}

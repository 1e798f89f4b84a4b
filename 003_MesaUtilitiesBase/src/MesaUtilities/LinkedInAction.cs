using System;

namespace MesaUtilities
{
    /// <summary>
    /// Each member is a distinct bit, so LinkProfile | GetDetails = 5. No member is 0, so the
    /// default has no name.
    /// </summary>
    [Flags]
    public enum LinkedInAction
    {
        /// <summary>
        /// Profile of authenticate person can be seen on CB
        /// </summary>
        LinkProfile = 1,
        GetIntroduced = 2,
        /// <summary>
        /// Fetch detailed information from linked in.
        /// </summary>
        GetDetails = 4,
        /// <summary>
        /// Disconnect user from auto sync and remove tokens.
        /// </summary>
        Disconnect = 8
    }    
}

namespace MesaUtilities
{
    /// <summary>
    /// Values run from 0 to 2, so PublicProfileUrl is the default at 0.
    /// </summary>
    public enum LinkedInConnectedPeopleField
    {
        /// <summary>
        /// Profile URL 
        /// String
        /// </summary>
        PublicProfileUrl = 0,
        /// <summary>
        /// Profile specilities
        /// String
        /// </summary>
        Specialties = 1,
        /// <summary>
        /// Current position
        /// </summary>
        Positions = 2
    }
}

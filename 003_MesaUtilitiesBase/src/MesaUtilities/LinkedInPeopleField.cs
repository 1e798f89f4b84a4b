namespace MesaUtilities
{
    /// <summary>
    /// Values run from 0 to 9 without gaps, so Id is the default. Renumbering changes the meaning
    /// of any stored or transmitted number.
    /// </summary>
    public enum LinkedInPeopleField
    {
        /// <summary>
        /// Id of user.
        /// String
        /// </summary>
        Id = 0,
        /// <summary>
        /// First name of member.
        /// String
        /// </summary>
        FirstName = 1,
        /// <summary>
        /// Last name of member.
        /// String
        /// </summary>
        LastName = 2,
        /// <summary>
        /// Full name of person.
        /// </summary>
        FullName = 3,
        /// <summary>
        /// string. Professional summary.
        /// </summary>
        Headline = 4,
        /// <summary>
        /// URL of 200x200 pixel jpeg/png containing member's profile pic.
        /// String
        /// </summary>
        PictureUrl = 5,
        /// <summary>
        /// Location of member
        /// </summary>
        Location = 6,
        /// <summary>
        /// Connection level to viewer (self, 1st, 2nd, 3rd+, or non-linkedin user).
        /// </summary>
        ConnectionLevel = 7,
        /// <summary>
        /// Authenticated Url of profile.
        /// </summary>
        AuthenticatedProfileUrl = 8,
        /// <summary>
        /// Summary of profile
        /// </summary>
        Summary = 9
    }
}

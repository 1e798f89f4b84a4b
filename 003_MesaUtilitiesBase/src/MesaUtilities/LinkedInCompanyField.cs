namespace MesaUtilities
{
    /// <summary>
    /// Values run from 0 to 8 without gaps, so Id is the default member.
    /// </summary>
    public enum LinkedInCompanyField
    {
        /// <summary>
        /// Id of Company.
        /// String
        /// </summary>
        Id = 0,
        /// <summary>
        /// Localized name of company in US English
        /// String
        /// </summary>
        Name = 1,
        EmployeeCount = 2,
         Industry = 3,
         Location = 4,
        TwitterId = 5,
        WebsiteUrl = 6,
         LogoUrl = 7,
        Description = 8
    }
}

namespace MesaUtilities
{
    /// <summary>
    /// Values run from 0 to 2, so Educations is the default at 0.
    /// </summary>
    public enum LinkedInFullProfileField
    {
        /// <summary>
        /// Education
        /// </summary>
        Educations = 0,
         /// <summary>
         /// Associations
         /// Professional organizations the member is a part of
         /// </summary>
         Associations = 1,
         /// <summary>
         /// Personal interests
         /// </summary>
        Interests = 2
    }
}

namespace MesaUtilities
{
    /// <summary>
    /// The global settings of the CB server shown to a user
    /// </summary>
    public class GlobalSettings
    {
    }

    /// <summary>
    /// The settings of the job order search
    /// </summary>
    public class JobOrderSettings
    {
        /// <summary>The object type of the jobs</summary>
        public int ObjectType { get; set; }
        /// <summary>The object type an application creates</summary>
        public int ObjectToCreate { get; set; }
        public int LinkedObjectType { get; set; }
        public int LineItemObject { get; set; }
        public JobSearchFields SearchFields { get; set; }
        public string IndeedConversionId { get; set; }
    }
}

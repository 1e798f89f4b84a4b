using System.Collections.Generic;
using MesaUtilities;

namespace Models
{
    /// <summary>
    /// The job board page: the fields it shows and the object types it searches and creates
    /// </summary>
    public class JobsModel
    {
        public Dictionary<string, SettingDetail> Settings { get; set; }
        public int ObjectType { get; set; }
        public int ObjectToCreate { get; set; }
        public JobsLinkedObject LinkedObject { get; set; }
        public int LineItemObject { get; set; }
        public JobSearchFields SearchFields { get; set; }
        public string IndeedConversionId { get; set; }
    }
}

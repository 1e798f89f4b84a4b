using System.Collections.Generic;
using System.Web;

namespace Models
{
    /// <summary>
    /// What the job board page posts: the search, the page of results, the job applied for and the applicant
    /// </summary>
    public class JobParams
    {
        // the job and the pages of the board (list, detail, apply)
        public string id { get; set; }
        public string lurl { get; set; }
        public string durl { get; set; }
        public string aurl { get; set; }

        // the search and its page of results
        public string Location { get; set; }
        public string Keywords { get; set; }
        public string Category { get; set; }
        public string JobType { get; set; }
        public string Industry { get; set; }
        public string Database { get; set; }
        public string ResultsId { get; set; }
        public int RowCount { get; set; }
        public int Page { get; set; }
        public int psize { get; set; }

        // the application
        public string FullName { get; set; }
        public string Email { get; set; }
        public string PrimaryPhone { get; set; }
        public IEnumerable<HttpPostedFileBase> Resume { get; set; }
        public string ReCaptcha { get; set; }
        public string ClientIp { get; set; }
    }
}

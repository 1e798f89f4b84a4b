/*
 * Groups four identity strings: user, company, class and owner ids.
 */
using System.Web;

namespace Models.ExagoReportModels
{
    public class IdentityModel
    {
        public string userId { get; set; }
        public string companyId { get; set; }
        public string classId { get; set; }
        public string ownerId { get; set; }
    }
}

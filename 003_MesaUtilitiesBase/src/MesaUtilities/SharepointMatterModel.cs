/*
 * Flat record of a matter: a Guid id, a name, a matter number, an active flag and a SharePoint
 * site id string.
 */
using System;
using System.Xml.Serialization;

namespace MesaUtilities
{
    public class SharepointMatterModel
    {
        public Guid MatterID { get; set; }
        public String Name { get; set; }
        public String MatterNumber { get; set; }
        public Boolean IsActive { get; set; }
        public String SharePointSiteId { get; set; }
    }
}

/*
 * Holds job order search configuration: credentials, a JobOrderSettings object, a list of allowed
 * domains and a list of display fields. The constructor creates Settings and both lists, so none
 * of them is null on a new instance. SetDefaultSettings adds nothing. DisplayField describes one
 * shown field by key, item type, label, styles and whether it appears in find and detail views.
 * AllowedDomain wraps a single domain string.
 */
using System.Collections.Generic;

using System.Web;


using MesaUtilities;

using Newtonsoft.Json;

namespace Models
{
    public class JobOrderSearchSettings
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public JobOrderSettings Settings { get; set; }
        public List<AllowedDomain> AllowedDomains { get; set; }
        public List<DisplayField> DisplayFields { get; set; }

        public JobOrderSearchSettings()
        {
            Settings = new JobOrderSettings();
            DisplayFields = new List<DisplayField>();
            AllowedDomains = new List<AllowedDomain>();
        }

        /// <summary>
        /// Called by CookiePageSettings manager 
        /// </summary>
        internal void SetDefaultSettings()
        {
        }
    }

    public class DisplayField
    {
        public string Key { get; set; }
        public int ItemType { get; set; }
        public string Label { get; set; }
        public string LabelStyle { get; set; }
        public string ValueStyle { get; set; }
        public bool ShowInFind { get; set; }
        public bool ShowInDetail { get; set; }

        /// <summary>
        /// Sets every string to empty rather than null, and both view flags to false. A new field
        /// is therefore blank and hidden from find and detail views until configured.
        /// </summary>
        public DisplayField()
        {
            Key = string.Empty;
            ItemType = 0;
            Label = string.Empty;
            LabelStyle = string.Empty;
            ValueStyle = string.Empty;
            ShowInDetail = false;
            ShowInFind = false;
        }
    }

    public class AllowedDomain
    {
        public string Domain { get; set; }

        public AllowedDomain()
        {
        }
    }
}

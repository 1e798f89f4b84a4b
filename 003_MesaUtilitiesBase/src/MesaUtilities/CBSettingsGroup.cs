using MesaUtilities;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A group of settings that all pertain to a certain area of Clio (General, Billing, Conflict Check, Communications)
    /// </summary>
    public class CBSettingsGroup
    {
        /// <summary>
        /// The key for the page in which these settings are stored 
        /// </summary>
        public string GroupKey { get; set; }

        public List<Setting> Settings { get; set; }
        public CBSettingsGroup()
        {
            Settings = new List<Setting>();
        }

        /// <summary>
        /// other must not be null; its GroupKey is taken as is.
        /// </summary>
        public void Copy(CBSettingsGroup other)
        {
            GroupKey = other.GroupKey;
            // A fresh list, so adding or removing settings on either group leaves the other alone,
            // though both still hold the same Setting objects.
            Settings = new List<Setting>();
            if(!other.Settings.CollectionIsNullOrEmpty())
            {
                Settings.AddRange(other.Settings);
            }
        }
    }
}

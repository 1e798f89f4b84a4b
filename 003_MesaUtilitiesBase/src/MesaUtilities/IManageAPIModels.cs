namespace MesaUtilities
{
    /// <summary>
    /// The profile (custom fields) of an iManage workspace
    /// </summary>
    public class IManageAPIProfile
    {
        /// <summary>
        /// Thirty-one string slots, custom1 through custom31, one per custom field. Nothing sets a
        /// default, so an unset field stays null and readers must allow for that. Any mapping that
        /// binds by property name depends on these exact lower-case names, so renaming one silently
        /// drops its value.
        /// </summary>
        public string custom1 { get; set; }
        public string custom2 { get; set; }
        public string custom3 { get; set; }
        public string custom4 { get; set; }
        public string custom5 { get; set; }
        public string custom6 { get; set; }
        public string custom7 { get; set; }
        public string custom8 { get; set; }
        public string custom9 { get; set; }
        public string custom10 { get; set; }
        public string custom11 { get; set; }
        public string custom12 { get; set; }
        public string custom13 { get; set; }
        public string custom14 { get; set; }
        public string custom15 { get; set; }
        public string custom16 { get; set; }
        public string custom17 { get; set; }
        public string custom18 { get; set; }
        public string custom19 { get; set; }
        public string custom20 { get; set; }
        public string custom21 { get; set; }
        public string custom22 { get; set; }
        public string custom23 { get; set; }
        public string custom24 { get; set; }
        public string custom25 { get; set; }
        public string custom26 { get; set; }
        public string custom27 { get; set; }
        public string custom28 { get; set; }
        public string custom29 { get; set; }
        public string custom30 { get; set; }
        public string custom31 { get; set; }
    }

    /// <summary>
    /// An iManage workspace
    /// </summary>
    public class IManageAPIWorkspaceData
    {
    }

    /// <summary>
    /// An iManage folder
    /// </summary>
    public class IManageAPIFolderData
    {
    }

    /// <summary>
    /// An iManage custom field value
    /// </summary>
    public class IManageAPIGetCustomsData
    {
    }

    /// <summary>
    /// The user part of the iManage discovery data
    /// </summary>
    public class IManageDiscoveryDataUser
    {
    }

    /// <summary>
    /// A supported API version of the iManage discovery data
    /// </summary>
    public class IManageDiscoveryDataVersions
    {
    }

    /// <summary>
    /// The work (libraries) part of the iManage discovery data
    /// </summary>
    public class IManageDiscoveryDataWork
    {
    }
}

using System;

namespace MesaUtilities.EntityFramework
{
    /// <summary>
    /// A user's title (entity), with who created and last changed it and when
    /// </summary>
    public class UserTitleRecord : IEntityObject
    {
        public int id { get; set; }
        public Guid CreatedBy { get; set; }
        /// <summary>
        /// CreatedOn and ModifiedOn are not nullable, so unset values read as DateTime.MinValue.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public Guid ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
    }
}

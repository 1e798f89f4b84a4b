/*
 * Declares four view-model types; three have no members, and CBObjectInfo carries an object's ids,
 * types, parent, form mode and layout as settable properties.
 */
using System;
using System.Collections.Generic;

namespace Models
{
    public class ActiveUserListViewModel
    {
    }

    public class CBObjectInfo
    {
        /// <summary>
        /// Both this and ParentId are strings rather than Guids.
        /// </summary>
        public string ObjectId { get; set; }
        public int ObjectType { get; set; }
        public int SubType { get; set; }
        public string ParentId { get; set; }
        public int ParentType { get; set; }
        public MesaUtilities.FormMode FormMode { get; set; }
        public int LayoutId { get; set; }
        public bool FormLayoutIsNew { get; set; }
        public int EventType { get; set; }
        /// <summary>
        /// Nullable, so an object's info can carry no occurrence date.
        /// </summary>
        public DateTime? OccurrenceDate { get; set; }
    }

    public class TransactionTabViewModel
    {
    }

    public class WorkflowActionViewModel
    {
    }
}

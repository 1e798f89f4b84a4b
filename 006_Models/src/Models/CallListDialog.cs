/*
 * View model for a call-list dialog, with a ListManagerModel collecting the ids to add and remove.
 */
namespace Models
{
    using System;
    using System.Collections.Generic;

    public class CallListDialogViewModel
    {
        /// <summary>
        /// ListManager is created here and both of its lists start empty, so a new model can be
        /// filled without null checks. JobOrderId stays null until set.
        /// </summary>
        public CallListDialogViewModel() {
            this.ListManager = new ListManagerModel();
        }

        public Guid CallListId { get; set; }

        public ListManagerModel ListManager { get; set; }

        public string CallListName { get; set; }

        public Guid? JobOrderId { get; set; }

        public int IncludedCount { get; set; }

        public int ExcludedCount { get; set; }
    }

    public class ListManagerModel
    {
        public ListManagerModel() {
            ItemsToAdd = new List<Guid>();
            ItemsToDelete = new List<Guid>();
        }

        public List<Guid> ItemsToAdd { get; set; }

        public List<Guid> ItemsToDelete { get; set; }
    }
}

using Models;
using System;
using System.Collections.Generic;

namespace ZenreZo
{
    public class AttachmentsPage
    {
        public int LowestIndex { get; set; }
        public int HighestIndex { get; set; }
        public DateTime TimeStamp { get; set; }
        public List<Attachment> Attachments { get; set; }

        /// <summary>
        /// -1 marks the bounds as not yet set; PageManager fills both in once the page's
        /// attachments have been retrieved.
        /// </summary>
        public AttachmentsPage() 
        {
            LowestIndex = -1;
            HighestIndex = -1;
        }

        /// <summary>
        /// Is provided the absolute index and adjusts the index ot the cached page's index based
        /// on the lowest index in the page before trying to retrieve it.
        /// </summary>
        public Attachment GetByAbsoluteIndex(int rowIndex)
        {
            // Absolute row 267 on a page starting at 200 becomes relative index 67.
            var relativeRowIndex = rowIndex - LowestIndex;
            return GetByRelativeIndex(relativeRowIndex);
        }

        /// <summary>
        /// Its given a row index that is already relative to the current page's list
        /// and returns the attachment from within the list or null if that index doesn't exist. 
        /// </summary>
        public Attachment GetByRelativeIndex(int rowIndex)
        {
            if (rowIndex >= 0 && Attachments != null && rowIndex < Attachments.Count)
            {
                return Attachments[rowIndex];
            }
            return null;
        }

        public bool IsAbsoluteIndexInPage(int rowIndex)
        {
            // Both bounds are inclusive, so a full page based at 200 covers rows 200 through 299.
            return rowIndex <= HighestIndex && rowIndex >= LowestIndex;
        }
    }
}

/*
 * Carries editor content for an object: its Guid, object and item type codes, and the text value.
 */
using MesaUtilities;
using System;
using System.Web;

namespace Models
{
    public class HTMLEditorContent
    {
        public Guid ObjectId { get; set; }

        public int ObjectType { get; set; }

        public int ItemType { get; set; }

        public string Value { get; set; } 

        /// <summary>
        /// Sets explicit starting values, so Value begins as an empty string rather than null and
        /// ObjectId as Guid.Empty.
        /// </summary>
        public HTMLEditorContent()
        {
            ObjectId = Guid.Empty;
            ObjectType = 0;
            ItemType = 0;
            Value = string.Empty;
        }
    }
}

/*
 * Describes a node in a folder tree; Entity holds child nodes of the same type, so nesting can go
 * to any depth.
 */
using System.Web;

namespace Models.ExagoReportModels
{
    public class FolderEntityModel
    {
        public string   name            { get; set; }
        public bool     leaf_flag       { get; set; }
        public bool     readonly_flag   { get; set; }
        public string   type            { get; set; }
        public string   user            { get; set; }
        public FolderEntityModel[] Entity { get; set; }
        public string   content_id      { get; set; }
        /// <summary>
        /// Content and report kinds are typed enums here, while the type field above stays a plain
        /// string.
        /// </summary>
        public ExagoContentType content_type { get; set; }
        public ExagoReportTypes report_type { get; set; }
        public int      access_flags    { get; set; }
    }
}

// Stand-in for the product's CB server (the real server is not rebuilt).
// The mail-merge part of the store: users' permissions, object types' visibility flags, searchable fields (from
// data.json), and the mail-merge templates with their bytes (kept in memory; none are seeded).

using System;
using System.Collections.Generic;
using System.Linq;

namespace CBServer
{
    public partial class StoredUser
    {
        /// <summary>The user's permissions by name (the names of MesaUtilities.UserPermissions, e.g. "MailMerge").</summary>
        public List<string> Permissions { get; set; } = new List<string>();
    }

    public partial class FieldDefinition
    {
        /// <summary>When true, Get_GetSearchFields offers the field (its Name is the label).</summary>
        public bool Searchable { get; set; }
    }

    public partial class ObjectTypeDefinition
    {
        /// <summary>Flags of MesaUtilities.ObjectVisibility (NewMenu = 1, LinkNewMenu = 2, LinkedItemList = 4, Search = 8,
        /// AdminOnly = 16, Mail_Merge = 32).</summary>
        public int Visibility { get; set; }
    }

    /// <summary>A mail-merge template: a Word file for an object type. A revision is a template whose base is the
    /// original template.</summary>
    public class StoredTemplate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? ObjectType { get; set; }
        /// <summary>The original template of a revision; null for an original.</summary>
        public int? BaseTemplateId { get; set; }
        public Guid? OwnerId { get; set; }
        /// <summary>Public templates are listed to every user; the others only to their owner.</summary>
        public bool IsPublic { get; set; }
        public string Section { get; set; }
        public byte[] Contents { get; set; } = new byte[0];
    }

    public partial class CBStore
    {
        /// <summary>MesaUtilities.UserPermissions, in order of their values (Import = 0).</summary>
        public static readonly string[] PermissionNames =
        {
            "Import", "Export", "MailMerge", "ActivityReports", "Customize", "ManageUsers", "DatabaseStatistics",
            "ServerMonitor", "ReportingPrinting", "AuditLog", "ManageBilling",
        };

        private int _lastTemplateId;

        /// <summary>Mail-merge templates by id.</summary>
        public Dictionary<int, StoredTemplate> Templates { get; set; } = new Dictionary<int, StoredTemplate>();

        /// <summary>Whether the user has the permission of that UserPermissions value.</summary>
        public bool HasPermission(Guid userId, int permission) =>
            permission >= 0 && permission < PermissionNames.Length && HasPermission(userId, PermissionNames[permission]);

        /// <summary>Whether the user's permissions hold that name.</summary>
        public bool HasPermission(Guid userId, string name)
        {
            var user = FindUser(userId);
            if (user == null) return false;
            lock (SyncRoot)
            {
                return user.Permissions.Any(p => string.Equals(p, name, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>Stores a new template under a new id (ids are never reused) and returns it.</summary>
        public StoredTemplate AddTemplate(StoredTemplate template)
        {
            lock (SyncRoot)
            {
                _lastTemplateId = Math.Max(_lastTemplateId, Templates.Keys.DefaultIfEmpty(0).Max()) + 1;
                template.Id = _lastTemplateId;
                Templates[template.Id] = template;
                return template;
            }
        }

        public StoredTemplate GetTemplate(int id)
        {
            lock (SyncRoot)
            {
                return Templates.TryGetValue(id, out var template) ? template : null;
            }
        }
    }
}

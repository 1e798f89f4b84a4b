// Stand-in for the product's CB server (the real server is not rebuilt).
// Handlers of the mail-merge requests the Word add-in sends: object types visible to mail merge and their search
// fields, the user's permissions, and the templates (list, revisions, info, add / update / revise, object type,
// delete, and their bytes in chunks). Each answer is computed from the store and the request.

using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class Handlers
    {
        private const int MailMergePermission = 2; // MesaUtilities.UserPermissions.MailMerge

        #region Object types, search fields, permissions

        /// <summary>
        /// Get_GetObjectTypeList: [visibility (ObjectVisibility flags; -1 or 0: all), sortByPlural, specificTypes (int[] or
        /// null; -1 in it: all), getAddressType] -> [SchemaObject{Id, Name, SingularName}[]] of the object types that have
        /// every flag asked for, sorted by Name, which is the plural name when sortByPlural. The store has no address types.
        /// </summary>
        [WireMethod("Get_GetObjectTypeList")]
        private JToken[] GetGetObjectTypeList(RequestContext ctx)
        {
            var visibility = ctx.Int(0) ?? -1;
            var sortByPlural = ctx.Bool(1, true);
            var specific = (ctx.Arg(2) as JArray)?.Select(t => (int)t).ToList();
            if (specific != null && (specific.Count == 0 || specific.Contains(-1))) specific = null;

            List<ObjectTypeDefinition> types;
            lock (_store.SyncRoot)
            {
                types = _store.ObjectTypes.Values
                    .Where(t => visibility <= 0 || (t.Visibility & visibility) == visibility)
                    .Where(t => specific == null || specific.Contains(t.ObjectType))
                    .ToList();
            }
            return Reply(types
                .Select(t => new { Type = t, Name = sortByPlural ? PluralName(t) : t.Name })
                .OrderBy(t => t.Name, StringComparer.OrdinalIgnoreCase)
                .Select(t => Wire.Dto("SchemaObject", "MesaUtilities",
                    ("Id", t.Type.ObjectType), ("Name", t.Name), ("SingularName", t.Type.Name)))
                .ToList());
        }

        private static string PluralName(ObjectTypeDefinition t) => string.IsNullOrEmpty(t.PluralName) ? t.Name + "s" : t.PluralName;

        /// <summary>
        /// Get_GetSearchFields: [objectType, itemTypes ("" or a comma-separated list of item types)] ->
        /// [SearchField{FieldId "objectType:itemType", ItemType, Name (the label), ObjectType}[]] of the type's searchable
        /// fields; none for an unknown type.
        /// </summary>
        [WireMethod("Get_GetSearchFields")]
        private JToken[] GetGetSearchFields(RequestContext ctx)
        {
            var objectType = ctx.RequiredInt(0);
            var only = (ctx.String(1) ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => int.TryParse(s.Trim(), out var i) ? i : (int?)null).Where(i => i.HasValue).Select(i => i.Value).ToList();

            var def = _store.GetObjectType(objectType);
            List<FieldDefinition> fields;
            lock (_store.SyncRoot)
            {
                fields = def == null ? new List<FieldDefinition>()
                    : def.Fields.Where(f => f.Searchable && (only.Count == 0 || only.Contains(f.ItemType))).ToList();
            }
            return Reply(fields.Select(f => Wire.Dto("SearchField", "MesaUtilities",
                    ("FieldId", objectType + ":" + f.ItemType), ("ItemType", f.ItemType), ("Name", f.Name), ("ObjectType", objectType)))
                .ToList());
        }

        /// <summary>Get_VerifyUserPermission: [permission (UserPermissions value)] -> [bool] whether the session's user has it.</summary>
        [WireMethod("Get_VerifyUserPermission")]
        private JToken[] GetVerifyUserPermission(RequestContext ctx)
        {
            return Reply(_store.HasPermission(ctx.Session.UserId, ctx.RequiredInt(0)));
        }

        #endregion

        #region Templates

        private void RequireMailMerge(RequestContext ctx)
        {
            if (!_store.HasPermission(ctx.Session.UserId, MailMergePermission))
                throw new CBServerException(ErrorCodes.BadParameter, ctx.RequestMethod + ": the user may not use mail merge.");
        }

        private StoredTemplate RequiredTemplate(RequestContext ctx, int index)
        {
            var id = ctx.RequiredInt(index);
            return _store.GetTemplate(id) ?? throw new CBServerException(ErrorCodes.NotFound, $"Mail-merge template {id} not found.");
        }

        private JObject TemplateDto(StoredTemplate t)
        {
            var def = t.ObjectType.HasValue ? _store.GetObjectType(t.ObjectType.Value) : null;
            return Wire.Dto("MailMergeTemplate", "MesaUtilities",
                ("AddRevision", t.BaseTemplateId.HasValue),
                ("FileSize", (long)t.Contents.Length),
                ("Id", t.Id),
                ("Name", t.Name),
                ("ObjectType", t.ObjectType),
                ("ObjectTypeName", def?.Name));
        }

        /// <summary>
        /// Get_MailMergeGetObjectTypesAndSections: [] -> [CBTabBarOption{ObjectType, Name, PluralName}[] of the types
        /// visible to mail merge, the distinct sections of the templates]
        /// </summary>
        [WireMethod("Get_MailMergeGetObjectTypesAndSections")]
        private JToken[] GetMailMergeGetObjectTypesAndSections(RequestContext ctx)
        {
            lock (_store.SyncRoot)
            {
                var options = _store.ObjectTypes.Values.Where(t => (t.Visibility & 32) != 0).OrderBy(t => t.Name)
                    .Select(t => Wire.Dto("CBTabBarOption", "MesaUtilities", ("Name", t.Name), ("ObjectType", t.ObjectType), ("PluralName", PluralName(t))))
                    .ToList();
                var sections = _store.Templates.Values.Select(t => t.Section).Where(s => !string.IsNullOrEmpty(s)).Distinct().OrderBy(s => s).ToList();
                return Reply(options, sections);
            }
        }

        /// <summary>
        /// Get_MailMergeGetWordTemplateList: [objectType, hidePublicTemplates] -> [MailMergeTemplate[]] of the original
        /// templates (not revisions) of that type: the public ones (unless hidden) and the user's own.
        /// </summary>
        [WireMethod("Get_MailMergeGetWordTemplateList")]
        private JToken[] GetMailMergeGetWordTemplateList(RequestContext ctx)
        {
            RequireMailMerge(ctx);
            var objectType = ctx.RequiredInt(0);
            var hidePublic = ctx.Bool(1);
            var userId = ctx.Session.UserId;
            lock (_store.SyncRoot)
            {
                return Reply(_store.Templates.Values
                    .Where(t => t.BaseTemplateId == null && t.ObjectType == objectType)
                    .Where(t => t.IsPublic ? !hidePublic : t.OwnerId == userId)
                    .OrderBy(t => t.Name, StringComparer.OrdinalIgnoreCase)
                    .Select(TemplateDto).ToList());
            }
        }

        /// <summary>
        /// Get_MailMergeGetTemplateRevisions: [templateId (an original or a revision), includeBaseTemplate] ->
        /// [MailMergeTemplate[]]: the original first when included, then its revisions in the order they were added.
        /// </summary>
        [WireMethod("Get_MailMergeGetTemplateRevisions")]
        private JToken[] GetMailMergeGetTemplateRevisions(RequestContext ctx)
        {
            RequireMailMerge(ctx);
            var template = RequiredTemplate(ctx, 0);
            var includeBase = ctx.Bool(1);
            var baseId = template.BaseTemplateId ?? template.Id;
            lock (_store.SyncRoot)
            {
                return Reply(_store.Templates.Values
                    .Where(t => t.BaseTemplateId == baseId || (includeBase && t.Id == baseId))
                    .OrderBy(t => t.Id)
                    .Select(TemplateDto).ToList());
            }
        }

        /// <summary>Get_MailMergeGetTemplateInfo: [templateId] -> [MailMergeTemplate, or null when unknown].</summary>
        [WireMethod("Get_MailMergeGetTemplateInfo")]
        private JToken[] GetMailMergeGetTemplateInfo(RequestContext ctx)
        {
            RequireMailMerge(ctx);
            var template = _store.GetTemplate(ctx.RequiredInt(0));
            return Reply(template == null ? null : TemplateDto(template));
        }

        /// <summary>
        /// Set_MailMergeAddUpdateTemplate (Set): [MailMergeTemplate{Id, Name, ObjectType, AddRevision}] -> [templateId].
        /// Id null: a new template of the user (no bytes yet). Id with AddRevision: a new template whose base is the
        /// original of Id. Id without AddRevision: that template's name and object type are updated.
        /// </summary>
        [WireMethod("Set_MailMergeAddUpdateTemplate")]
        private JToken[] SetMailMergeAddUpdateTemplate(RequestContext ctx)
        {
            RequireMailMerge(ctx);
            if (!(ctx.Arg(0) is JObject dto))
                throw new CBServerException(ErrorCodes.BadParameter, "Set_MailMergeAddUpdateTemplate: parameter 0 is not a template.");
            var id = (int?)dto["Id"];
            var name = ((string)dto["Name"])?.Trim();
            var objectType = (int?)dto["ObjectType"];
            var addRevision = (bool?)dto["AddRevision"] ?? false;
            if (objectType.HasValue && _store.GetObjectType(objectType.Value) == null)
                throw CBServerException.Validation(new[] { $"Unknown object type {objectType.Value}." });

            if (id == null)
            {
                if (string.IsNullOrEmpty(name))
                    throw CBServerException.Validation(new[] { "A template needs a name." });
                var added = _store.AddTemplate(new StoredTemplate { Name = name, ObjectType = objectType, OwnerId = ctx.Session.UserId });
                return Reply(added.Id);
            }

            var existing = _store.GetTemplate(id.Value)
                           ?? throw new CBServerException(ErrorCodes.NotFound, $"Mail-merge template {id.Value} not found.");
            lock (_store.SyncRoot)
            {
                if (addRevision)
                {
                    var original = existing.BaseTemplateId.HasValue ? _store.GetTemplate(existing.BaseTemplateId.Value) ?? existing : existing;
                    var revision = _store.AddTemplate(new StoredTemplate
                    {
                        Name = string.IsNullOrEmpty(name) ? original.Name : name,
                        ObjectType = objectType ?? original.ObjectType,
                        BaseTemplateId = original.Id,
                        OwnerId = ctx.Session.UserId,
                        IsPublic = original.IsPublic,
                        Section = original.Section,
                    });
                    return Reply(revision.Id);
                }
                if (!string.IsNullOrEmpty(name)) existing.Name = name;
                if (objectType.HasValue) existing.ObjectType = objectType;
                return Reply(existing.Id);
            }
        }

        /// <summary>Set_SetMailMergeTemplateObjectType (Set): [templateId, objectType (≤ 0: none)] -> [].</summary>
        [WireMethod("Set_SetMailMergeTemplateObjectType")]
        private JToken[] SetSetMailMergeTemplateObjectType(RequestContext ctx)
        {
            RequireMailMerge(ctx);
            var template = RequiredTemplate(ctx, 0);
            var objectType = ctx.RequiredInt(1);
            if (objectType > 0 && _store.GetObjectType(objectType) == null)
                throw CBServerException.Validation(new[] { $"Unknown object type {objectType}." });
            lock (_store.SyncRoot)
            {
                template.ObjectType = objectType > 0 ? objectType : (int?)null;
            }
            return Reply();
        }

        /// <summary>Set_MailMergeDeleteTemplate (Set): [templateId] -> []; an original goes with its revisions.</summary>
        [WireMethod("Set_MailMergeDeleteTemplate")]
        private JToken[] SetMailMergeDeleteTemplate(RequestContext ctx)
        {
            RequireMailMerge(ctx);
            var template = RequiredTemplate(ctx, 0);
            lock (_store.SyncRoot)
            {
                foreach (var id in _store.Templates.Values.Where(t => t.Id == template.Id || t.BaseTemplateId == template.Id).Select(t => t.Id).ToList())
                    _store.Templates.Remove(id);
            }
            return Reply();
        }

        /// <summary>
        /// Get_GetMergeTemplateData: [templateId, offset (1-based), size] -> [MesaFile{BytesRead, FileContents_Bytes}] with
        /// the bytes from offset on, at most size of them (none past the end).
        /// </summary>
        [WireMethod("Get_GetMergeTemplateData")]
        private JToken[] GetGetMergeTemplateData(RequestContext ctx)
        {
            RequireMailMerge(ctx);
            var template = RequiredTemplate(ctx, 0);
            var offset = ctx.RequiredInt(1);
            var size = ctx.RequiredInt(2);
            if (offset < 1 || size < 0)
                throw new CBServerException(ErrorCodes.BadParameter, $"Get_GetMergeTemplateData: offset {offset} (1-based) or size {size} out of range.");
            byte[] chunk;
            lock (_store.SyncRoot)
            {
                var contents = template.Contents;
                var start = Math.Min(offset - 1, contents.Length);
                chunk = new byte[Math.Min(size, contents.Length - start)];
                Array.Copy(contents, start, chunk, 0, chunk.Length);
            }
            return Reply(Wire.Dto("MesaFile", "MesaUtilities", ("BytesRead", (long)chunk.Length), ("FileContents_Bytes", chunk)));
        }

        /// <summary>
        /// Set_SetMergeTemplateData (Set): [templateId, bytes (an array of numbers, or base64), append] -> []; without
        /// append the bytes replace the template's file, with it they are added at its end.
        /// </summary>
        [WireMethod("Set_SetMergeTemplateData")]
        private JToken[] SetSetMergeTemplateData(RequestContext ctx)
        {
            RequireMailMerge(ctx);
            var template = RequiredTemplate(ctx, 0);
            var bytesToken = ctx.Arg(1);
            byte[] bytes;
            if (bytesToken is JArray array) bytes = array.Select(b => (byte)(int)b).ToArray();
            else if (bytesToken != null && bytesToken.Type == JTokenType.String) bytes = Convert.FromBase64String((string)bytesToken);
            else if (bytesToken == null) bytes = new byte[0];
            else throw new CBServerException(ErrorCodes.BadParameter, "Set_SetMergeTemplateData: parameter 1 is not an array of bytes.");
            var append = ctx.Bool(2);
            lock (_store.SyncRoot)
            {
                template.Contents = append ? template.Contents.Concat(bytes).ToArray() : bytes;
            }
            return Reply();
        }

        #endregion
    }
}

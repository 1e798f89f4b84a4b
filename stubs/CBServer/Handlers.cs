// Stand-in for the product's CB server (the real server is not rebuilt).
// Handlers of the request methods the client sends: log in / out, sessions, server settings, saving objects and
// reading field values. Each answer is computed from the store and the request (no canned replies).
// To add a handler: a method `JToken[] Name(RequestContext ctx)` marked [WireMethod("Wire_Name")] in this partial
// class (another file is fine); it returns the reply parms by position or throws CBServerException.

using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class Handlers
    {
        private readonly CBStore _store;

        public Handlers(CBStore store)
        {
            _store = store;
        }

        private static JToken[] Reply(params object[] values) => values.Select(v => Wire.ToToken(v)).ToArray();

        #region Login, sessions, logout

        /// <summary>
        /// Crm_Login (Login): [userName, Base64(SHA1(password)), appKey, appLabel, appVersion, userDeviceId, authKey]
        /// -> [sessionId, userId, displayName, emailAddress]; a wrong user or password -> ErrorCode 2.
        /// The authKey grants nothing.
        /// </summary>
        [WireMethod("Crm_Login", NoSession = true)]
        private JToken[] CrmLogin(RequestContext ctx)
        {
            var userName = ctx.String(0);
            var passwordHash = ctx.String(1);
            var user = string.IsNullOrEmpty(userName) ? null : _store.FindUser(userName);
            if (user == null || string.IsNullOrEmpty(passwordHash) || string.IsNullOrEmpty(user.PasswordHash)
                || !string.Equals(user.PasswordHash, passwordHash, StringComparison.Ordinal))
            {
                throw new CBServerException(ErrorCodes.InvalidLogin, "Invalid user name or password.");
            }

            var sessionId = _store.OpenSession(user.Id);
            return Reply(sessionId, user.Id, user.DisplayName, user.EmailAddress);
        }

        /// <summary>
        /// Crm_CheckIsValidSession: [sessionId] -> [bool] whether that session is open. The client sends it with
        /// RequestType Get and its own SessionId, so it is answered without requiring an open session (a closed one
        /// gives false, not error 52).
        /// </summary>
        [WireMethod("Crm_CheckIsValidSession", NoSession = true)]
        private JToken[] CrmCheckIsValidSession(RequestContext ctx)
        {
            var sessionId = ctx.Guid(0);
            return Reply(sessionId.HasValue && _store.IsSessionOpen(sessionId.Value));
        }

        /// <summary>Logout_Logout (Logout): closes the request's session; reply [] .</summary>
        [WireMethod("Logout_Logout")]
        private JToken[] LogoutLogout(RequestContext ctx)
        {
            _store.CloseSession(ctx.SessionId);
            return Reply();
        }

        /// <summary>Crm_GetIsSSOLoginEnabled (Login): [] -> [bool] from server setting SSO_Enabled (default false).</summary>
        [WireMethod("Crm_GetIsSSOLoginEnabled", NoSession = true)]
        private JToken[] CrmGetIsSSOLoginEnabled(RequestContext ctx)
        {
            return Reply(ParseBool(_store.GetServerSetting("SSO_Enabled"), false));
        }

        private static bool ParseBool(string value, bool defaultValue)
        {
            if (string.IsNullOrWhiteSpace(value)) return defaultValue;
            if (bool.TryParse(value.Trim(), out var b)) return b;
            if (int.TryParse(value.Trim(), out var i)) return i != 0;
            return defaultValue;
        }

        #endregion

        #region Server settings

        /// <summary>
        /// Get_GetServerSetting: [key] -> [value or null]. Also the wire call behind GetServerSettingBool / Int /
        /// Enumerator (they parse this string) and IsLoggedIn (key EnterpriseServerId).
        /// </summary>
        [WireMethod("Get_GetServerSetting")]
        private JToken[] GetGetServerSetting(RequestContext ctx)
        {
            return Reply(_store.GetServerSetting(ctx.String(0)));
        }

        /// <summary>Set_SetServerSetting (Set): [key, value, param1, param2, bypassCustomizePermission] -> [].</summary>
        [WireMethod("Set_SetServerSetting")]
        private JToken[] SetSetServerSetting(RequestContext ctx)
        {
            var key = ctx.String(0);
            if (string.IsNullOrEmpty(key))
                throw new CBServerException(ErrorCodes.BadParameter, "Set_SetServerSetting: the key is missing.");
            _store.SetServerSetting(key, ctx.String(1));
            return Reply();
        }

        /// <summary>
        /// Get_GetServerSettings: [assembly-qualified name of the settings class T] -> [T as a DTO]
        /// ("__type":"Name:#Namespace" then the members held in Store.SettingsObjects["Namespace.Name"]; only the
        /// type hint when nothing is stored, which the client reads as a new T with its defaults).
        /// </summary>
        [WireMethod("Get_GetServerSettings")]
        private JToken[] GetGetServerSettings(RequestContext ctx)
        {
            var typeName = ctx.String(0);
            if (string.IsNullOrWhiteSpace(typeName))
                throw new CBServerException(ErrorCodes.BadParameter, "Get_GetServerSettings: the settings type name is missing.");

            var (name, ns) = Wire.SplitTypeName(typeName);
            var key = string.IsNullOrEmpty(ns) ? name : ns + "." + name;
            var dto = Wire.Dto(name, ns);
            lock (_store.SyncRoot)
            {
                if (_store.SettingsObjects.TryGetValue(key, out var members) && members != null)
                {
                    foreach (var p in members.Properties())
                    {
                        if (p.Name == "__type") continue;
                        dto.Add(p.Name, p.Value.DeepClone());
                    }
                }
            }
            return Reply(dto);
        }

        /// <summary>Set_SetServerSettings (Set): [settings DTO with __type] -> []; kept in Store.SettingsObjects.</summary>
        [WireMethod("Set_SetServerSettings")]
        private JToken[] SetSetServerSettings(RequestContext ctx)
        {
            if (!(ctx.Arg(0) is JObject dto))
                throw new CBServerException(ErrorCodes.BadParameter, "Set_SetServerSettings: parameter 0 is not a settings object.");
            var key = Wire.ClrNameFromTypeHint((string)dto["__type"]);
            if (string.IsNullOrEmpty(key))
                throw new CBServerException(ErrorCodes.BadParameter, "Set_SetServerSettings: the settings object has no __type.");

            var members = new JObject();
            foreach (var p in dto.Properties())
            {
                if (p.Name != "__type") members.Add(p.Name, p.Value.DeepClone());
            }
            lock (_store.SyncRoot)
            {
                _store.SettingsObjects[key] = members;
            }
            return Reply();
        }

        #endregion

        #region Objects and fields

        /// <summary>
        /// Crm_SaveObject (Set): [objectId ("" / null / empty Guid for a new object), objectType, parentId, parentType,
        /// fieldChanges [{Key:"objectType:itemType", Value}], checkRequiredFields, pausedCalculationId,
        /// pausedCalculationResultsId, onlyValidate, isReversingPayment]
        /// -> [CBObjectData{ID, Name, ObjectType}]. A new object gets a new Guid; Name is its field 1026 value.
        /// A key that is no field id is a save option (SkipFileSystemSave) and is not stored; an attachment saved with
        /// itself as parent keeps its link and gets a new revision (Handlers.Documents.cs).
        /// An unknown object type, a malformed field id, a field of another object type, or (with checkRequiredFields)
        /// a required field left empty -> ErrorCode 1 with ValidationError DTOs. onlyValidate saves nothing.
        /// </summary>
        [WireMethod("Crm_SaveObject")]
        private JToken[] CrmSaveObject(RequestContext ctx)
        {
            var idText = ctx.String(0);
            Guid? objectId = null;
            if (!string.IsNullOrWhiteSpace(idText))
            {
                if (!Guid.TryParse(idText, out var g))
                    throw new CBServerException(ErrorCodes.BadParameter, "Crm_SaveObject: the object id is not a Guid: " + idText);
                if (g != Guid.Empty) objectId = g;
            }
            var objectType = ctx.RequiredInt(1);
            var parentId = ctx.Guid(2);
            var parentType = ctx.Int(3) ?? 0;
            var checkRequiredFields = ctx.Bool(5);
            var onlyValidate = ctx.Bool(8);

            var errors = new List<string>();
            var changesToken = ctx.Arg(4);
            if (changesToken != null && !(changesToken is JArray))
                throw new CBServerException(ErrorCodes.BadParameter, "Crm_SaveObject: the field changes are not an array.");
            var changes = FieldChanges(changesToken, objectType, errors);

            lock (_store.SyncRoot)
            {
                if (!_store.ObjectTypes.TryGetValue(objectType, out var typeDef))
                {
                    errors.Add($"Unknown object type {objectType}.");
                }

                StoredObject existing = null;
                if (objectId.HasValue && _store.Objects.TryGetValue(objectId.Value, out existing) && existing.ObjectType != objectType)
                {
                    errors.Add($"Object {objectId.Value} is of object type {existing.ObjectType}, not {objectType}.");
                }

                var values = existing != null ? new Dictionary<int, string>(existing.Values) : new Dictionary<int, string>();
                foreach (var (itemType, value) in changes)
                {
                    if (value == null) values.Remove(itemType);
                    else values[itemType] = value;
                }

                if (checkRequiredFields && typeDef != null)
                {
                    foreach (var field in typeDef.Fields.Where(f => f.Required))
                    {
                        if (!values.TryGetValue(field.ItemType, out var v) || string.IsNullOrWhiteSpace(v))
                        {
                            errors.Add($"{field.Name} ({objectType}:{field.ItemType}) is required.");
                        }
                    }
                }

                if (errors.Count > 0)
                {
                    throw CBServerException.Validation(errors);
                }

                var id = objectId ?? (onlyValidate ? Guid.Empty : Guid.NewGuid());
                values.TryGetValue(CBStore.NameItemType, out var name);

                if (!onlyValidate)
                {
                    // An unknown non-empty id is created with that id (the document may name an object this store lost).
                    var obj = existing ?? new StoredObject { Id = id, ObjectType = objectType };
                    obj.Values = values;
                    if (parentId.HasValue && !IsNewRevision(objectId, objectType, parentId))
                    {
                        obj.ParentId = parentId;
                        obj.ParentType = parentType;
                    }
                    _store.Objects[id] = obj;
                    if (IsNewRevision(objectId, objectType, parentId)) _store.AddRevision(id);
                }

                return Reply(ObjectData(id, name, objectType));
            }
        }

        /// <summary>
        /// The field changes [{Key:"objectType:itemType", Value}] of an object of the given type, in order (a key that is no field id is a
        /// save option and is skipped); a malformed one, or a field of another object type, is added to errors.
        /// </summary>
        private static List<(int ItemType, string Value)> FieldChanges(JToken changesToken, int objectType, List<string> errors)
        {
            var changes = new List<(int ItemType, string Value)>();
            foreach (var pair in changesToken as JArray ?? new JArray())
            {
                if (!(pair is JObject kv))
                {
                    errors.Add("A field change is not a key/value pair.");
                    continue;
                }
                var key = (string)kv["Key"];
                var valueToken = kv["Value"];
                var value = valueToken == null || valueToken.Type == JTokenType.Null ? null : valueToken.ToString();
                if (IsSaveOption(key))
                {
                    continue;
                }
                if (!Wire.TryParseFieldId(key, objectType, out var fieldObjectType, out var itemType))
                {
                    errors.Add($"Field id '{key}' is not of the form objectType:itemType.");
                }
                else if (fieldObjectType != objectType)
                {
                    errors.Add($"Field '{key}' does not belong to object type {objectType}.");
                }
                else
                {
                    changes.Add((itemType, value));
                }
            }
            return changes;
        }

        /// <summary>
        /// Get_FieldValue (GetFieldValue): [objectId, objectType, itemType] -> [value or null]. Null too when the object
        /// is unknown or of another object type.
        /// </summary>
        [WireMethod("Get_FieldValue")]
        private JToken[] GetFieldValue(RequestContext ctx)
        {
            var objectId = ctx.Guid(0);
            var objectType = ctx.Int(1);
            var itemType = ctx.RequiredInt(2);
            if (!objectId.HasValue) return Reply((object)null);

            var obj = _store.GetObject(objectId.Value);
            if (obj == null || (objectType.HasValue && objectType.Value != 0 && obj.ObjectType != objectType.Value))
                return Reply((object)null);
            return Reply(_store.GetFieldValue(objectId.Value, itemType));
        }

        /// <summary>Set_ObjectItemValue (Set): [objectId, objectType, itemType, value] -> []; the object must exist (else ErrorCode 3).</summary>
        [WireMethod("Set_ObjectItemValue")]
        private JToken[] SetObjectItemValue(RequestContext ctx)
        {
            var objectId = ctx.RequiredGuid(0);
            var objectType = ctx.RequiredInt(1);
            var itemType = ctx.RequiredInt(2);
            var value = ctx.String(3);
            lock (_store.SyncRoot)
            {
                if (!_store.Objects.TryGetValue(objectId, out var obj) || obj.ObjectType != objectType)
                    throw new CBServerException(ErrorCodes.NotFound, $"Object {objectId} of object type {objectType} not found.");
                if (value == null) obj.Values.Remove(itemType);
                else obj.Values[itemType] = value;
            }
            return Reply();
        }

        /// <summary>Get_ItemExists: [objectType, itemType, objectId, isBulkType] -> [bool] whether that object has a value in that field.</summary>
        [WireMethod("Get_ItemExists")]
        private JToken[] GetItemExists(RequestContext ctx)
        {
            var objectType = ctx.RequiredInt(0);
            var itemType = ctx.RequiredInt(1);
            var objectId = ctx.Guid(2);
            if (!objectId.HasValue) return Reply(false);
            var obj = _store.GetObject(objectId.Value);
            return Reply(obj != null && obj.ObjectType == objectType && _store.GetFieldValue(objectId.Value, itemType) != null);
        }

        /// <summary>Crm_GetObjectTypeById (GetObjectType): [objectId] -> [objectType or null when unknown].</summary>
        [WireMethod("Crm_GetObjectTypeById")]
        private JToken[] CrmGetObjectTypeById(RequestContext ctx)
        {
            var objectId = ctx.Guid(0);
            var obj = objectId.HasValue ? _store.GetObject(objectId.Value) : null;
            return Reply(obj == null ? null : (object)obj.ObjectType);
        }

        /// <summary>Get_GetObjectTypeName: [objectType, plural] -> [name (or plural name) or null when unknown].</summary>
        [WireMethod("Get_GetObjectTypeName")]
        private JToken[] GetGetObjectTypeName(RequestContext ctx)
        {
            var def = _store.GetObjectType(ctx.RequiredInt(0));
            if (def == null) return Reply((object)null);
            var plural = ctx.Bool(1);
            return Reply(plural ? (string.IsNullOrEmpty(def.PluralName) ? def.Name + "s" : def.PluralName) : def.Name);
        }

        #endregion
    }
}

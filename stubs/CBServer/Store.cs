// Stand-in for the product's CB server (the real server is not rebuilt).
// The in-memory store the stand-in answers from, seeded from data.json. Tests read it (StandInServer.Store)
// to check what the client saved; while the server runs, take `lock (store.SyncRoot)` around direct access to
// the collections, or use the helper methods, which lock by themselves.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    /// <summary>A user that can log in with Crm_Login.</summary>
    public partial class StoredUser
    {
        public Guid Id { get; set; }
        public string UserName { get; set; }
        /// <summary>Base64(SHA1(UTF8(password))), the form the client sends.</summary>
        public string PasswordHash { get; set; }
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
        /// <summary>The Auth0 organization the user signs in with through SSO (null: none).</summary>
        public string SsoOrganization { get; set; }
        public bool IsAdmin { get; set; }
    }

    /// <summary>A field (item type) of an object type.</summary>
    public partial class FieldDefinition
    {
        public int ItemType { get; set; }
        public string Name { get; set; }
        /// <summary>When true, Crm_SaveObject with checkRequiredFields refuses a new object without a value for it.</summary>
        public bool Required { get; set; }
    }

    /// <summary>An object type (User=1, Contact=4, Attachment=17, Invoice=30, Matter=1001, ...) and its fields.</summary>
    public partial class ObjectTypeDefinition
    {
        public int ObjectType { get; set; }
        public string Name { get; set; }
        public string PluralName { get; set; }
        public List<FieldDefinition> Fields { get; set; } = new List<FieldDefinition>();
    }

    /// <summary>An object with its field values (by item type; values are kept as the strings the client sends).</summary>
    public class StoredObject
    {
        public Guid Id { get; set; }
        public int ObjectType { get; set; }
        public Guid? ParentId { get; set; }
        public int ParentType { get; set; }
        public Dictionary<int, string> Values { get; set; } = new Dictionary<int, string>();

        /// <summary>The object's name: its field 1026 value.</summary>
        [JsonIgnore]
        public string Name => Values.TryGetValue(CBStore.NameItemType, out var name) ? name : null;
    }

    /// <summary>An open session handed out by Crm_Login (or opened by a test with <see cref="CBStore.OpenSession"/>).</summary>
    public class StoredSession
    {
        public Guid SessionId { get; set; }
        public Guid UserId { get; set; }
        public DateTime OpenedUtc { get; set; }
        /// <summary>The access token of an SSO sign-in (null for a password login); requests must carry it as AuthToken.</summary>
        public string AccessToken { get; set; }
    }

    /// <summary>
    /// The state the stand-in server holds: users, server settings, settings objects, object types, objects, file contents
    /// and open sessions.
    /// </summary>
    public partial class CBStore
    {
        /// <summary>Item type of an object's name field.</summary>
        public const int NameItemType = 1026;

        /// <summary>Lock this while touching the collections directly while the server runs.</summary>
        [JsonIgnore]
        public object SyncRoot { get; } = new object();

        public List<StoredUser> Users { get; set; } = new List<StoredUser>();

        /// <summary>Server (system) settings, key -> string value. Keys compare case-insensitively.</summary>
        public Dictionary<string, string> ServerSettings { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Settings objects read by Get_GetServerSettings / written by Set_SetServerSettings, keyed by the CLR full name of the
        /// settings class (e.g. "MesaUtilities.JobOrderSettings"); the value holds the DTO's members (no __type).
        /// </summary>
        public Dictionary<string, JObject> SettingsObjects { get; set; } = new Dictionary<string, JObject>(StringComparer.Ordinal);

        public Dictionary<int, ObjectTypeDefinition> ObjectTypes { get; set; } = new Dictionary<int, ObjectTypeDefinition>();

        public Dictionary<Guid, StoredObject> Objects { get; set; } = new Dictionary<Guid, StoredObject>();

        /// <summary>File contents, attachment id -> bytes.</summary>
        public Dictionary<Guid, byte[]> Files { get; set; } = new Dictionary<Guid, byte[]>();

        [JsonIgnore]
        public Dictionary<Guid, StoredSession> Sessions { get; } = new Dictionary<Guid, StoredSession>();

        #region Loading

        /// <summary>The data.json next to this assembly.</summary>
        public static string DefaultDataFile =>
            Path.Combine(Path.GetDirectoryName(new Uri(typeof(CBStore).Assembly.CodeBase).LocalPath) ?? ".", "data.json");

        public static CBStore Load(string path)
        {
            return FromJson(File.ReadAllText(path ?? DefaultDataFile, Encoding.UTF8));
        }

        // the parts of the data file in a shape of their own (users and objects by hand, file contents as base64, ...)
        private static readonly HashSet<string> ReadByHand = new HashSet<string> { "Users", "ServerSettings", "SettingsObjects", "ObjectTypes", "Objects", "Files", "Registry" };

        /// <summary>Builds a store from the data-file format (see data.json).</summary>
        public static CBStore FromJson(string json)
        {
            var root = JObject.Parse(json, new JsonLoadSettings { CommentHandling = CommentHandling.Ignore });
            var store = new CBStore();

            foreach (var u in (root["Users"] as JArray) ?? new JArray())
            {
                store.Users.Add(u.ToObject<StoredUser>());
            }

            if (root["ServerSettings"] is JObject settings)
            {
                foreach (var p in settings.Properties())
                {
                    store.ServerSettings[p.Name] = p.Value.Type == JTokenType.Null ? null : p.Value.ToString();
                }
            }

            if (root["SettingsObjects"] is JObject settingsObjects)
            {
                foreach (var p in settingsObjects.Properties())
                {
                    store.SettingsObjects[p.Name] = (JObject)p.Value;
                }
            }

            foreach (var t in (root["ObjectTypes"] as JArray) ?? new JArray())
            {
                var def = t.ToObject<ObjectTypeDefinition>();
                store.ObjectTypes[def.ObjectType] = def;
            }

            foreach (var o in (root["Objects"] as JArray) ?? new JArray())
            {
                var obj = new StoredObject
                {
                    Id = Guid.Parse((string)o["Id"]),
                    ObjectType = (int)o["ObjectType"],
                    ParentId = string.IsNullOrEmpty((string)o["ParentId"]) ? (Guid?)null : Guid.Parse((string)o["ParentId"]),
                    ParentType = (int?)o["ParentType"] ?? 0,
                };
                if (o["Values"] is JObject values)
                {
                    foreach (var p in values.Properties())
                    {
                        obj.Values[int.Parse(p.Name)] = p.Value.Type == JTokenType.Null ? null : p.Value.ToString();
                    }
                }
                store.Objects[obj.Id] = obj;
            }

            if (root["Files"] is JObject files)
            {
                foreach (var p in files.Properties())
                {
                    store.Files[Guid.Parse(p.Name)] = Convert.FromBase64String((string)p.Value ?? "");
                }
            }

            store.LoadRegistry(root);

            // every other collection the store keeps (Records, Accounts, TrustAccounts, ...), in the JSON shape of its class
            var others = new JObject(root.Properties().Where(p => !ReadByHand.Contains(p.Name)));
            JsonSerializer.CreateDefault().Populate(others.CreateReader(), store);
            return store;
        }

        /// <summary>Base64(SHA1(UTF8(password))), as the client's EncryptSHA1 computes it ("" for an empty password).</summary>
        public static string HashPassword(string password)
        {
            if (string.IsNullOrEmpty(password)) return string.Empty;
            using (var sha1 = SHA1.Create())
            {
                return Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(password)));
            }
        }

        #endregion

        #region Thread-safe helpers (for handlers and tests)

        public StoredUser FindUser(string userName)
        {
            lock (SyncRoot)
            {
                return Users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
            }
        }

        public StoredUser FindUser(Guid userId)
        {
            lock (SyncRoot)
            {
                return Users.FirstOrDefault(u => u.Id == userId);
            }
        }

        /// <summary>Opens a session for a user (Crm_Login does this; a test can do it for an SSO session id).</summary>
        public Guid OpenSession(Guid userId, Guid? sessionId = null)
        {
            lock (SyncRoot)
            {
                var id = sessionId ?? Guid.NewGuid();
                Sessions[id] = new StoredSession { SessionId = id, UserId = userId, OpenedUtc = DateTime.UtcNow };
                return id;
            }
        }

        public bool CloseSession(Guid sessionId)
        {
            lock (SyncRoot)
            {
                return Sessions.Remove(sessionId);
            }
        }

        public StoredSession GetSession(Guid sessionId)
        {
            lock (SyncRoot)
            {
                return sessionId != Guid.Empty && Sessions.TryGetValue(sessionId, out var s) ? s : null;
            }
        }

        public bool IsSessionOpen(Guid sessionId) => GetSession(sessionId) != null;

        public string GetServerSetting(string key)
        {
            lock (SyncRoot)
            {
                return key != null && ServerSettings.TryGetValue(key, out var value) ? value : null;
            }
        }

        public void SetServerSetting(string key, string value)
        {
            lock (SyncRoot)
            {
                ServerSettings[key] = value;
            }
        }

        public ObjectTypeDefinition GetObjectType(int objectType)
        {
            lock (SyncRoot)
            {
                return ObjectTypes.TryGetValue(objectType, out var def) ? def : null;
            }
        }

        public StoredObject GetObject(Guid id)
        {
            lock (SyncRoot)
            {
                return Objects.TryGetValue(id, out var obj) ? obj : null;
            }
        }

        /// <summary>All objects of one type (a snapshot).</summary>
        public List<StoredObject> GetObjects(int objectType)
        {
            lock (SyncRoot)
            {
                return Objects.Values.Where(o => o.ObjectType == objectType).ToList();
            }
        }

        /// <summary>The value of one field of an object, or null when the object or the value is not there.</summary>
        public string GetFieldValue(Guid objectId, int itemType)
        {
            lock (SyncRoot)
            {
                return Objects.TryGetValue(objectId, out var obj) && obj.Values.TryGetValue(itemType, out var value) ? value : null;
            }
        }

        public byte[] GetFile(Guid attachmentId)
        {
            lock (SyncRoot)
            {
                return Files.TryGetValue(attachmentId, out var bytes) ? bytes : null;
            }
        }

        #endregion
    }
}

// Stand-in for the product's CB server (the real server is not rebuilt).
// The server registry: values by key, subkey and user (data.json "Registry"; no user id: a system value), and the
// handler that reads one (the client's GetServerRegistryValue, e.g. a user's display name under UserSettings/DisplayName).

using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    /// <summary>One registry value.</summary>
    public class RegistryValue
    {
        public string Key { get; set; }
        public string Subkey { get; set; }
        /// <summary>The user the value belongs to (null: a system value).</summary>
        public Guid? UserId { get; set; }
        public string Value { get; set; }
    }

    public partial class CBStore
    {
        public List<RegistryValue> Registry { get; set; } = new List<RegistryValue>();

        private void LoadRegistry(JObject root)
        {
            foreach (var r in (root["Registry"] as JArray) ?? new JArray())
            {
                Registry.Add(r.ToObject<RegistryValue>());
            }
        }

        /// <summary>The value under key/subkey of a user (null: the system value), or null when there is none.</summary>
        public string GetRegistryValue(string key, string subkey, Guid? userId)
        {
            lock (SyncRoot)
            {
                return Find(key, subkey, userId)?.Value;
            }
        }

        public void SetRegistryValue(string key, string subkey, Guid? userId, string value)
        {
            lock (SyncRoot)
            {
                var entry = Find(key, subkey, userId);
                if (entry == null) Registry.Add(entry = new RegistryValue { Key = key, Subkey = subkey, UserId = userId });
                entry.Value = value;
            }
        }

        private RegistryValue Find(string key, string subkey, Guid? userId) =>
            Registry.FirstOrDefault(r => string.Equals(r.Key, key, StringComparison.OrdinalIgnoreCase)
                                         && string.Equals(r.Subkey, subkey, StringComparison.OrdinalIgnoreCase)
                                         && r.UserId == userId);
    }

    public partial class Handlers
    {
        /// <summary>
        /// Crm_GetRegistryKeyValue: [key, subkey, userId ("" for the system value)] -> [value or null]. The client's
        /// other forms of this method ([key]; [key, subkey, "", allUsers]) are not answered yet.
        /// </summary>
        [WireMethod("Crm_GetRegistryKeyValue")]
        private JToken[] CrmGetRegistryKeyValue(RequestContext ctx)
        {
            if (ctx.Count != 3)
                throw new CBServerException(ErrorCodes.BadParameter, "Crm_GetRegistryKeyValue: the stand-in answers only [key, subkey, userId].");
            return Reply(_store.GetRegistryValue(ctx.String(0), ctx.String(1), ctx.Guid(2)));
        }
    }
}

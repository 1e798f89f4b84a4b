// Stand-in for the product's CB server (the real server is not rebuilt).
// The store's online-payment state: object settings (one value by object, key and subkey, and whole settings objects kept
// for an object) and the trust or retainer replenishment each bill asks for.

using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    /// <summary>The replenishment a bill asks for in one trust or retainer account.</summary>
    public class StoredTrustReplenishment
    {
        public Guid InvoiceId { get; set; }
        public int TrustAccountId { get; set; }
        public decimal Amount { get; set; }
    }

    public partial class CBStore
    {
        /// <summary>Object settings, "objectId/key/subKey" -> value (compared case-insensitively).</summary>
        public Dictionary<string, string> ObjectSettings { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Settings objects kept for one object, "objectId/Namespace.Name" -> the members that differ from the system's.</summary>
        public Dictionary<string, JObject> ObjectSettingsObjects { get; set; } = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);

        public List<StoredTrustReplenishment> TrustReplenishments { get; set; } = new List<StoredTrustReplenishment>();

        public string GetObjectSetting(Guid? objectId, string key, string subKey)
        {
            lock (SyncRoot)
            {
                return ObjectSettings.TryGetValue($"{objectId}/{key}/{subKey}", out var value) ? value : null;
            }
        }

        public void SetObjectSetting(Guid objectId, string key, string subKey, string value)
        {
            lock (SyncRoot)
            {
                ObjectSettings[$"{objectId}/{key}/{subKey}"] = value;
            }
        }

        /// <summary>The object's setting, else the system's (server setting "key_subKey").</summary>
        public string GetObjectThenSystemSetting(Guid? objectId, string key, string subKey)
        {
            return GetObjectSetting(objectId, key, subKey) ?? GetServerSetting(key + "_" + subKey);
        }
    }
}

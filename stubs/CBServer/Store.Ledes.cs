// Stand-in for the product's CB server (the real server is not rebuilt).
// Store helpers for e-billing (LEDES) and NACHA: records kept by integer id (entities, accounts) and the values of
// field ids, chained ones included ("1:1436,32:3253" = field 1436 of the user that field 3253 of the object links to).

using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class CBStore
    {
        /// <summary>
        /// Records kept by integer id, keyed by the CLR full name of their class (e.g. "MesaUtilities.EBillSetting" for
        /// Get_GetEntityById, "MesaUtilities.AccountModel" for Get_GetAccountFullDetails); the value holds the record's members.
        /// </summary>
        public Dictionary<string, Dictionary<int, JObject>> Records { get; set; } = new Dictionary<string, Dictionary<int, JObject>>(StringComparer.Ordinal);

        public JObject GetRecord(string className, int id)
        {
            lock (SyncRoot)
            {
                return Records.TryGetValue(className, out var records) && records.TryGetValue(id, out var record) ? record : null;
            }
        }

        /// <summary>Stores a record (a test seeds it from an instance of the client's class).</summary>
        public void SetRecord(string className, int id, object record)
        {
            lock (SyncRoot)
            {
                if (!Records.TryGetValue(className, out var records))
                {
                    Records[className] = records = new Dictionary<int, JObject>();
                }
                records[id] = record as JObject ?? JObject.FromObject(record);
            }
        }

        /// <summary>Adds an object with its field values; returns its id.</summary>
        public Guid AddObject(int objectType, Guid? parentId, params (int ItemType, object Value)[] values)
        {
            var fields = new Dictionary<int, string>();
            foreach (var (itemType, value) in values)
            {
                fields[itemType] = value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            var obj = Put(objectType, null, fields);
            obj.ParentId = parentId;
            return obj.Id;
        }

        /// <summary>The object a lookup field of an object links to (null when empty or unknown).</summary>
        public StoredObject GetLinkedObject(StoredObject obj, int itemType)
        {
            var value = obj == null ? null : GetFieldValue(obj.Id, itemType);
            return Guid.TryParse(value ?? "", out var id) ? GetObject(id) : null;
        }

        /// <summary>
        /// The stored and displayed value of a field id on an object: "itemType", "objectType:itemType", or a chain
        /// "a:x,b:y" read right to left (field y of the object links to the object whose field x is wanted). The displayed
        /// value of a lookup is the linked object's name; item type 7 is the object's id. (null, null) when a link in the chain
        /// is empty.
        /// </summary>
        public (string DataValue, string DisplayValue) ResolveField(StoredObject obj, string fieldId)
        {
            var links = (fieldId ?? "").Split(',');
            var current = obj;
            for (int i = links.Length - 1; i > 0 && current != null; i--)
            {
                current = Wire.TryParseFieldId(links[i], current.ObjectType, out _, out var linkItemType) ? GetLinkedObject(current, linkItemType) : null;
            }
            if (current == null || !Wire.TryParseFieldId(links[0], current.ObjectType, out _, out var itemType))
            {
                return (null, null);
            }
            var data = itemType == 7 ? current.Id.ToString() : GetFieldValue(current.Id, itemType);
            return (data, DisplayValue(data));
        }

        /// <summary>Item type of the field read by a field id (the first of a chain).</summary>
        public static int ItemTypeOf(string fieldId)
        {
            return Wire.TryParseFieldId((fieldId ?? "").Split(',')[0], 0, out _, out var itemType) ? itemType : 0;
        }
    }
}

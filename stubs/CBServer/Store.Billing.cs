// Stand-in for the product's CB server (the real server is not rebuilt).
// The store's billing state besides the objects: result sets, resource locks, the chart of accounts, trust accounts and
// unallocated payments, with the helpers the billing handlers compute their answers with.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace CBServer
{
    /// <summary>An account of the chart of accounts.</summary>
    public class StoredAccount
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int AccountTypeId { get; set; }
    }

    /// <summary>A trust (or retainer) account.</summary>
    public class StoredTrustAccount
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsRetainer { get; set; }
        public bool IsDefault { get; set; }
    }

    /// <summary>The part of a payment not applied to a bill, and what refunds left of it.</summary>
    public class StoredUnallocated
    {
        public int Id { get; set; }
        public Guid PaymentId { get; set; }
        public Guid? ObjectId { get; set; }
        public decimal Amount { get; set; }
        public decimal Balance { get; set; }
        public bool IsRefunded { get; set; }
    }

    public partial class CBStore
    {
        public List<StoredAccount> Accounts { get; set; } = new List<StoredAccount>();

        public List<StoredTrustAccount> TrustAccounts { get; set; } = new List<StoredTrustAccount>();

        public List<StoredUnallocated> Unallocated { get; set; } = new List<StoredUnallocated>();

        private int _lastUnallocatedId;

        /// <summary>
        /// A new id for an unallocated part of a payment or of a vendor bill payment: above every id held or given out before, so that
        /// none repeats (not even that of a part removed since).
        /// </summary>
        public int NewUnallocatedId()
        {
            lock (SyncRoot)
            {
                return _lastUnallocatedId = Math.Max(_lastUnallocatedId, Unallocated.Concat(VendorBillUnallocated).Select(u => u.Id).DefaultIfEmpty(0).Max()) + 1;
            }
        }

        /// <summary>Locked resource -> the process holding the lock.</summary>
        [JsonIgnore]
        public Dictionary<Guid, Guid> ResourceLocks { get; } = new Dictionary<Guid, Guid>();

        /// <summary>The account of the chart of accounts with that id, or null.</summary>
        public StoredAccount GetAccount(int id)
        {
            lock (SyncRoot)
            {
                return Accounts.FirstOrDefault(a => a.Id == id);
            }
        }

        public Guid NewResultSet(IEnumerable<Guid> ids)
        {
            lock (SyncRoot)
            {
                var id = Guid.NewGuid();
                ResultSets[id] = new StoredResultSet { Id = id, ObjectIds = ids.ToList() };
                return id;
            }
        }

        public List<Guid> GetResultSet(Guid resultsId)
        {
            lock (SyncRoot)
            {
                return ResultSets.TryGetValue(resultsId, out var set) ? set.ObjectIds.ToList() : new List<Guid>();
            }
        }

        /// <summary>Creates (id null) or updates an object of a type with the values given; returns it.</summary>
        public StoredObject Put(int objectType, Guid? id, IDictionary<int, string> values)
        {
            lock (SyncRoot)
            {
                if (!id.HasValue || id.Value == Guid.Empty || !Objects.TryGetValue(id.Value, out var obj))
                {
                    obj = new StoredObject { Id = id.HasValue && id.Value != Guid.Empty ? id.Value : Guid.NewGuid(), ObjectType = objectType };
                    Objects[obj.Id] = obj;
                }
                foreach (var kv in values)
                {
                    if (kv.Value == null) obj.Values.Remove(kv.Key);
                    else obj.Values[kv.Key] = kv.Value;
                }
                return obj;
            }
        }

        /// <summary>Objects of a type whose field holds the given value (a snapshot).</summary>
        public List<StoredObject> Find(int objectType, int itemType, string value)
        {
            return GetObjects(objectType).Where(o => o.Values.TryGetValue(itemType, out var v) && string.Equals(v, value, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        public decimal Amount(StoredObject obj, int itemType)
        {
            return obj != null && obj.Values.TryGetValue(itemType, out var v) && decimal.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? d : 0m;
        }

        /// <summary>What a field shows: the name of the object a lookup value names, else the value itself.</summary>
        public string DisplayValue(string value)
        {
            if (Guid.TryParse(value ?? "", out var id))
            {
                var obj = GetObject(id);
                if (obj != null) return obj.Name;
            }
            return value;
        }
    }
}

// Stand-in for the product's CB server (the real server is not rebuilt).
// Handlers of the job board (stored queries run from a query, result sets filtered by database partition), the password
// change of the settings helper and the entity records the entity helper saves and deletes. Each answer is computed
// from the store and the request.

using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class Handlers
    {
        // MesaUtilities.SearchOperatorType.Contains, LogicalOperator.All and ActiveObjects Active / Inactive
        private const int OperatorContains = 15, LogicalAll = 1, ActiveOnly = 0, InactiveOnly = 1;

        #region Stored queries and result sets

        /// <summary>
        /// Get_RunStoredQueryByQuery: [StoredQuery{ObjectType, Conditions[{Field{ObjectType, ItemType}, Operator, SearchValue}],
        /// LogicalOperator, ActiveStatusFilter}, offset] -> [resultsId, rowCount]: the objects of the type whose field values
        /// (displayed values: a lookup's name) contain the search values, all of them (LogicalOperator All) or any, among the
        /// active, inactive or all objects, by name. An operator other than Contains -> ErrorCode 1002.
        /// </summary>
        [WireMethod("Get_RunStoredQueryByQuery")]
        private JToken[] GetRunStoredQueryByQuery(RequestContext ctx)
        {
            if (!(ctx.Arg(0) is JObject query))
                throw new CBServerException(ErrorCodes.BadParameter, "Get_RunStoredQueryByQuery: parameter 0 is not a StoredQuery.");
            var objectType = (int?)query["ObjectType"] ?? 0;
            var all = ((int?)query["LogicalOperator"] ?? LogicalAll) == LogicalAll;
            var activeStatus = (int?)query["ActiveStatusFilter"] ?? ActiveOnly;
            var conditions = ((query["Conditions"] as JArray) ?? new JArray()).OfType<JObject>().ToList();
            foreach (var c in conditions.Where(c => ((int?)c["Operator"] ?? -1) != OperatorContains))
                throw new CBServerException(ErrorCodes.BadParameter, $"Get_RunStoredQueryByQuery: operator {c["Operator"]} is not handled.");

            lock (_store.SyncRoot)
            {
                var set = new StoredResultSet { Id = Guid.NewGuid(), ObjectType = objectType };
                set.ObjectIds = _store.Objects.Values
                    .Where(o => o.ObjectType == objectType
                                && (all ? conditions.All(c => Contains(o, c)) : conditions.Count == 0 || conditions.Any(c => Contains(o, c))))
                    .Where(o => activeStatus == ActiveOnly ? !_store.InactiveObjects.Contains(o.Id)
                        : activeStatus != InactiveOnly || _store.InactiveObjects.Contains(o.Id))
                    .OrderBy(o => o.Name ?? "", StringComparer.OrdinalIgnoreCase).ThenBy(o => o.Id)
                    .Select(o => o.Id).ToList();
                _store.ResultSets[set.Id] = set;
                return Reply(set.Id, set.ObjectIds.Count);
            }
        }

        private bool Contains(StoredObject obj, JObject condition)
        {
            var field = condition["Field"] as JObject;
            var (_, display) = _store.ResolveField(obj, $"{(int?)field?["ObjectType"] ?? obj.ObjectType}:{(int?)field?["ItemType"] ?? 0}");
            return (display ?? "").IndexOf((string)condition["SearchValue"] ?? "", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Crm_FilterResultsByPartition: [resultsId, partition] -> [new resultsId, rowCount]: the objects of the result set that are
        /// in that database partition (Store.Partitions). An unknown result set -> ErrorCode 3.
        /// </summary>
        [WireMethod("Crm_FilterResultsByPartition")]
        private JToken[] CrmFilterResultsByPartition(RequestContext ctx)
        {
            var resultsId = ctx.RequiredGuid(0);
            var partition = ctx.RequiredInt(1);
            lock (_store.SyncRoot)
            {
                var set = RequiredResultSet(resultsId);
                var filtered = new StoredResultSet { Id = Guid.NewGuid(), ObjectType = set.ObjectType };
                filtered.ObjectIds = set.ObjectIds.Where(id => _store.Partitions.TryGetValue(id, out var p) && p == partition).ToList();
                _store.ResultSets[filtered.Id] = filtered;
                return Reply(filtered.Id, filtered.ObjectIds.Count);
            }
        }

        private StoredResultSet RequiredResultSet(Guid resultsId) =>
            _store.ResultSets.TryGetValue(resultsId, out var set) ? set
                : throw new CBServerException(ErrorCodes.NotFound, $"Result set {resultsId} not found.");

        #endregion

        #region Password and entities

        /// <summary>
        /// Set_ChangePassword (Set): [Base64(SHA1(old password)), Base64(SHA1(new password))] -> []: the request's user gets the new
        /// password. A wrong old password or an empty new one -> ErrorCode 1 (validation).
        /// </summary>
        [WireMethod("Set_ChangePassword")]
        private JToken[] SetChangePassword(RequestContext ctx)
        {
            var oldHash = ctx.String(0) ?? "";
            var newHash = ctx.String(1) ?? "";
            lock (_store.SyncRoot)
            {
                var user = _store.Users.First(u => u.Id == ctx.Session.UserId);
                if (!string.Equals(user.PasswordHash ?? "", oldHash, StringComparison.Ordinal))
                    throw CBServerException.Validation(new[] { "The old password is not correct." });
                if (newHash.Length == 0)
                    throw CBServerException.Validation(new[] { "The new password is empty." });
                user.PasswordHash = newHash;
            }
            return Reply();
        }

        /// <summary>
        /// Set_SaveEntity (Set): [entity DTO ("__type":"Name:#Namespace", "id")] -> [the saved entity]: kept in Store.Records under
        /// its class; an id of 0 or less gets the next id of that class.
        /// </summary>
        [WireMethod("Set_SaveEntity")]
        private JToken[] SetSaveEntity(RequestContext ctx)
        {
            if (!(ctx.Arg(0) is JObject entity) || entity["__type"] == null)
                throw new CBServerException(ErrorCodes.BadParameter, "Set_SaveEntity: parameter 0 is not an entity.");
            var className = Wire.ClrNameFromTypeHint((string)entity["__type"]);
            var record = new JObject(entity.Properties().Where(p => p.Name != "__type"));
            lock (_store.SyncRoot)
            {
                var id = (int?)record["id"] ?? 0;
                if (id <= 0)
                {
                    id = _store.Records.TryGetValue(className, out var records) && records.Count > 0 ? records.Keys.Max() + 1 : 1;
                    record["id"] = id;
                }
                _store.SetRecord(className, id, record);
            }
            var saved = (JObject)entity.DeepClone();
            saved["id"] = record["id"];
            return Reply(saved);
        }

        /// <summary>Set_DeleteEntityById (Set): [assembly-qualified class name, id] -> []; an unknown record -> ErrorCode 3.</summary>
        [WireMethod("Set_DeleteEntityById")]
        private JToken[] SetDeleteEntityById(RequestContext ctx)
        {
            var (name, ns) = Wire.SplitTypeName(ctx.String(0) ?? "");
            var className = string.IsNullOrEmpty(ns) ? name : ns + "." + name;
            var id = ctx.RequiredInt(1);
            lock (_store.SyncRoot)
            {
                if (!_store.Records.TryGetValue(className, out var records) || !records.Remove(id))
                    throw new CBServerException(ErrorCodes.NotFound, $"Set_DeleteEntityById: no {className} {id}.");
            }
            return Reply();
        }

        #endregion
    }
}

// Stand-in for the product's CB server (the real server is not rebuilt).
// Handlers of the invoice requests of BillingHelper: prebill previews built from the unbilled billing entries of a result set's
// billables, the possible payoff of a prebill from its billable's unapplied payments, a matter's latest bill, whether a bill takes
// payments, field information, lookup values, one field set on a whole result set, and many-to-many links (tax group members).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class Handlers
    {
        #region Prebill previews

        /// <summary>
        /// Run_GeneratePrebillPreview: [resultsId of billables, additionalFields (line item columns by item type), moreFieldIds (line item
        /// columns by field id), BillingSettings] -> [previewId]: one preview (an InvoiceModel kept in Store.PrebillPreviews) of the unbilled
        /// billing entries (type 32 with no invoice in field 3230) whose parent is one of the billables, for the first billable of the set:
        /// not posted, issued today, its balance the total of the billable lines, its trust accounts (a new bill asks for no replenishment), and
        /// AutoApplyPayments / AutoApplyCredits the billable's setting Invoice/AutoApplyPayments (.../AutoApplyCredits), else server
        /// setting Invoice_AutoApplyPayments (...). A result set with no known object -> ErrorCode 3.
        /// </summary>
        [WireMethod("Run_GeneratePrebillPreview")]
        private JToken[] RunGeneratePrebillPreview(RequestContext ctx)
        {
            var billables = _store.GetResultSet(ctx.RequiredGuid(0)).Select(_store.GetObject).Where(o => o != null).ToList();
            if (billables.Count == 0)
                throw new CBServerException(ErrorCodes.NotFound, "Run_GeneratePrebillPreview: the result set holds no known object.");
            var ids = new HashSet<Guid>(billables.Select(b => b.Id));
            var columns = LineItemColumns(ctx, 1);
            var lines = _store.GetObjects(32).Where(e => e.ParentId.HasValue && ids.Contains(e.ParentId.Value) && string.IsNullOrEmpty(Value(e, EntryInvoice)))
                .Select(e => LineItemDto(e, Guid.Empty, columns)).ToList();

            var billable = billables[0];
            var previewId = Guid.NewGuid();
            var preview = Wire.Dto("InvoiceModel", "MesaUtilities.InvoiceModels",
                ("InvoiceId", previewId),
                ("Case", billable.Id),
                ("Casename", billable.Name),
                ("IsPosted", false),
                ("IssueDate", DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                ("Balance", lines.Where(l => !(bool)l["IsNonBillable"]).Sum(l => (decimal)l["Total"])),
                ("AutoApplyPayments", PrebillAutoApply(billable, "AutoApplyPayments")),
                ("AutoApplyCredits", PrebillAutoApply(billable, "AutoApplyCredits")),
                ("TrustAccounts", InvoiceTrustRows(billable.Id, previewId, true, false)),
                ("LineItems", lines));
            lock (_store.SyncRoot)
            {
                _store.PrebillPreviews[previewId] = preview;
            }
            return Reply(previewId);
        }

        private bool PrebillAutoApply(StoredObject billable, string key) => ParseBool(_store.GetObjectThenSystemSetting(billable.Id, "Invoice", key), false);

        /// <summary>Get_RetrievePrebillPreview: [previewId] -> [InvoiceModel of the preview]; an unknown preview -> ErrorCode 3.</summary>
        [WireMethod("Get_RetrievePrebillPreview")]
        private JToken[] GetRetrievePrebillPreview(RequestContext ctx)
        {
            var previewId = ctx.RequiredGuid(0);
            lock (_store.SyncRoot)
            {
                if (!_store.PrebillPreviews.TryGetValue(previewId, out var preview))
                    throw new CBServerException(ErrorCodes.NotFound, $"Prebill preview {previewId} not found.");
                return Reply(preview.DeepClone());
            }
        }

        /// <summary>
        /// Get_GeneratePossiblePrebillPayoff: [invoiceId (a bill or a prebill preview), issueDate, balance, accountIds] -> [InvoiceModel with
        /// PossiblePaymentRecords and PossibleCreditRecords]: the unapplied balances of the payments (type 48) of the bill's billable (their
        /// parent) received by the issue date (and, when accountIds are given, into one of those accounts), oldest first, applied until the
        /// balance is paid off; a payment of type "Credit" is a credit. Nothing is saved. A bill with no billable -> ErrorCode 3.
        /// </summary>
        [WireMethod("Get_GeneratePossiblePrebillPayoff")]
        private JToken[] GetGeneratePossiblePrebillPayoff(RequestContext ctx)
        {
            var invoiceId = ctx.RequiredGuid(0);
            var issued = ParseDate(ctx.String(1)) ?? DateTime.Today;
            var left = ctx.Arg(2) == null ? 0m : (decimal)ctx.Arg(2);
            var accounts = Ints(ctx.Arg(3));
            var billable = InvoiceBillableOf(invoiceId) ?? throw new CBServerException(ErrorCodes.NotFound, $"Bill {invoiceId} has no billable.");

            var payments = new JArray();
            var credits = new JArray();
            var open = _store.GetObjects(48)
                .Where(p => p.ParentId == billable && _store.Amount(p, PaymentUnappliedBalance) > 0
                            && (accounts.Count == 0 || accounts.Contains(int.TryParse(Value(p, PaymentAccount), out var a) ? a : -1)))
                .Select(p => new { p, date = ParseDate(Value(p, PaymentDate)) ?? DateTime.MinValue })
                .Where(x => x.date.Date <= issued.Date)
                .OrderBy(x => x.date);
            foreach (var x in open)
            {
                if (left <= 0) break;
                var amount = Math.Min(left, _store.Amount(x.p, PaymentUnappliedBalance));
                var isCredit = string.Equals(Value(x.p, PaymentType), "Credit", StringComparison.OrdinalIgnoreCase);
                left -= amount;
                (isCredit ? credits : payments).Add(Wire.Dto("PaymentCreditModel", "MesaUtilities.InvoiceModels",
                    ("PaymentId", x.p.Id), ("InvoiceId", invoiceId), ("Amount", amount), ("IsCredit", isCredit), ("ShouldPrint", true)));
            }
            return Reply(Wire.Dto("InvoiceModel", "MesaUtilities.InvoiceModels",
                ("InvoiceId", invoiceId), ("PossiblePaymentRecords", payments), ("PossibleCreditRecords", credits)));
        }

        // the billable of a prebill preview (its Case) or of a bill (its InvoiceBillableLookup field, default 1000151)
        private Guid? InvoiceBillableOf(Guid invoiceId)
        {
            lock (_store.SyncRoot)
            {
                if (_store.PrebillPreviews.TryGetValue(invoiceId, out var preview)) return Guid.Parse((string)preview["Case"]);
            }
            return _store.GetLinkedObject(_store.GetObject(invoiceId), BillableLookup)?.Id;
        }

        #endregion

        #region Bills of a matter

        /// <summary>
        /// Get_GetLatestInvoiceForMatter: [matterId, getLatestPostedInvoice] -> [id of the matter's bill (InvoiceBillableLookup, default
        /// 1000151) with the latest issue date, the posted ones only when asked; the empty Guid when there is none].
        /// </summary>
        [WireMethod("Get_GetLatestInvoiceForMatter")]
        private JToken[] GetGetLatestInvoiceForMatter(RequestContext ctx)
        {
            var postedOnly = ctx.Bool(1);
            var latest = BillsOf(ctx.RequiredGuid(0)).Where(o => !postedOnly || ParseBool(Value(o, InvoiceIsPosted), false))
                .OrderByDescending(o => ParseDate(Value(o, InvoiceIssueDate)) ?? DateTime.MinValue)
                .FirstOrDefault();
            return Reply(latest?.Id ?? Guid.Empty);
        }

        /// <summary>
        /// Get_ValidateInvoiceForAllocation: [invoiceId] -> [valid, message]: payments may be allocated to a posted bill (type 30) with an open
        /// balance, by a user who is an admin or holds the ManageBilling permission; otherwise false and the reason.
        /// </summary>
        [WireMethod("Get_ValidateInvoiceForAllocation")]
        private JToken[] GetValidateInvoiceForAllocation(RequestContext ctx)
        {
            var bill = _store.GetObject(ctx.RequiredGuid(0));
            var user = _store.FindUser(ctx.Session?.UserId ?? Guid.Empty);
            if (user == null || !(user.IsAdmin || _store.HasPermission(user.Id, Array.IndexOf(CBStore.PermissionNames, "ManageBilling"))))
                return Reply(false, "You do not have permission to allocate payments.");
            if (bill == null || bill.ObjectType != 30) return Reply(false, "The bill was not found.");
            if (!ParseBool(Value(bill, InvoiceIsPosted), false)) return Reply(false, "Payments cannot be allocated to a bill that is not posted.");
            if (_store.Amount(bill, InvoiceBalance) <= 0) return Reply(false, "The bill has no balance to allocate payments to.");
            return Reply(true, "");
        }

        #endregion

        #region Fields, lookups and links

        /// <summary>
        /// Get_GetFieldInformationByType: [[{Key: objectType, Value: itemType}]] -> [CBFieldData[]] of the fields that the object types define
        /// (FieldID "objectType:itemType", ItemType, DataType (default "String"), LookupType); unknown fields are left out.
        /// </summary>
        [WireMethod("Get_GetFieldInformationByType")]
        private JToken[] GetGetFieldInformationByType(RequestContext ctx)
        {
            var fields = new JArray();
            foreach (var pair in (ctx.Arg(0) as JArray ?? new JArray()).OfType<JObject>())
            {
                if (!int.TryParse((string)pair["Key"], out var objectType) || !int.TryParse((string)pair["Value"], out var itemType)) continue;
                var field = _store.GetObjectType(objectType)?.Fields.FirstOrDefault(f => f.ItemType == itemType);
                if (field == null) continue;
                fields.Add(Wire.Dto("CBFieldData", "MesaUtilities", ("FieldID", objectType + ":" + itemType), ("ItemType", itemType),
                    ("DataType", field.DataType ?? "String"), ("LookupType", field.LookupType)));
            }
            return Reply(fields);
        }

        /// <summary>Get_GetLookupValue: [objectId, itemType] -> [NameGuidType{GuidId, Name, Type} of the object the lookup field links to, or null].</summary>
        [WireMethod("Get_GetLookupValue")]
        private JToken[] GetGetLookupValue(RequestContext ctx)
        {
            var objectId = ctx.Guid(0);
            var linked = _store.GetLinkedObject(objectId.HasValue ? _store.GetObject(objectId.Value) : null, ctx.RequiredInt(1));
            return Reply(linked == null ? null : Wire.Dto("NameGuidType", "MesaUtilities", ("GuidId", linked.Id), ("Name", linked.Name), ("Type", linked.ObjectType)));
        }

        /// <summary>
        /// Set_ReplaceMultipleFields: [resultsId, rowCount, objectType, parentFieldType, itemType, value, universalDateTime] -> []: the field
        /// of each object of that type among the first rowCount of the result set (or, with a parentFieldType, of the object that lookup field
        /// links to) gets the value; an empty value clears it. universalDateTime is not used.
        /// </summary>
        [WireMethod("Set_ReplaceMultipleFields")]
        private JToken[] SetReplaceMultipleFields(RequestContext ctx)
        {
            var rowCount = ctx.Int(1) ?? 0;
            var objectType = ctx.RequiredInt(2);
            var parentField = ctx.Int(3) ?? 0;
            var change = new Dictionary<int, string> { { ctx.RequiredInt(4), string.IsNullOrEmpty(ctx.String(5)) ? null : ctx.String(5) } };
            foreach (var obj in _store.GetResultSet(ctx.RequiredGuid(0)).Take(rowCount > 0 ? rowCount : int.MaxValue).Select(_store.GetObject)
                         .Where(o => o != null && o.ObjectType == objectType))
            {
                var target = parentField > 0 ? _store.GetLinkedObject(obj, parentField) : obj;
                if (target != null) _store.Put(target.ObjectType, target.Id, change);
            }
            return Reply();
        }

        /// <summary>
        /// Set_MesaObjectRelateManyToMany (LinkObjects): [mainObjectId, "id,id,...", link] -> []: linking makes each object a child of the main
        /// object (so a tax item joins a tax group, as Get_GetTaxGroupMembers reads); unlinking frees those whose parent it is. An empty main
        /// object links nothing.
        /// </summary>
        [WireMethod("Set_MesaObjectRelateManyToMany")]
        private JToken[] SetMesaObjectRelateManyToMany(RequestContext ctx)
        {
            var main = ctx.Guid(0);
            var link = ctx.Bool(2);
            var mainType = main.HasValue ? _store.GetObject(main.Value)?.ObjectType ?? 0 : 0;
            lock (_store.SyncRoot)
            {
                foreach (var part in (ctx.String(1) ?? "").Split(','))
                {
                    if (!Guid.TryParse(part.Trim(), out var id) || !_store.Objects.TryGetValue(id, out var obj)) continue;
                    if (link && main.HasValue)
                    {
                        obj.ParentId = main;
                        obj.ParentType = mainType;
                    }
                    else if (!link && main.HasValue && obj.ParentId == main)
                    {
                        obj.ParentId = null;
                        obj.ParentType = 0;
                    }
                }
            }
            return Reply();
        }

        #endregion
    }
}

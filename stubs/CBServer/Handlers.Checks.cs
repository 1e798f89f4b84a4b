// Stand-in for the product's CB server (the real server is not rebuilt).
// Handlers of the requests that writing and voiding checks send (BillingHelper.WriteCheck, VoidCheckRecord): the check read back with
// what it is linked to, its line items, the refund it paid, a bank account's type and the user's rights on it, deleting objects,
// unlinking line items and figuring their totals anew. A check is an object of type 61 (fields of MesaUtilities' Check.Variable);
// its line items are the billing entries (32) whose field 3261 names it. Every answer is computed from the store.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class Handlers
    {
        // checks (61)
        private const int ChkDate = 6101, ChkAmount = 6102, ChkNumber = 6103, ChkBankAccount = 6104, ChkAddress = 6105, ChkPayableTo = 6106, ChkVoided = 6108, ChkToBePrinted = 6112;
        private const int ChkClient = 6155, ChkVendor = 6156, ChkVendorPayment = 6157, ChkTrustTransfer = 6158, ChkTrustTransaction = 6159, ChkRefund = 6160, ChkVoidOf = 6161;
        // billing entries: the check they were written on, account
        private const int ChkEntryCheck = 3261, ChkEntryAccount = 3280;
        // refunds (51) and their distributions (52)
        private const int ChkRefundAmount = 5101, ChkRefundDate = 5102, ChkRefundCompany = 5103, ChkRefundType = 5105, ChkRefundReference = 5106, ChkRefundAccount = 5107, ChkRefundReversalOf = 5113;
        private const int ChkRefundDistAmount = 5204, ChkRefundDistRefund = 5251, ChkRefundDistUnallocated = 5252;

        // MesaUtilities.TrustTransactionTypes by value (0, 1, ...): the descriptions a trust transaction's type (field 3506) is saved as
        private static readonly string[] CheckTrustTransactionTypes =
        {
            "Deposit", "Disburse Funds", "Refund", "Transfer", "Apply Payment To Invoice", "Pay To Account", "Reversal of Pay To Account",
            "Reversal of Apply To Invoice", "Reversal of Deposit", "Reversal of Disburse Funds", "Reversal of Refund", "Reversal of Transfer"
        };

        #region Checks

        /// <summary>
        /// Get_GetCheckObject: [checkId, includeVoided] -> [CheckObjectModel]: date, number, amount, bank account, memo, payee (vendor or client,
        /// else its trust transaction's contact; shown as the payable-to name), the object it pays (linked: vendor bill payment 57, refund 51,
        /// trust bank transfer 72 or trust transaction 35, whose trust account makes it a trust or retainer check; else an operating one), whether
        /// it has line items, the distributions of its vendor bill payment, and its void state (a voided check names its void check, a void check
        /// the one it voids).
        /// Null when there is no such check, or when it is voided and includeVoided is false.
        /// </summary>
        [WireMethod("Get_GetCheckObject")]
        private JToken[] GetGetCheckObject(RequestContext ctx)
        {
            var check = _store.GetObject(ctx.RequiredGuid(0));
            var voided = check != null && FieldFlag(check, ChkVoided);
            if (check == null || check.ObjectType != 61 || (voided && !ctx.Bool(1))) return Reply((object)null);

            var linkField = new[] { ChkVendorPayment, ChkRefund, ChkTrustTransfer, ChkTrustTransaction }.FirstOrDefault(f => GuidOfField(check, f) != Guid.Empty);
            var linked = linkField == 0 ? null : _store.GetObject(GuidOfField(check, linkField));
            var transaction = _store.GetLinkedObject(check, ChkTrustTransaction);
            StoredTrustAccount trust;
            lock (_store.SyncRoot) trust = transaction == null ? null : _store.TrustAccounts.FirstOrDefault(a => a.Id.ToString(CultureInfo.InvariantCulture) == Value(transaction, TransactionTrustAccount));
            var payee = _store.GetLinkedObject(check, ChkVendor) ?? _store.GetLinkedObject(check, ChkClient) ?? _store.GetLinkedObject(transaction, TransactionContact);
            var voidLink = GuidOfField(check, ChkVoidOf);

            return Reply(Wire.Dto("CheckObjectModel", "MesaUtilities",
                ("CheckGuid", check.Id),
                ("CheckType", transaction == null ? "operatingAccount" : trust != null && trust.IsRetainer ? "retainerAccount" : "trustAccount"),
                ("MatterId", GuidOfField(transaction, TransactionMatter)),
                ("TrustId", trust?.Id.ToString(CultureInfo.InvariantCulture)),
                ("TrustTransactionId", transaction?.Id),
                ("TrustTransactionType", transaction == null ? -1 : Array.IndexOf(CheckTrustTransactionTypes, Value(transaction, 3506))),
                ("LinkedObjectId", linked?.Id),
                ("LinkedObjectType", linked?.ObjectType),
                ("Payee", Wire.Dto("CBKeyValuePair", "MesaUtilities", ("Key", payee?.Id.ToString()), ("Value", Value(check, ChkPayableTo) ?? payee?.Name))),
                ("PayeeObjectType", payee?.ObjectType ?? 0),
                ("CheckDate", Value(check, ChkDate)),
                ("CheckNumber", Value(check, ChkNumber)),
                ("Amount", _store.Amount(check, ChkAmount)),
                ("AccountId", (int)FieldNumber(check, ChkBankAccount)),
                ("Address", Value(check, ChkAddress)),
                ("Memo", Value(check, Description)),
                ("ToBePrinted", FieldFlag(check, ChkToBePrinted)),
                ("UsesLineItems", _store.Find(32, ChkEntryCheck, check.Id.ToString()).Count > 0),
                ("Distributions", linked == null || linked.ObjectType != 57 ? new List<JObject>()
                    : _store.Find(59, VendorDistPayment, linked.Id.ToString()).Select(VendorDistributionDto).ToList()),
                ("Voided", voided),
                ("VoidOf", voided ? Guid.Empty : voidLink),
                ("VoidCheckGuid", voided ? voidLink : Guid.Empty)));
        }

        /// <summary>
        /// Get_GetCheckBaseLineItems: [checkId] -> [LineItemModel[]]: the check's line items (billing entries whose field 3261 names it), each
        /// with its entered fields as grid fields marked changed (what a copy of the line saves; not its links to bills and check, nor its total).
        /// </summary>
        [WireMethod("Get_GetCheckBaseLineItems")]
        private JToken[] GetGetCheckBaseLineItems(RequestContext ctx)
        {
            var checkId = ctx.RequiredGuid(0);
            var lines = new JArray();
            foreach (var entry in _store.Find(32, ChkEntryCheck, checkId.ToString()))
            {
                var dto = LineItemDto(entry, GuidOfField(entry, EntryInvoice), new List<string>());
                dto["CheckId"] = checkId.ToString();
                dto["ActualPrice"] = FieldNumber(entry, EntryActualPrice);
                dto["AccountId"] = string.IsNullOrEmpty(Value(entry, ChkEntryAccount)) ? JValue.CreateNull() : new JValue((int)FieldNumber(entry, ChkEntryAccount));
                List<KeyValuePair<int, string>> values;
                lock (_store.SyncRoot) values = entry.Values.Where(v => !new[] { EntryInvoice, EntryVendorBill, ChkEntryCheck, EntryTotal }.Contains(v.Key)).ToList();
                dto["GridFields"] = new JArray(values.Select(v => (JToken)Wire.Dto("LineItemGridField", "MesaUtilities.InvoiceModels", ("ItemType", v.Key), ("Value", v.Value), ("ValueChanged", true))));
                lines.Add(dto);
            }
            return Reply(lines);
        }

        /// <summary>Get_GetAccountType: [accountId] -> [AccountTypeModel{AccountTypeId}] of the account (1 operating bank). An unknown account -> ErrorCode 3.</summary>
        [WireMethod("Get_GetAccountType")]
        private JToken[] GetGetAccountType(RequestContext ctx)
        {
            var id = ctx.RequiredInt(0);
            var account = _store.GetAccount(id);
            if (account == null) throw new CBServerException(ErrorCodes.NotFound, $"Account {id} not found.");
            return Reply(Wire.Dto("AccountTypeModel", "MesaUtilities", ("AccountTypeId", account.AccountTypeId)));
        }

        private bool IsOperatingAccount(int accountId)
        {
            return _store.GetAccount(accountId)?.AccountTypeId == 1;
        }

        /// <summary>
        /// Get_BankAccountSecurityRightsForUser: [bankAccountId] -> [BankAccountSecuritySettings{Deposits, Disbursements}]: the levels recorded
        /// for the session's user on that account (Store.BankAccountRights); a user with none recorded there is an editor of both.
        /// </summary>
        [WireMethod("Get_BankAccountSecurityRightsForUser")]
        private JToken[] GetBankAccountSecurityRightsForUser(RequestContext ctx)
        {
            var accountId = ctx.RequiredInt(0);
            StoredBankAccountRights rights;
            lock (_store.SyncRoot) rights = _store.BankAccountRights.FirstOrDefault(r => r.AccountId == accountId && r.UserId == ctx.Session?.UserId);
            return Reply(Wire.Dto("BankAccountSecuritySettings", "MesaUtilities", ("Deposits", rights?.Deposits ?? 2), ("Disbursements", rights?.Disbursements ?? 2)));
        }

        #endregion

        #region Refunds

        /// <summary>
        /// Get_GetRefund: [refundId, billableObjectField] -> [Refund]: amount, date, type, reference, notes, account, client (field 5103), the
        /// billable its field billableObjectField names, the check written for it (field 6160 of a check), what it reverses, and its
        /// distributions (type 52) with the unallocated payments they drew on. An unknown refund -> ErrorCode 3.
        /// </summary>
        [WireMethod("Get_GetRefund")]
        private JToken[] GetGetRefund(RequestContext ctx)
        {
            var id = ctx.Guid(0);
            var refund = id.HasValue ? _store.GetObject(id.Value) : null;
            if (refund == null || refund.ObjectType != 51) throw new CBServerException(ErrorCodes.NotFound, $"Refund {id} not found.");
            var billableField = ctx.Int(1) ?? 0;
            var billable = billableField > 0 ? _store.GetLinkedObject(refund, billableField) : null;
            var client = _store.GetLinkedObject(refund, ChkRefundCompany);
            var account = (int)FieldNumber(refund, ChkRefundAccount);
            var dists = _store.Find(52, ChkRefundDistRefund, refund.Id.ToString());
            return Reply(Wire.Dto("Refund", "MesaUtilities",
                ("RefundId", refund.Id), ("RefundName", refund.Name), ("RefundDate", ParseDate(Value(refund, ChkRefundDate)) ?? DateTime.MinValue),
                ("Notes", Value(refund, Description)), ("RefundAmount", _store.Amount(refund, ChkRefundAmount)), ("RefundType", Value(refund, ChkRefundType)),
                ("ReferenceNumber", Value(refund, ChkRefundReference)), ("AccountId", account), ("HasBankAccount", IsOperatingAccount(account)),
                ("ClientId", client?.Id ?? Guid.Empty), ("ClientName", client?.Name), ("BillableObjectId", billable?.Id ?? Guid.Empty), ("BillableObjectName", billable?.Name),
                ("CheckId", _store.Find(61, ChkRefund, refund.Id.ToString()).Select(c => c.Id).FirstOrDefault()),
                ("ReversalOf", GuidOfField(refund, ChkRefundReversalOf)),
                ("Distributions", dists.Select(d => Wire.Dto("RefundDistribution", "MesaUtilities",
                    ("Id", d.Id), ("Amount", _store.Amount(d, ChkRefundDistAmount)), ("UnallocatedId", (int)FieldNumber(d, ChkRefundDistUnallocated)))).ToList()),
                ("Payments", dists.Select(d => (int)FieldNumber(d, ChkRefundDistUnallocated)).Distinct()
                    .Select(u => Wire.Dto("RefundPayment", "MesaUtilities", ("UnallocatedId", u))).ToList())));
        }

        #endregion

        #region Deleting, unlinking and figuring line items anew

        /// <summary>
        /// Set_MesaObjectDelete: [objectId, confirmedDelete, onlyValidate] -> [message]: the object is removed (a vendor bill payment
        /// distribution's bill is figured anew) and the message is empty; unconfirmed or onlyValidate, nothing is removed and the message
        /// names what would be. An unknown object -> ErrorCode 3.
        /// </summary>
        [WireMethod("Set_MesaObjectDelete")]
        private JToken[] SetMesaObjectDelete(RequestContext ctx)
        {
            return Reply(DeleteCheckAreaObjects(new List<Guid> { ctx.RequiredGuid(0) }, ctx.Bool(1, true) && !ctx.Bool(2)));
        }

        /// <summary>
        /// Set_MesaObjectDeleteMultiple: ["id,id,...", confirmedDelete, isDeleteBackground] -> [message]: each object removed as
        /// Set_MesaObjectDelete does (in the background or not alike). An unknown object -> ErrorCode 3, and none is removed.
        /// </summary>
        [WireMethod("Set_MesaObjectDeleteMultiple")]
        private JToken[] SetMesaObjectDeleteMultiple(RequestContext ctx)
        {
            var ids = (ctx.String(0) ?? "").Split(',').Where(s => !string.IsNullOrWhiteSpace(s))
                .Select(s => Guid.TryParse(s.Trim(), out var g) ? g : throw new CBServerException(ErrorCodes.BadParameter, "Set_MesaObjectDeleteMultiple: not a Guid: " + s)).ToList();
            return Reply(DeleteCheckAreaObjects(ids, ctx.Bool(1, true)));
        }

        private string DeleteCheckAreaObjects(List<Guid> ids, bool delete)
        {
            var objects = ids.Select(id => _store.GetObject(id) ?? throw new CBServerException(ErrorCodes.NotFound, $"Object {id} not found.")).ToList();
            if (!delete) return "To be deleted: " + string.Join(", ", objects.Select(o => (_store.GetObjectType(o.ObjectType)?.Name ?? "object " + o.ObjectType) + " " + (o.Name ?? o.Id.ToString()))) + ".";
            lock (_store.SyncRoot)
            {
                foreach (var o in objects) _store.Objects.Remove(o.Id);
            }
            foreach (var dist in objects.Where(o => o.ObjectType == 59)) RefigureVendorBill(Value(dist, VendorDistBill));
            return "";
        }

        /// <summary>
        /// Set_MesaObjectRelateResultToMany: [resultsId, objectsToLink, link, isDuplicateCheck] -> []: each object of the result set is
        /// unlinked from each object named (its only caller unlinks): any lookup field of the object naming it is cleared (a line item
        /// unlinked from its check). No object named -> ErrorCode 1002.
        /// </summary>
        [WireMethod("Set_MesaObjectRelateResultToMany")]
        private JToken[] SetMesaObjectRelateResultToMany(RequestContext ctx)
        {
            var objects = _store.GetResultSet(ctx.RequiredGuid(0));
            var targets = Guids(ctx.Arg(1));
            if (targets.Count == 0) throw new CBServerException(ErrorCodes.BadParameter, "Set_MesaObjectRelateResultToMany: no object to link.");
            lock (_store.SyncRoot)
            {
                foreach (var id in objects.Where(_store.Objects.ContainsKey))
                {
                    foreach (var target in targets)
                    {
                        var values = _store.Objects[id].Values;
                        foreach (var key in values.Where(v => string.Equals(v.Value, target.ToString(), StringComparison.OrdinalIgnoreCase)).Select(v => v.Key).ToList()) values.Remove(key);
                    }
                }
            }
            return Reply();
        }

        /// <summary>
        /// Set_UpdateBillingTablesByResultSet: [resultsId, objectType] -> []: each billing entry (32) of the result set gets its total
        /// (field 3251) figured anew, quantity x price rounded to cents plus the adjustment, and the vendor bill it is on its balance.
        /// </summary>
        [WireMethod("Set_UpdateBillingTablesByResultSet")]
        private JToken[] SetUpdateBillingTablesByResultSet(RequestContext ctx)
        {
            if (ctx.RequiredInt(1) != 32) return Reply();
            var entries = _store.GetResultSet(ctx.RequiredGuid(0)).Select(_store.GetObject).Where(o => o != null && o.ObjectType == 32).ToList();
            foreach (var e in entries)
            {
                _store.Put(32, e.Id, new Dictionary<int, string> { { EntryTotal, Money(ComputedEntryTotal(e)) } });
            }
            foreach (var bill in entries.Select(e => Value(e, EntryVendorBill)).Where(b => !string.IsNullOrEmpty(b)).Distinct()) RefigureVendorBill(bill);
            return Reply();
        }

        #endregion
    }
}

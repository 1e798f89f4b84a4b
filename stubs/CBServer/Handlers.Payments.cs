// Stand-in for the product's CB server (the real server is not rebuilt).
// Handlers of the online-payment requests (OnlinePaymentProcessor): object settings, object type names, trust accounts with
// the replenishment a bill asks for, a billable's AR balance and open bills, the bills of a consolidated bill, saved entities, processor transaction tracking, and what a saved payment
// applies to its bills. Every answer is computed from the store and the request.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class Handlers
    {
        private const int PaymentDate = 4802, PaymentApplied = 4851;

        #region Object settings

        /// <summary>
        /// Get_GetObjectSettings: [assembly-qualified name of the settings class T, objectId, lookupFields] -> [T as a DTO]: the system's
        /// members (Store.SettingsObjects) overlaid by those kept for the objects the lookup fields lead to from the object, one after
        /// the other, and then by the object's own (Store.ObjectSettingsObjects): the nearest object's setting wins.
        /// </summary>
        [WireMethod("Get_GetObjectSettings")]
        private JToken[] GetGetObjectSettings(RequestContext ctx)
        {
            var (name, ns) = Wire.SplitTypeName(ctx.String(0) ?? throw new CBServerException(ErrorCodes.BadParameter, "Get_GetObjectSettings: the settings type name is missing."));
            var key = string.IsNullOrEmpty(ns) ? name : ns + "." + name;
            var objectId = ctx.Guid(1);
            var chain = new List<StoredObject>();
            var current = objectId.HasValue ? _store.GetObject(objectId.Value) : null;
            if (current != null) chain.Add(current);
            foreach (var field in Ints(ctx.Arg(2)))
            {
                current = _store.GetLinkedObject(current, field);
                if (current == null) break;
                chain.Add(current);
            }

            var members = new JObject();
            var merge = new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace };
            lock (_store.SyncRoot)
            {
                if (_store.SettingsObjects.TryGetValue(key, out var system)) members.Merge(system, merge);
                foreach (var obj in Enumerable.Reverse(chain))
                {
                    if (_store.ObjectSettingsObjects.TryGetValue(obj.Id + "/" + key, out var own)) members.Merge(own, merge);
                }
            }
            var dto = Wire.Dto(name, ns);
            foreach (var p in members.Properties()) dto.Add(p.Name, p.Value.DeepClone());
            return Reply(dto);
        }

        /// <summary>Get_GetObjectSetting: [objectId, key, subKey] -> [the object's value or null].</summary>
        [WireMethod("Get_GetObjectSetting")]
        private JToken[] GetGetObjectSetting(RequestContext ctx)
        {
            return Reply(_store.GetObjectSetting(ctx.Guid(0), ctx.String(1), ctx.String(2)));
        }

        /// <summary>Get_GetObjectThenSystemSetting: [objectId, key, subKey] -> [the object's value, else server setting "key_subKey", else null].</summary>
        [WireMethod("Get_GetObjectThenSystemSetting")]
        private JToken[] GetGetObjectThenSystemSetting(RequestContext ctx)
        {
            return Reply(_store.GetObjectThenSystemSetting(ctx.Guid(0), ctx.String(1), ctx.String(2)));
        }

        /// <summary>
        /// Get_GetStoredAccountSetting: [objectId, DefaultAccountSettings (number)] -> [account id]: the object's setting
        /// "DefaultAccountSettings"/number, else server setting "DefaultAccountSettings_number", else 0.
        /// </summary>
        [WireMethod("Get_GetStoredAccountSetting")]
        private JToken[] GetGetStoredAccountSetting(RequestContext ctx)
        {
            var value = _store.GetObjectThenSystemSetting(ctx.Guid(0), "DefaultAccountSettings", ctx.RequiredInt(1).ToString(CultureInfo.InvariantCulture));
            return Reply(int.TryParse(value, out var id) ? id : 0);
        }

        #endregion

        #region Trust, balances and saved payments

        /// <summary>
        /// Get_GetTrustAccountsWithCalculatedBal: [billableId, invoiceId, allAccounts, onlyTrust] -> [InvoiceTrustModel[]]: all trust
        /// accounts, or (allAccounts false) the trust ones (onlyTrust) or the retainer ones, each with the replenishment the bill asks
        /// for in it less what the billable put there since the bill's issue date (deposits less what was drawn).
        /// </summary>
        [WireMethod("Get_GetTrustAccountsWithCalculatedBal")]
        private JToken[] GetGetTrustAccountsWithCalculatedBal(RequestContext ctx)
        {
            return Reply(InvoiceTrustRows(ctx.Guid(0), ctx.Guid(1), ctx.Bool(2, true), ctx.Bool(3)));
        }

        // The trust accounts (all, or the trust ones (onlyTrust) or the retainer ones) as InvoiceTrustModel, each with the replenishment
        // the bill asks for in it less what the billable put there since the bill's issue date (deposits less what was drawn)
        private List<JObject> InvoiceTrustRows(Guid? billable, Guid? invoiceId, bool all, bool onlyTrust)
        {
            var invoice = invoiceId.HasValue ? _store.GetObject(invoiceId.Value) : null;
            var since = ParseDate(invoice == null ? null : Value(invoice, InvoiceIssueDate)) ?? DateTime.MinValue;
            var deposits = billable.HasValue
                ? _store.Find(35, TransactionMatter, billable.Value.ToString()).Where(t => (ParseDate(Value(t, TransactionDate)) ?? DateTime.MinValue) >= since).ToList()
                : new List<StoredObject>();

            var rows = new List<JObject>();
            lock (_store.SyncRoot)
            {
                foreach (var a in _store.TrustAccounts.Where(a => all || a.IsRetainer != onlyTrust))
                {
                    var asked = _store.TrustReplenishments.Where(r => r.InvoiceId == invoiceId && r.TrustAccountId == a.Id).Sum(r => r.Amount);
                    var deposited = deposits.Where(t => Value(t, TransactionTrustAccount) == a.Id.ToString(CultureInfo.InvariantCulture)).Sum(t => _store.Amount(t, TransactionCredit) - _store.Amount(t, TransactionDebit));
                    rows.Add(Wire.Dto("InvoiceTrustModel", "MesaUtilities.InvoiceModels", ("TrustAccountId", a.Id), ("IsRetainer", a.IsRetainer),
                        ("IsDefault", a.IsDefault), ("TrustReplenishmentRequired", Math.Max(0m, asked - deposited))));
                }
            }
            return rows;
        }

        /// <summary>Get_GetBillableArBalance: [billableId] -> [the balances of its bills (InvoiceBillableLookup, default 1000151) added up].</summary>
        [WireMethod("Get_GetBillableArBalance")]
        private JToken[] GetGetBillableArBalance(RequestContext ctx)
        {
            return Reply(BillsOf(ctx.RequiredGuid(0)).Sum(o => _store.Amount(o, InvoiceBalance)));
        }

        /// <summary>
        /// Get_GetNewPayment: [billableId, isCredit] -> [PaymentCredit{BillableObjectId, Invoices}]: a new payment of the billable with
        /// its bills that have a balance, oldest first.
        /// </summary>
        [WireMethod("Get_GetNewPayment")]
        private JToken[] GetGetNewPayment(RequestContext ctx)
        {
            var billable = ctx.RequiredGuid(0);
            var invoices = BillsOf(billable).Where(o => _store.Amount(o, InvoiceBalance) > 0)
                .Select(o => new { o, date = ParseDate(Value(o, InvoiceIssueDate)) ?? DateTime.MinValue })
                .OrderBy(x => x.date)
                .Select(x => (JToken)Wire.Dto("PaymentInvoice", "MesaUtilities", ("Id", x.o.Id), ("IssueDate", x.date),
                    ("AmountBalance", _store.Amount(x.o, InvoiceBalance)), ("IsPosted", ParseBool(Value(x.o, InvoiceIsPosted), false))));
            return Reply(Wire.Dto("PaymentCredit", "MesaUtilities", ("BillableObjectId", billable), ("Invoices", new JArray(invoices))));
        }

        /// <summary>
        /// Get_GetInvoicesByConsolidatedBill: ["id,id,..."] -> [Invoice[]]: the bills (object type 30) the consolidated bills hold (their
        /// children), by issue date; the matter is not given.
        /// </summary>
        [WireMethod("Get_GetInvoicesByConsolidatedBill")]
        private JToken[] GetGetInvoicesByConsolidatedBill(RequestContext ctx)
        {
            var ids = (ctx.String(0) ?? "").Split(',').Select(s => Guid.TryParse(s.Trim(), out var g) ? g : Guid.Empty).Where(g => g != Guid.Empty).ToList();
            return Reply(new JArray(_store.GetObjects(30).Where(o => o.ParentId.HasValue && ids.Contains(o.ParentId.Value))
                .Select(o => new { o, date = ParseDate(Value(o, InvoiceIssueDate)) ?? DateTime.MinValue })
                .OrderBy(x => x.date)
                .Select(x => (JToken)Wire.Dto("Invoice", "MesaUtilities", ("InvoiceId", x.o.Id), ("InvoiceNumber", Value(x.o, InvoiceNumber)), ("IssueDate", x.date),
                    ("TotalAmount", _store.Amount(x.o, InvoiceTotal)), ("PaymentsAmount", _store.Amount(x.o, InvoicePayments)),
                    ("Balance", _store.Amount(x.o, InvoiceBalance)), ("IsPosted", ParseBool(Value(x.o, InvoiceIsPosted), false))))));
        }

        private List<StoredObject> BillsOf(Guid billable)
        {
            return _store.Find(30, BillableLookup, billable.ToString());
        }

        /// <summary>
        /// Set_AddPaymentTransactionTracking: [PaymentTransactionTrackingModel[]] -> []: each kept in Store.Records under the next id.
        /// </summary>
        [WireMethod("Set_AddPaymentTransactionTracking")]
        private JToken[] SetAddPaymentTransactionTracking(RequestContext ctx)
        {
            lock (_store.SyncRoot)
            {
                foreach (var model in (ctx.Arg(0) as JArray ?? new JArray()).OfType<JObject>())
                    _store.SetRecord(TrackingRecords, (_store.Records.TryGetValue(TrackingRecords, out var records) ? records.Count : 0) + 1, model);
            }
            return Reply();
        }

        /// <summary>
        /// Set_UpdatePaymentTransactionTracking: [transactionId, updatedId, isForTransactionRelated, updateTrustTransaction] -> []: the
        /// tracking of that processor transaction gets what was recorded for it: the trust transaction (updateTrustTransaction), the
        /// related (convenience fee) payment (isForTransactionRelated) or the payment. An unknown transaction -> ErrorCode 3.
        /// </summary>
        [WireMethod("Set_UpdatePaymentTransactionTracking")]
        private JToken[] SetUpdatePaymentTransactionTracking(RequestContext ctx)
        {
            var transactionId = ctx.String(0);
            var member = ctx.Bool(3) ? "TrustTransactionId" : ctx.Bool(2) ? "RelatedPaymentId" : "PaymentId";
            lock (_store.SyncRoot)
            {
                var tracking = (_store.Records.TryGetValue(TrackingRecords, out var records) ? records.Values : Enumerable.Empty<JObject>())
                    .FirstOrDefault(r => (string)r["TransactionId"] == transactionId)
                    ?? throw new CBServerException(ErrorCodes.NotFound, $"No payment transaction tracking of transaction {transactionId}.");
                tracking[member] = ctx.RequiredGuid(1).ToString();
            }
            return Reply();
        }

        private const string TrackingRecords = "MesaUtilities.PaymentTransactionTrackingModel";

        /// <summary>
        /// For Set_SavePaymentCredit: the payment's date, reference number, notes and billable (its parent), and each of its
        /// distributions (object type 33) taken off its bill's balance and added to the bill's payments.
        /// </summary>
        private void RecordPaymentOnBills(StoredObject payment, JObject pc)
        {
            var date = Wire.IsoDate(ParseDate((string)pc["DateReceived"]) ?? DateTime.Today);
            _store.Put(48, payment.Id, new Dictionary<int, string> { { PaymentDate, date }, { 4804, (string)pc["ReferenceNumber"] }, { Description, (string)pc["Notes"] } });
            if (Guid.TryParse((string)pc["BillableObjectId"] ?? "", out var billable) && billable != Guid.Empty)
                lock (_store.SyncRoot) payment.ParentId = billable;

            var applied = 0m;
            foreach (var d in (pc["Distributions"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var bill = Guid.TryParse((string)d["InvoiceId"] ?? "", out var billId) ? _store.GetObject(billId) : null;
                if (bill == null || bill.ObjectType != 30) continue;
                var amount = (decimal?)d["Amount"] ?? 0m;
                _store.Put(33, null, new Dictionary<int, string> { { ClientDistAmount, Money(amount) }, { ClientDistDate, date }, { ClientDistBill, bill.Id.ToString() }, { ClientDistPayment, payment.Id.ToString() } });
                _store.Put(30, bill.Id, new Dictionary<int, string> { { InvoicePayments, Money(_store.Amount(bill, InvoicePayments) + amount) }, { InvoiceBalance, Money(_store.Amount(bill, InvoiceBalance) - amount) } });
                applied += amount;
            }
            _store.Put(48, payment.Id, new Dictionary<int, string> { { PaymentApplied, Money(applied) } });
        }

        #endregion
    }
}

// Stand-in for the product's CB server (the real server is not rebuilt).
// Handlers of the billing requests (BillingHelper, DocumentHelper): object lists and result sets, invoices and their line
// items, products, vendor bill payments, client payments and refunds, trust transactions, accounts and the AR report.
// Field item types follow 003's CBTypeFields (and the vocabularies beside it); every answer is computed from the store.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class Handlers
    {
        // item types read by the billing handlers
        private const int ClassItem = 2, Description = 1211;
        private const int InvoiceNumber = 3001, InvoiceIssueDate = 3002, InvoiceIsPosted = 3009, InvoicePayments = 3052, InvoiceBalance = 3053, InvoiceTotal = 3054, InvoiceCase = 1000151;
        private const int EntryQuantity = 3201, EntryPrice = 3202, EntryActualPrice = 3270, EntryInvoice = 3230, EntryProduct = 3231, EntryTotal = 3251, EntryDate = 3252, EntryVendorBill = 3275;
        private const int ProductPrice = 3102, ProductIsTaxable = 3103, ProductType = 3106;
        private const int TransactionDate = 3501, TransactionCredit = 3502, TransactionDebit = 3503, TransactionMatter = 3520, TransactionContact = 3534, TransactionTrustAccount = 3549;
        private const int PaymentAmount = 4801, PaymentType = 4803, PaymentAccount = 4805, PaymentUnappliedBalance = 4853;
        // vendor bills (56) keep what was paid on them like invoices do; vendor bill payments (57) what they applied
        private const int VendorBillPayments = 5652, VendorBillBalance = 5653, VendorPaymentAmount = 5701, VendorPaymentApplied = 5751, VendorPaymentUnapplied = 5752;
        private const int VendorDistAmount = 5901, VendorDistBill = 5903, VendorDistPayment = 5904;

        #region Object lists and result sets

        /// <summary>
        /// Get_ObjectListRequest: [ObjectListRequest] -> [ObjectListResult{Objects}]: the objects named (ObjectIds) or a page of a
        /// result set (ResultsId, 1-based StartIndex, PageSize), each with the Fields, FieldIds (chains followed) and PropertyFields asked for.
        /// </summary>
        [WireMethod("Get_ObjectListRequest")]
        private JToken[] GetObjectListRequest(RequestContext ctx)
        {
            var req = ctx.Arg(0) as JObject ?? throw new CBServerException(ErrorCodes.BadParameter, "Get_ObjectListRequest: the request is missing.");
            var ids = Guids(req["ObjectIds"]);
            if (ids.Count == 0 && Guid.TryParse((string)req["ResultsId"] ?? "", out var resultsId))
            {
                var start = Math.Max(1, (int?)req["StartIndex"] ?? 1);
                var size = (int?)req["PageSize"] ?? int.MaxValue;
                ids = _store.GetResultSet(resultsId).Skip(start - 1).Take(size > 0 ? size : int.MaxValue).ToList();
            }

            var itemTypes = Ints(req["Fields"]).Concat(Ints(req["PropertyFields"])).Distinct().ToList();
            var fieldIds = (req["FieldIds"] as JArray ?? new JArray()).Select(t => (string)t).Where(s => !string.IsNullOrEmpty(s)).ToList();
            var objects = new JArray();
            foreach (var obj in ids.Select(_store.GetObject).Where(o => o != null))
            {
                var fields = new JArray();
                foreach (var itemType in itemTypes)
                {
                    var value = itemType == 7 ? obj.Id.ToString() : (obj.Values.TryGetValue(itemType, out var v) ? v : null);
                    fields.Add(Field(obj.ObjectType + ":" + itemType, itemType, value));
                }
                foreach (var fieldId in fieldIds)
                {
                    fields.Add(Field(fieldId, CBStore.ItemTypeOf(fieldId), _store.ResolveField(obj, fieldId).DataValue));
                }
                objects.Add(Wire.Dto("BasicObject", "MesaUtilities", ("ObjectId", obj.Id), ("ObjectType", obj.ObjectType), ("Name", obj.Name), ("Fields", fields)));
            }
            return Reply(Wire.Dto("ObjectListResult", "MesaUtilities", ("Objects", objects)));
        }

        private JObject Field(string fieldId, int itemType, string value)
        {
            return new JObject { { "DataValue", Text(value) }, { "DisplayValue", Text(_store.DisplayValue(value)) }, { "FieldId", fieldId }, { "ItemType", itemType } };
        }

        /// <summary>Set_UploadResultSet: [ids] -> [new resultsId], or [resultsId, ids] -> [row count] (ids appended).</summary>
        [WireMethod("Set_UploadResultSet")]
        private JToken[] SetUploadResultSet(RequestContext ctx)
        {
            if (ctx.Arg(0) is JArray list) return Reply(_store.NewResultSet(Guids(list)));
            var resultsId = ctx.RequiredGuid(0);
            lock (_store.SyncRoot)
            {
                if (!_store.ResultSets.TryGetValue(resultsId, out var set)) _store.ResultSets[resultsId] = set = new StoredResultSet { Id = resultsId };
                set.ObjectIds.AddRange(Guids(ctx.Arg(1)));
                return Reply(set.ObjectIds.Count);
            }
        }

        #endregion

        #region Invoices, line items and products

        /// <summary>Get_GetBillableObject: [plural] -> [[{Key: billable object type, Value: its name}]] (server setting BillableObjectType, default 1001).</summary>
        [WireMethod("Get_GetBillableObject")]
        private JToken[] GetGetBillableObject(RequestContext ctx)
        {
            var type = int.TryParse(_store.GetServerSetting("BillableObjectType"), out var t) ? t : 1001;
            var def = _store.GetObjectType(type);
            var name = def == null ? null : (ctx.Bool(0) ? def.PluralName : def.Name);
            return Reply(new JArray(Wire.Dto("CBKeyValuePair", "MesaUtilities", ("Key", type.ToString(CultureInfo.InvariantCulture)), ("Value", name))));
        }

        /// <summary>
        /// Get_GetInvoicesByMatter: [matterId, hasBalance, noPrebills, minDate, maxDate] -> [Invoice[]] of the matter (its lookup is
        /// server setting InvoiceBillableLookup, default 1000151), by issue date; hasBalance true keeps those with a balance, noPrebills the posted.
        /// </summary>
        [WireMethod("Get_GetInvoicesByMatter")]
        private JToken[] GetGetInvoicesByMatter(RequestContext ctx)
        {
            var matterId = ctx.RequiredGuid(0);
            var hasBalance = ctx.Arg(1) == null ? (bool?)null : ctx.Bool(1);
            var noPrebills = ctx.Bool(2);
            var minDate = ParseDate(ctx.String(3));
            var maxDate = ParseDate(ctx.String(4));
            var invoices = _store.Find(30, BillableLookup, matterId.ToString())
                .Select(o => new { o, date = ParseDate(Value(o, InvoiceIssueDate)) ?? DateTime.MinValue, balance = _store.Amount(o, InvoiceBalance), posted = ParseBool(Value(o, InvoiceIsPosted), false) })
                .Where(x => (hasBalance != true || x.balance != 0) && (!noPrebills || x.posted)
                            && (!minDate.HasValue || x.date >= minDate.Value) && (!maxDate.HasValue || x.date <= maxDate.Value))
                .OrderBy(x => x.date)
                .Select(x => (JToken)Wire.Dto("Invoice", "MesaUtilities",
                    ("InvoiceId", x.o.Id), ("InvoiceNumber", Value(x.o, InvoiceNumber)), ("IssueDate", x.date),
                    ("TotalAmount", _store.Amount(x.o, InvoiceTotal)), ("PaymentsAmount", _store.Amount(x.o, InvoicePayments)),
                    ("Balance", x.balance), ("IsPosted", x.posted)));
            return Reply(new JArray(invoices));
        }

        /// <summary>Get_GetBillingProduct: [productId] -> [ProductModel] of the product (object type 31), or null.</summary>
        [WireMethod("Get_GetBillingProduct")]
        private JToken[] GetGetBillingProduct(RequestContext ctx)
        {
            var id = ctx.Guid(0);
            var product = id.HasValue ? _store.GetObject(id.Value) : null;
            if (product == null || product.ObjectType != 31) return Reply((object)null);
            return Reply(ProductDto(product));
        }

        /// <summary>Crm_UpdateLinkedObject: [objectId, linkedObjectId, objectType] -> []; the entry is linked to (its parent is) that object.</summary>
        [WireMethod("Crm_UpdateLinkedObject")]
        private JToken[] CrmUpdateLinkedObject(RequestContext ctx)
        {
            var obj = _store.GetObject(ctx.RequiredGuid(0)) ?? throw new CBServerException(ErrorCodes.NotFound, "Crm_UpdateLinkedObject: no such object.");
            lock (_store.SyncRoot)
            {
                obj.ParentId = ctx.Guid(1);
                obj.ParentType = ctx.Int(2) ?? 0;
            }
            return Reply();
        }

        #endregion

        #region Vendor bill payments

        /// <summary>Set_LockResources: [processId, resources] -> [false when another process holds one of them, else true (all locked)].</summary>
        [WireMethod("Set_LockResources")]
        private JToken[] SetLockResources(RequestContext ctx)
        {
            var process = ctx.RequiredGuid(0);
            var resources = Guids(ctx.Arg(1));
            lock (_store.SyncRoot)
            {
                if (resources.Any(r => _store.ResourceLocks.TryGetValue(r, out var holder) && holder != process)) return Reply(false);
                foreach (var r in resources) _store.ResourceLocks[r] = process;
            }
            return Reply(true);
        }

        /// <summary>Set_ReleaseLocks: [processId] -> []; frees what the process locked.</summary>
        [WireMethod("Set_ReleaseLocks")]
        private JToken[] SetReleaseLocks(RequestContext ctx)
        {
            var process = ctx.RequiredGuid(0);
            lock (_store.SyncRoot)
            {
                foreach (var r in _store.ResourceLocks.Where(kv => kv.Value == process).Select(kv => kv.Key).ToList()) _store.ResourceLocks.Remove(r);
            }
            return Reply();
        }

        /// <summary>Get_GetPaymentSettings: [billableId] -> [PaymentSettings]: the client's class has no members, so the answer is an empty one.</summary>
        [WireMethod("Get_GetPaymentSettings")]
        private JToken[] GetGetPaymentSettings(RequestContext ctx)
        {
            return Reply(Wire.Dto("PaymentSettings", "MesaUtilities"));
        }

        /// <summary>Get_GetPaymentVendorBills: [vendorId, paymentId] -> [PaymentVendorBill[]]: the distributions (object type 59) of the payment.</summary>
        [WireMethod("Get_GetPaymentVendorBills")]
        private JToken[] GetGetPaymentVendorBills(RequestContext ctx)
        {
            var paymentId = ctx.Guid(1);
            var dists = paymentId.HasValue ? _store.Find(59, VendorDistPayment, paymentId.Value.ToString()) : new List<StoredObject>();
            return Reply(new JArray(dists.Select(d => (JToken)Wire.Dto("PaymentVendorBill", "MesaUtilities.VendorModels", ("PaymentDistributionId", d.Id)))));
        }

        /// <summary>
        /// Get_ValidateVendorBillAutoAllocations: [distributions] -> [true when each amount fits the bill's open balance: the total of its
        /// line items (billing entries whose vendor bill field names it) less what other distributions paid on it].
        /// </summary>
        [WireMethod("Get_ValidateVendorBillAutoAllocations")]
        private JToken[] GetValidateVendorBillAutoAllocations(RequestContext ctx)
        {
            foreach (var d in (ctx.Arg(0) as JArray ?? new JArray()).OfType<JObject>())
            {
                var billId = (string)d["VendorBillId"];
                var distId = (string)d["Id"];
                var open = VendorBillTotal(billId) - _store.Find(59, VendorDistBill, billId).Where(o => o.Id.ToString() != distId).Sum(o => _store.Amount(o, VendorDistAmount));
                if ((decimal?)d["Amount"] > open) return Reply(false);
            }
            return Reply(true);
        }

        private decimal VendorBillTotal(string billId) => _store.Find(32, EntryVendorBill, billId).Sum(e => _store.Amount(e, EntryTotal));

        /// <summary>Set_SaveVendorBillPaymentAllocationsInBulk: [distributions] -> []; each bill's payments and balance are figured anew.</summary>
        [WireMethod("Set_SaveVendorBillPaymentAllocationsInBulk")]
        private JToken[] SetSaveVendorBillPaymentAllocationsInBulk(RequestContext ctx)
        {
            foreach (var billId in (ctx.Arg(0) as JArray ?? new JArray()).OfType<JObject>().Select(d => (string)d["VendorBillId"]).Distinct())
            {
                RefigureVendorBill(billId);
            }
            return Reply();
        }

        // a vendor bill's payments (what its distributions paid) and balance, figured anew
        private void RefigureVendorBill(string billId)
        {
            var paid = _store.Find(59, VendorDistBill, billId).Sum(o => _store.Amount(o, VendorDistAmount));
            if (Guid.TryParse(billId, out var id) && _store.GetObject(id) != null)
                _store.Put(56, id, new Dictionary<int, string> { { VendorBillPayments, Money(paid) }, { VendorBillBalance, Money(VendorBillTotal(billId) - paid) } });
        }

        /// <summary>Set_EnsureVendorBillPaymentCreditsInBalance: ["id,id,..."(, billableFieldIds)] -> []; each payment's applied and unapplied amounts are figured anew.</summary>
        [WireMethod("Set_EnsureVendorBillPaymentCreditsInBalance")]
        private JToken[] SetEnsureVendorBillPaymentCreditsInBalance(RequestContext ctx)
        {
            foreach (var part in (ctx.String(0) ?? "").Split(','))
            {
                var payment = Guid.TryParse(part, out var id) ? _store.GetObject(id) : null;
                if (payment == null) continue;
                var applied = _store.Find(59, VendorDistPayment, payment.Id.ToString()).Sum(o => _store.Amount(o, VendorDistAmount));
                _store.Put(payment.ObjectType, payment.Id, new Dictionary<int, string> { { VendorPaymentApplied, Money(applied) }, { VendorPaymentUnapplied, Money(_store.Amount(payment, VendorPaymentAmount) - applied) } });
            }
            return Reply();
        }

        #endregion

        #region Client payments and refunds

        /// <summary>
        /// Set_SavePaymentCredit: [PaymentCredit, unlockUnallocation, fromPaymentProcessor] -> [paymentId, error text]: the payment
        /// (object type 48) and its unallocated parts; an unallocated amount over the payment's amount is refused with a message.
        /// </summary>
        [WireMethod("Set_SavePaymentCredit")]
        private JToken[] SetSavePaymentCredit(RequestContext ctx)
        {
            var pc = ctx.Arg(0) as JObject ?? throw new CBServerException(ErrorCodes.BadParameter, "Set_SavePaymentCredit: the payment is missing.");
            var amount = (decimal?)pc["Amount"] ?? 0m;
            var unallocated = (pc["PaymentsUnallocated"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            if (Math.Abs(unallocated.Sum(u => (decimal?)u["Amount"] ?? 0m)) > Math.Abs(amount))
                return Reply(Guid.Empty, "The unallocated amount is more than the amount of the payment.");

            var values = new Dictionary<int, string> { { PaymentAmount, Money(amount) }, { PaymentType, (string)pc["PaymentCreditType"] }, { PaymentAccount, (string)pc["AccountId"] } };
            if (Guid.TryParse((string)pc["ReversalOf"] ?? "", out var reversalOf) && reversalOf != Guid.Empty) values[PaymentReversalOf] = reversalOf.ToString();
            var payment = _store.Put(48, Guid.TryParse((string)pc["Id"] ?? "", out var id) ? id : (Guid?)null, values);
            lock (_store.SyncRoot)
            {
                foreach (var u in unallocated)
                {
                    var a = (decimal?)u["Amount"] ?? 0m;
                    _store.Unallocated.Add(new StoredUnallocated { Id = _store.NewUnallocatedId(), PaymentId = payment.Id, Amount = a, Balance = a });
                }
            }
            _store.Put(48, payment.Id, new Dictionary<int, string> { { PaymentUnappliedBalance, Money(unallocated.Sum(u => (decimal?)u["Amount"] ?? 0m)) } });
            RecordPaymentOnBills(payment, pc);
            return Reply(payment.Id, "");
        }

        /// <summary>
        /// Crm_GetPaymentsUnallocated: [paymentId, clientId, matterId] -> [PaymentUnallocated[]]: the unallocated parts of the payment, else
        /// of the payments of the matter (their billable, the payment's parent), else of the client's (the billable or the billable's parent).
        /// Given a bill's id instead of a payment's: a row for each payment distributed to the bill, its amount less what it paid on the bill
        /// left as balance, refunded when a refund drew on one of its parts.
        /// </summary>
        [WireMethod("Crm_GetPaymentsUnallocated")]
        private JToken[] GetGetPaymentsUnallocated(RequestContext ctx)
        {
            var paymentId = ctx.Guid(0);
            var clientId = ctx.Guid(1);
            var matterId = ctx.Guid(2);
            var bill = paymentId.HasValue ? _store.GetObject(paymentId.Value) : null;
            List<StoredUnallocated> rows;
            lock (_store.SyncRoot)
            {
                if (bill != null && bill.ObjectType == 30)
                {
                    rows = _store.Find(33, ClientDistBill, bill.Id.ToString()).GroupBy(d => GuidOfField(d, ClientDistPayment)).Select(g =>
                    {
                        var amount = _store.Amount(_store.GetObject(g.Key), PaymentAmount);
                        return new StoredUnallocated { PaymentId = g.Key, Amount = amount, Balance = amount - g.Sum(d => _store.Amount(d, ClientDistAmount)), IsRefunded = _store.Unallocated.Any(u => u.PaymentId == g.Key && u.IsRefunded) };
                    }).ToList();
                }
                else
                {
                    Func<Guid, bool> ofClientOrMatter = p =>
                    {
                        var billable = _store.GetObject(p)?.ParentId;
                        return paymentId.HasValue ? p == paymentId : matterId.HasValue ? billable == matterId
                            : clientId.HasValue && billable.HasValue && (billable == clientId || _store.GetObject(billable.Value)?.ParentId == clientId);
                    };
                    rows = _store.Unallocated.Where(u => ofClientOrMatter(u.PaymentId)).ToList();
                }
            }
            return Reply(new JArray(rows.Select(u => (JToken)PaymentUnallocatedDto(u))));
        }

        private static JObject PaymentUnallocatedDto(StoredUnallocated u) => Wire.Dto("PaymentUnallocated", "MesaUtilities",
            ("Id", u.Id), ("Amount", u.Amount), ("Balance", u.Balance), ("IsRefunded", u.IsRefunded), ("PaymentId", u.PaymentId), ("Distributions", new JArray()));

        /// <summary>
        /// Set_SaveRefund: [Refund, onlyValidate, doNotSaveCheck] -> [Refund with RefundId, error text]: the refund (object type 51, named by
        /// its reference unless it has a name) with what Get_GetRefund reads back; each distribution is drawn from its unallocated payment (and
        /// kept, object type 52); more than what is left of one is refused with a message. onlyValidate saves nothing.
        /// </summary>
        [WireMethod("Set_SaveRefund")]
        private JToken[] SetSaveRefund(RequestContext ctx)
        {
            var refund = ctx.Arg(0) as JObject ?? throw new CBServerException(ErrorCodes.BadParameter, "Set_SaveRefund: the refund is missing.");
            var onlyValidate = ctx.Bool(1);
            var dists = (refund["Distributions"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            lock (_store.SyncRoot)
            {
                foreach (var d in dists)
                {
                    var u = _store.Unallocated.FirstOrDefault(x => x.Id == ((int?)d["UnallocatedId"] ?? 0));
                    if (u == null || ((decimal?)d["Amount"] ?? 0m) > u.Balance)
                        return Reply(null, "The refund is more than the unallocated balance of the payment.");
                }
                if (onlyValidate) return Reply(refund, "");
                foreach (var d in dists)
                {
                    var u = _store.Unallocated.First(x => x.Id == (int)d["UnallocatedId"]);
                    u.Balance -= (decimal)d["Amount"];
                    u.IsRefunded = true;
                }
            }
            var saved = _store.Put(51, null, new Dictionary<int, string>
            {
                { ChkRefundAmount, Money((decimal?)refund["RefundAmount"] ?? 0m) }, { ChkRefundDate, Wire.IsoDate(ParseDate((string)refund["RefundDate"]) ?? DateTime.Today) },
                { ChkRefundCompany, (string)refund["ClientId"] }, { ChkRefundType, (string)refund["RefundType"] }, { ChkRefundReference, (string)refund["ReferenceNumber"] },
                { ChkRefundAccount, (string)refund["AccountId"] }, { ChkRefundReversalOf, (string)refund["ReversalOf"] }, { Description, (string)refund["Notes"] },
                { CBStore.NameItemType, (string)refund["RefundName"] ?? (string)refund["ReferenceNumber"] }
            });
            foreach (var d in dists) _store.Put(52, null, new Dictionary<int, string> { { ChkRefundDistAmount, Money((decimal)d["Amount"]) }, { ChkRefundDistRefund, saved.Id.ToString() }, { ChkRefundDistUnallocated, (string)d["UnallocatedId"] } });
            refund["RefundId"] = saved.Id.ToString();
            return Reply(refund, "");
        }

        #endregion

        #region Trust and accounts

        /// <summary>
        /// Set_SaveTrustTransaction: [AccountTransaction, notes, allowTrustOverdraw, onlyValidate] -> [CBObjectData] of the transaction
        /// (object type 35). A debit over the matter's balance in that trust account is refused unless overdraw is allowed.
        /// </summary>
        [WireMethod("Set_SaveTrustTransaction")]
        private JToken[] SetSaveTrustTransaction(RequestContext ctx)
        {
            var t = ctx.Arg(0) as JObject ?? throw new CBServerException(ErrorCodes.BadParameter, "Set_SaveTrustTransaction: the transaction is missing.");
            var matter = (string)t["MatterId"];
            var trustAccount = ((int?)t["TrustAccountId"] ?? -1).ToString(CultureInfo.InvariantCulture);
            var debit = (decimal?)t["DebitAmount"] ?? 0m;
            var existing = Guid.TryParse((string)t["TransactionId"] ?? "", out var id) && id != Guid.Empty ? id : (Guid?)null;
            var balance = _store.Find(35, TransactionMatter, matter).Where(o => Value(o, TransactionTrustAccount) == trustAccount && o.Id != existing)
                .Sum(o => _store.Amount(o, TransactionCredit) - _store.Amount(o, TransactionDebit));
            if (debit > balance && !ctx.Bool(2))
                throw CBServerException.Validation(new[] { $"The debit of {Money(debit)} is more than the trust balance of {Money(balance)}." });
            if (ctx.Bool(3)) return Reply(ObjectData(Guid.Empty, null, 35));

            var values = new Dictionary<int, string>
            {
                { TransactionDate, Wire.IsoDate(ParseDate((string)t["PostedDate"]) ?? DateTime.Today) },
                { TransactionCredit, Money((decimal?)t["CreditAmount"] ?? 0m) }, { TransactionDebit, Money(debit) },
                { 3504, (string)t["MethodType"] }, { 3506, (string)t["TransactionType"] }, { 3507, ctx.String(1) }, { 3508, (string)t["PayTo"] },
                { TransactionMatter, matter }, { 3530, (string)t["InvoiceId"] }, { TransactionContact, (string)t["ContactId"] }, { 3509, (string)t["TrustCheckGuid"] },
                { 3548, (string)t["PaymentId"] }, { 3540, (string)t["RelatedTransactionId"] }, { TransactionTrustAccount, trustAccount },
                { 3521, (string)t["BankAccountId"] }, { 3522, (string)t["LiabilityAccountId"] }, { 4903, (string)t["ReversalOf"] },
                { CBStore.NameItemType, (string)t["TransactionType"] }
            };
            var saved = _store.Put(35, existing, values);
            return Reply(ObjectData(saved.Id, saved.Name, 35));
        }

        /// <summary>Get_GetAccountName: [accountId] -> [the account's name, or null].</summary>
        [WireMethod("Get_GetAccountName")]
        private JToken[] GetGetAccountName(RequestContext ctx)
        {
            var id = ctx.RequiredInt(0);
            return Reply(_store.GetAccount(id)?.Name);
        }

        /// <summary>Get_GetTrustAccounts: [matterId, trustId, withBalance, trustIdList] -> [TrustAccount[]]: the one asked for (trustId), those listed, or all.</summary>
        [WireMethod("Get_GetTrustAccounts")]
        private JToken[] GetGetTrustAccounts(RequestContext ctx)
        {
            var trustId = ctx.Int(1) ?? -1;
            var list = Ints(ctx.Arg(3));
            List<StoredTrustAccount> accounts;
            lock (_store.SyncRoot)
                accounts = _store.TrustAccounts.Where(a => trustId != -1 ? a.Id == trustId : list.Count == 0 || list.Contains(a.Id)).ToList();
            return Reply(new JArray(accounts.Select(a => (JToken)Wire.Dto("TrustAccount", "MesaUtilities", ("Name", a.Name), ("IsRetainer", a.IsRetainer), ("IsDefault", a.IsDefault)))));
        }

        #endregion

        #region AR report

        /// <summary>
        /// Get_GetARReportData: [resultSetId, startIndex, pageSize, paymentClientType, viewMode, endDate] -> [ARReportPartialData{Rows}]:
        /// one row for each invoice (open balance, by issue date) and payment (unapplied balance) of the page, under its matter
        /// (the invoice's InvoiceBillableLookup, default 1000151; a payment's parent), aged in days to the end date.
        /// </summary>
        [WireMethod("Get_GetARReportData")]
        private JToken[] GetGetARReportData(RequestContext ctx)
        {
            var ids = Guid.TryParse(ctx.String(0) ?? "", out var rs) ? _store.GetResultSet(rs) : new List<Guid>();
            var start = Math.Max(1, ctx.Int(1) ?? 1);
            var size = ctx.Int(2) ?? int.MaxValue;
            var endDate = ParseDate(ctx.String(5)) ?? DateTime.Today;
            var rows = new JArray();
            foreach (var obj in ids.Skip(start - 1).Take(size).Select(_store.GetObject).Where(o => o != null && (o.ObjectType == 30 || o.ObjectType == 48)))
            {
                var isPayment = obj.ObjectType == 48;
                var matterId = isPayment ? obj.ParentId ?? Guid.Empty : GuidOfField(obj, BillableLookup);
                var date = ParseDate(Value(obj, isPayment ? PaymentDate : InvoiceIssueDate)) ?? endDate;
                rows.Add(Wire.Dto("ARReportPartialRow", "MesaUtilities",
                    ("UniqueId", matterId), ("MatterId", matterId), ("Matter", _store.GetObject(matterId)?.Name),
                    ("InvoicePaymentId", obj.Id), ("InvoicePaymentType", obj.ObjectType), ("Name", obj.Name), ("IsPayment", isPayment),
                    ("Balance", _store.Amount(obj, isPayment ? PaymentUnappliedBalance : InvoiceBalance)),
                    ("BillTotal", isPayment ? 0m : _store.Amount(obj, InvoiceTotal)),
                    ("RelatedDate", date), ("DaysDiff", (int)(endDate.Date - date.Date).TotalDays)));
            }
            return Reply(Wire.Dto("ARReportPartialData", "MesaUtilities", ("Rows", rows)));
        }

        #endregion

        #region Helpers

        private static string Value(StoredObject obj, int itemType) => obj.Values.TryGetValue(itemType, out var v) ? v : null;

        // the field of a bill that names its billable object (server setting InvoiceBillableLookup, default 1000151)
        private int BillableLookup => int.TryParse(_store.GetServerSetting("InvoiceBillableLookup"), out var l) ? l : InvoiceCase;

        private static JObject ObjectData(Guid id, string name, int objectType) =>
            Wire.Dto("CBObjectData", "MesaUtilities", ("ID", id.ToString()), ("Name", name), ("ObjectType", objectType));

        // the id a lookup field of an object holds (Guid.Empty: none)
        private static Guid GuidOfField(StoredObject obj, int itemType) => obj != null && Guid.TryParse(Value(obj, itemType) ?? "", out var g) ? g : Guid.Empty;

        private static JToken Text(string s) => s == null ? JValue.CreateNull() : new JValue(s);

        private static string Money(decimal d) => d.ToString(CultureInfo.InvariantCulture);

        private static List<Guid> Guids(JToken token) =>
            (token as JArray ?? new JArray()).Select(t => Guid.TryParse((string)t ?? "", out var g) ? g : Guid.Empty).Where(g => g != Guid.Empty).ToList();

        private static List<int> Ints(JToken token) =>
            (token as JArray ?? new JArray()).Where(t => t.Type == JTokenType.Integer || t.Type == JTokenType.String).Select(t => (int)t).ToList();

        /// <summary>A date sent as "/Date(ms[+zone])/" (a DTO member) or as ISO / invariant text; null when empty.</summary>
        private static DateTime? ParseDate(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            if (text.StartsWith("/Date(", StringComparison.Ordinal))
            {
                var digits = new string(text.Substring(6).TakeWhile(c => char.IsDigit(c) || c == '-').ToArray());
                return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(long.Parse(digits, CultureInfo.InvariantCulture)).ToLocalTime();
            }
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : (DateTime?)null;
        }

        #endregion
    }
}

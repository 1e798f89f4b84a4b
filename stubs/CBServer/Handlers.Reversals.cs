// Stand-in for the product's CB server (the real server is not rebuilt).
// Handlers of the requests behind reversing a client payment (BillingHelper.MakeReversePayment) and the online payment of a
// consolidated bill: a payment read back with its distributions and unallocated parts, distributions' allocations, the
// payment's applied and unapplied amounts, type-first distributions of a consolidated bill, and the link to QuickBooks.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class Handlers
    {
        // client payments (48) and their distributions (33); a payment's 4901 names the payment that reversed it, 4903 the one it reverses
        private const int PaymentReversedBy = 4901, PaymentReversalOf = 4903;
        private const int ClientDistAmount = 3301, ClientDistDate = 3302, ClientDistTax = 3307, ClientDistInterest = 3308, ClientDistBill = 3330, ClientDistPayment = 3332;
        // the generic QuickBooks fields of an object
        private const int QuickbooksLinkId = 3090, QuickbooksLinkRealm = 3091, QuickbooksLinkSynced = 3093;

        #region Payments and their distributions

        /// <summary>
        /// Get_GetPayment: [paymentId, billableObjectField] -> [PaymentCredit]: the payment (object type 48) with its distributions
        /// (object type 33; the allocations of those allocated by hand), its unallocated parts, what refunds drew from them, the
        /// payment that reversed it (4901) and the one it reverses (4903); its billable is the value of billableObjectField, else
        /// its parent. No id -> a new payment; an unknown one -> null.
        /// </summary>
        [WireMethod("Get_GetPayment")]
        private JToken[] GetGetPayment(RequestContext ctx)
        {
            var id = ctx.Guid(0);
            if (!id.HasValue) return Reply(Wire.Dto("PaymentCredit", "MesaUtilities", ("DateReceived", DateTime.Today)));
            var payment = _store.GetObject(id.Value);
            if (payment == null || payment.ObjectType != 48) return Reply((object)null);

            var field = ctx.Int(1) ?? 0;
            var billable = field > 0 && Guid.TryParse(Value(payment, field) ?? "", out var b) ? b : payment.ParentId ?? Guid.Empty;
            List<StoredUnallocated> parts;
            lock (_store.SyncRoot) parts = _store.Unallocated.Where(u => u.PaymentId == payment.Id).ToList();
            var distributions = _store.Find(33, ClientDistPayment, payment.Id.ToString()).Select(d => (JToken)ClientDistributionDto(d, false));
            return Reply(Wire.Dto("PaymentCredit", "MesaUtilities",
                ("Id", payment.Id), ("Amount", _store.Amount(payment, PaymentAmount)), ("AccountId", (int)FieldNumber(payment, PaymentAccount, -1)),
                ("PaymentCreditType", Value(payment, PaymentType)), ("ConvenienceFee", _store.Amount(payment, 4810)), ("ConvenienceFeeAccountId", (int)FieldNumber(payment, 4809, -1)),
                ("ConvenienceFeeTax", _store.Amount(payment, 4812)), ("ConvenienceFeeTaxAccountId", (int)FieldNumber(payment, 4811, -1)),
                ("RefundedAmount", parts.Sum(u => u.Amount - u.Balance)),
                ("ReversalId", GuidOfField(payment, PaymentReversedBy)),
                ("ReversalOf", GuidOfField(payment, PaymentReversalOf)),
                ("Distributions", new JArray(distributions)),
                ("PaymentsUnallocated", new JArray(parts.Select(u => (JToken)PaymentUnallocatedDto(u)))),
                ("DateReceived", ParseDate(Value(payment, PaymentDate)) ?? DateTime.Today), ("BillableObjectId", billable),
                ("Notes", Value(payment, Description)), ("ReferenceNumber", Value(payment, 4804))));
        }

        /// <summary>
        /// Get_GetPaymentDistribution: [distributionId] -> [PaymentCreditDistribution] with its allocations: those kept for it (it is
        /// then manually allocated), else the automatic one, its whole amount. An unknown distribution -> ErrorCode 3.
        /// </summary>
        [WireMethod("Get_GetPaymentDistribution")]
        private JToken[] GetGetPaymentDistribution(RequestContext ctx)
        {
            var distribution = _store.GetObject(ctx.RequiredGuid(0));
            if (distribution == null || distribution.ObjectType != 33)
                throw new CBServerException(ErrorCodes.NotFound, "Get_GetPaymentDistribution: no such payment distribution.");
            return Reply(ClientDistributionDto(distribution, true));
        }

        private JObject ClientDistributionDto(StoredObject distribution, bool withAutomaticAllocation)
        {
            var kept = _store.GetPaymentAllocations(distribution.Id);
            var allocations = kept.Select(a => (JToken)ClientAllocationDto(a.Id, distribution.Id, a.Amount)).ToList();
            if (kept.Count == 0 && withAutomaticAllocation) allocations.Add(ClientAllocationDto(Guid.Empty, distribution.Id, _store.Amount(distribution, ClientDistAmount)));
            return Wire.Dto("PaymentCreditDistribution", "MesaUtilities",
                ("Amount", _store.Amount(distribution, ClientDistAmount)), ("Id", distribution.Id),
                ("PaymentCreditId", GuidOfField(distribution, ClientDistPayment)),
                ("DistributionDate", ParseDate(Value(distribution, ClientDistDate)) ?? DateTime.Today),
                ("TaxAllocation", _store.Amount(distribution, ClientDistTax)), ("InterestAllocation", _store.Amount(distribution, ClientDistInterest)),
                ("IsManuallyAllocated", kept.Count > 0), ("Allocations", new JArray(allocations)),
                ("InvoiceId", GuidOfField(distribution, ClientDistBill)));
        }

        private static JObject ClientAllocationDto(Guid id, Guid distributionId, decimal amount) =>
            Wire.Dto("PaymentDistributionAllocation", "MesaUtilities", ("Id", id), ("PaymentDistributionId", distributionId), ("Amount", amount));

        /// <summary>
        /// Set_SavePaymentDistributionAllocationsInBulk: [PaymentCreditDistribution[], reversalOf] -> []: each distribution sent with
        /// UpdateAllocations keeps the allocations sent (new ones get an id), so it is manually allocated from then on. An unknown
        /// distribution -> ErrorCode 3; allocations that do not add up to the distribution's amount are refused (ValidationError), and then nothing is kept.
        /// </summary>
        [WireMethod("Set_SavePaymentDistributionAllocationsInBulk")]
        private JToken[] SetSavePaymentDistributionAllocationsInBulk(RequestContext ctx)
        {
            SaveClientDistributionAllocations((ctx.Arg(0) as JArray ?? new JArray()).OfType<JObject>());
            return Reply();
        }

        private void SaveClientDistributionAllocations(IEnumerable<JObject> distributions)
        {
            var updates = new List<(Guid Id, List<JObject> Allocations)>();
            foreach (var d in distributions.Where(d => (bool?)d["UpdateAllocations"] == true))
            {
                var distribution = Guid.TryParse((string)d["Id"] ?? "", out var id) ? _store.GetObject(id) : null;
                if (distribution == null || distribution.ObjectType != 33)
                    throw new CBServerException(ErrorCodes.NotFound, $"No payment distribution {(string)d["Id"]}.");
                var allocations = (d["Allocations"] as JArray ?? new JArray()).OfType<JObject>().ToList();
                if (allocations.Sum(a => (decimal?)a["Amount"] ?? 0m) != _store.Amount(distribution, ClientDistAmount))
                    throw CBServerException.Validation(new[] { $"The allocations of the distribution do not add up to its amount of {Money(_store.Amount(distribution, ClientDistAmount))}." });
                updates.Add((id, allocations));
            }
            lock (_store.SyncRoot)
            {
                foreach (var (id, allocations) in updates)
                {
                    _store.PaymentAllocations.RemoveAll(a => a.DistributionId == id);
                    _store.PaymentAllocations.AddRange(allocations.Select(a => new StoredPaymentAllocation
                    {
                        Id = Guid.TryParse((string)a["Id"] ?? "", out var g) && g != Guid.Empty ? g : Guid.NewGuid(), DistributionId = id, Amount = (decimal?)a["Amount"] ?? 0m
                    }));
                }
            }
        }

        /// <summary>
        /// Set_SavePaymentUnallocatedByPayment: [PaymentCredit, unlockUnallocation] -> []: the payment's unallocated parts as sent (a
        /// known one gets the amount sent, its balance moved by as much; one without an id is added) and their distributions'
        /// allocations (as Set_SavePaymentDistributionAllocationsInBulk); the payment's unapplied balance (4853) becomes what its
        /// parts have left. An unknown payment or part -> ErrorCode 3.
        /// </summary>
        [WireMethod("Set_SavePaymentUnallocatedByPayment")]
        private JToken[] SetSavePaymentUnallocatedByPayment(RequestContext ctx)
        {
            var pc = ctx.Arg(0) as JObject ?? throw new CBServerException(ErrorCodes.BadParameter, "Set_SavePaymentUnallocatedByPayment: the payment is missing.");
            var payment = Guid.TryParse((string)pc["Id"] ?? "", out var id) ? _store.GetObject(id) : null;
            if (payment == null || payment.ObjectType != 48) throw new CBServerException(ErrorCodes.NotFound, "Set_SavePaymentUnallocatedByPayment: no such payment.");
            var parts = (pc["PaymentsUnallocated"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            lock (_store.SyncRoot)
            {
                var unknown = parts.Select(u => (int?)u["Id"]).FirstOrDefault(p => p.HasValue && !_store.Unallocated.Any(x => x.Id == p && x.PaymentId == payment.Id));
                if (unknown.HasValue) throw new CBServerException(ErrorCodes.NotFound, $"The payment has no unallocated part {unknown}.");
            }
            SaveClientDistributionAllocations(parts.SelectMany(u => (u["Distributions"] as JArray ?? new JArray()).OfType<JObject>()));
            lock (_store.SyncRoot)
            {
                foreach (var u in parts)
                {
                    var amount = (decimal?)u["Amount"] ?? 0m;
                    var part = _store.Unallocated.FirstOrDefault(x => x.Id == (int?)u["Id"] && x.PaymentId == payment.Id);
                    if (part == null)
                    {
                        _store.Unallocated.Add(new StoredUnallocated { Id = _store.NewUnallocatedId(), PaymentId = payment.Id, Amount = amount, Balance = amount });
                        continue;
                    }
                    part.Balance += amount - part.Amount;
                    part.Amount = amount;
                }
                payment.Values[PaymentUnappliedBalance] = Money(_store.Unallocated.Where(x => x.PaymentId == payment.Id).Sum(x => x.Balance));
            }
            return Reply();
        }

        /// <summary>
        /// Set_EnsurePaymentCreditsInBalance: ["id,id,..."] -> []: each payment's applied amount (4851) becomes the sum of its
        /// distributions, its unapplied balance (4853) its amount less that and less what refunds drew from its unallocated parts.
        /// </summary>
        [WireMethod("Set_EnsurePaymentCreditsInBalance")]
        private JToken[] SetEnsurePaymentCreditsInBalance(RequestContext ctx)
        {
            foreach (var part in (ctx.String(0) ?? "").Split(','))
            {
                var payment = Guid.TryParse(part, out var id) ? _store.GetObject(id) : null;
                if (payment == null || payment.ObjectType != 48) continue;
                var applied = _store.Find(33, ClientDistPayment, payment.Id.ToString()).Sum(d => _store.Amount(d, ClientDistAmount));
                decimal refunded;
                lock (_store.SyncRoot) refunded = _store.Unallocated.Where(u => u.PaymentId == payment.Id).Sum(u => u.Amount - u.Balance);
                _store.Put(48, payment.Id, new Dictionary<int, string> { { PaymentApplied, Money(applied) }, { PaymentUnappliedBalance, Money(_store.Amount(payment, PaymentAmount) - applied - refunded) } });
            }
            return Reply();
        }

        /// <summary>
        /// Get_GetPaymentCreditForDistributedUnallocatedPayment: [unallocatedId, distributedAmount] -> [CBObjectData] of the payment
        /// the unallocated part belongs to. An unknown part -> ErrorCode 3; an amount more than the part -> ValidationError.
        /// </summary>
        [WireMethod("Get_GetPaymentCreditForDistributedUnallocatedPayment")]
        private JToken[] GetGetPaymentCreditForDistributedUnallocatedPayment(RequestContext ctx)
        {
            var partId = ctx.RequiredInt(0);
            StoredUnallocated part;
            lock (_store.SyncRoot) part = _store.Unallocated.FirstOrDefault(u => u.Id == partId);
            var payment = part == null ? null : _store.GetObject(part.PaymentId);
            if (payment == null) throw new CBServerException(ErrorCodes.NotFound, $"No unallocated payment {partId}.");
            var distributed = decimal.TryParse(ctx.String(1), NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : 0m;
            if (Math.Abs(distributed) > Math.Abs(part.Amount))
                throw CBServerException.Validation(new[] { $"The distributed amount is more than the unallocated amount of {Money(part.Amount)}." });
            return Reply(ObjectData(payment.Id, payment.Name, 48));
        }

        #endregion

        #region Consolidated bills and QuickBooks

        // the parts of a bill's balance paid first, in order: tax, interest, expenses (the fees, the rest of the balance, come last)
        private static readonly int[] ConsolidatedTypeFirstBalances = { 3083, 3084, 3082 };

        /// <summary>
        /// Get_GetConsolidatedBillTypeFirstDistributions: [consolidatedBillId, paymentAmount, isCredit] -> [PaymentCreditDistribution[]]:
        /// the payment spread over the consolidated bill's bills (its children, oldest first) type by type: each bill's tax balance
        /// (3083) first, then its interest (3084), its expenses (3082) and last its fees (the rest of its balance, 3053); one
        /// distribution for each bill paid, with its tax and interest allocations. A credit is spread the same way. An unknown
        /// consolidated bill -> ErrorCode 3.
        /// </summary>
        [WireMethod("Get_GetConsolidatedBillTypeFirstDistributions")]
        private JToken[] GetGetConsolidatedBillTypeFirstDistributions(RequestContext ctx)
        {
            var consolidated = _store.GetObject(ctx.RequiredGuid(0));
            if (consolidated == null || consolidated.ObjectType != 69)
                throw new CBServerException(ErrorCodes.NotFound, "Get_GetConsolidatedBillTypeFirstDistributions: no such consolidated bill.");
            var left = decimal.TryParse(ctx.String(1), NumberStyles.Number, CultureInfo.InvariantCulture, out var a) ? a : 0m;
            var bills = _store.GetObjects(30).Where(o => o.ParentId == consolidated.Id && _store.Amount(o, InvoiceBalance) > 0)
                .OrderBy(o => ParseDate(Value(o, InvoiceIssueDate)) ?? DateTime.MinValue).ToList();

            var paid = bills.ToDictionary(o => o.Id, o => new decimal[ConsolidatedTypeFirstBalances.Length + 1]);
            for (int type = 0; type <= ConsolidatedTypeFirstBalances.Length; type++)
            {
                foreach (var bill in bills)
                {
                    var open = _store.Amount(bill, InvoiceBalance) - paid[bill.Id].Sum();
                    var due = type < ConsolidatedTypeFirstBalances.Length ? Math.Min(open, _store.Amount(bill, ConsolidatedTypeFirstBalances[type])) : open;
                    var pay = Math.Max(0m, Math.Min(left, due));
                    paid[bill.Id][type] += pay;
                    left -= pay;
                }
            }
            return Reply(new JArray(bills.Where(o => paid[o.Id].Sum() > 0).Select(o => (JToken)Wire.Dto("PaymentCreditDistribution", "MesaUtilities",
                ("Amount", paid[o.Id].Sum()), ("DistributionDate", DateTime.Today), ("TaxAllocation", paid[o.Id][0]), ("InterestAllocation", paid[o.Id][1]),
                ("InvoiceId", o.Id)))));
        }

        /// <summary>
        /// Set_AddToQuickbooks: [objectType, objectId(, quickbooksId)] -> [QuickbooksResult]: the object is linked to the QuickBooks
        /// company connected (server setting QuickBooks_RealmId): its QuickBooks id (3090) is the one given, else the one it has,
        /// else the next number; its realm (3091) and last sync (3093) are set. No company connected -> ValidationError, nothing
        /// linked; an unknown object (or one of another type) -> ErrorCode 3.
        /// </summary>
        [WireMethod("Set_AddToQuickbooks")]
        private JToken[] SetAddToQuickbooks(RequestContext ctx)
        {
            var realm = _store.GetServerSetting("QuickBooks_RealmId");
            if (string.IsNullOrWhiteSpace(realm)) throw CBServerException.Validation(new[] { "No QuickBooks company is connected." });
            var id = ctx.Guid(1);
            var obj = id.HasValue ? _store.GetObject(id.Value) : null;
            if (obj == null || obj.ObjectType != ctx.RequiredInt(0))
                throw new CBServerException(ErrorCodes.NotFound, $"Set_AddToQuickbooks: no object {ctx.String(1)} of object type {ctx.String(0)}.");
            lock (_store.SyncRoot)
            {
                var qbId = ctx.String(2) ?? Value(obj, QuickbooksLinkId) ?? (_store.Objects.Values.Count(o => o.Values.ContainsKey(QuickbooksLinkId)) + 1).ToString(CultureInfo.InvariantCulture);
                obj.Values[QuickbooksLinkId] = qbId;
                obj.Values[QuickbooksLinkRealm] = realm;
                obj.Values[QuickbooksLinkSynced] = Wire.IsoDate(DateTime.Now);
            }
            return Reply(Wire.Dto("QuickbooksResult", "MesaUtilities"));
        }

        #endregion
    }
}

// Stand-in for the product's CB server (the real server is not rebuilt).
// Handlers of the vendor bill reads (the bill with its line items, a bill's line items, the vendor line items on no bill yet) and of
// what a vendor bill payment is read back as (its distributions with their allocations, its unallocated prepaid parts), which a
// voided check's reversal needs. A vendor bill is an object of type 56, its line items the billing entries (32) whose field 3275
// names it; a payment is of type 57, its distributions of type 59. Every answer is computed from the store.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class Handlers
    {
        // vendor bills (56): number, issue date, vendor, tax item; billing entries: their vendor (a company)
        private const int VbNumber = 5601, VbIssueDate = 5602, VbVendor = 5655, VbTaxItem = 5697, VbEntryVendor = 3276;
        // vendor bill payments (57) and their distributions (59); 5952 names the unallocated part a distribution is drawn from (as 5252 does a refund's)
        private const int VbpDate = 5702, VbpType = 5703, VbpReference = 5704, VbpAccount = 5705, VbpReversal = 5706, VbpReversalOf = 5707, VbpVendor = 5708, VbpCheck = 5761;
        private const int VbpDistDate = 5902, VbpDistUnallocated = 5952;
        // vendor bill refund distributions (77): the amount a refund drew from an unallocated part
        private const int VbRefundDistAmount = 7704, VbRefundDistUnallocated = 7752;

        #region Vendor bills and their line items

        /// <summary>
        /// Get_GetVendorBillModelDetails: [billId, additionalFields, moreFieldIds (line item columns), groupPayments] -> [VendorBillModel]:
        /// number, issue date, vendor, tax item and the line items (with the columns asked for) of the bill (type 56); an empty model for
        /// no bill (a new one). An unknown bill -> ErrorCode 3. The model lists no payments, so groupPayments changes nothing.
        /// </summary>
        [WireMethod("Get_GetVendorBillModelDetails")]
        private JToken[] GetGetVendorBillModelDetails(RequestContext ctx)
        {
            var billId = ctx.Guid(0);
            if (!billId.HasValue) return Reply(VendorBillModelDto(null, new List<JObject>(), 0));
            var bill = _store.GetObject(billId.Value);
            if (bill == null || bill.ObjectType != 56) throw new CBServerException(ErrorCodes.NotFound, $"Vendor bill {billId} not found.");
            var columns = LineItemColumns(ctx, 1);
            var lines = VendorBillEntries(billId.Value).Select(e => VendorLineItemDto(e, columns)).ToList();
            return Reply(VendorBillModelDto(bill, lines, lines.Count));
        }

        /// <summary>
        /// Get_GetVendorBillLineItems: [billId, startDate, endDate, filterVendor, filterMatter, additionalFields, moreFieldIds, start, take]
        /// -> [VendorBillModel{LineItems, TotalLineItemCount}]: a page of the bill's line items, filtered as LineItemsPage says (the person is the
        /// vendor, field 3276), and how many there are.
        /// </summary>
        [WireMethod("Get_GetVendorBillLineItems")]
        private JToken[] GetGetVendorBillLineItems(RequestContext ctx)
        {
            return Reply(VendorLinesPage(VendorBillEntries(ctx.RequiredGuid(0)), ctx, ctx.Guid(3)));
        }

        /// <summary>
        /// Get_GetUnbilledVendorLineItems: [billId, startDate, endDate, filterVendor, filterMatter, additionalFields, moreFieldIds, start, take]
        /// -> [VendorBillModel{LineItems, TotalLineItemCount}]: the line items of a vendor (field 3276) that are on no vendor bill yet, filtered
        /// and paged as Get_GetVendorBillLineItems does; with no vendor asked for, the vendor of the bill given (field 5655).
        /// </summary>
        [WireMethod("Get_GetUnbilledVendorLineItems")]
        private JToken[] GetGetUnbilledVendorLineItems(RequestContext ctx)
        {
            var billId = ctx.Guid(0);
            var vendor = ctx.Guid(3) ?? (billId.HasValue ? GuidOfField(_store.GetObject(billId.Value), VbVendor) : (Guid?)null);
            var unbilled = _store.GetObjects(32).Where(e => string.IsNullOrEmpty(Value(e, EntryVendorBill)) && !string.IsNullOrEmpty(Value(e, VbEntryVendor)));
            return Reply(VendorLinesPage(unbilled, ctx, vendor == Guid.Empty ? null : vendor));
        }

        private IEnumerable<StoredObject> VendorBillEntries(Guid billId) => _store.Find(32, EntryVendorBill, billId.ToString());

        private JObject VendorLinesPage(IEnumerable<StoredObject> entries, RequestContext ctx, Guid? vendor)
        {
            var columns = LineItemColumns(ctx);
            var (page, count) = LineItemsPage(ctx, entries, VbEntryVendor, vendor);
            return VendorBillModelDto(null, page.Select(e => VendorLineItemDto(e, columns)).ToList(), count);
        }

        private JObject VendorLineItemDto(StoredObject entry, List<string> columns) => LineItemDto(entry, GuidOfField(entry, EntryInvoice), columns);

        private JObject VendorBillModelDto(StoredObject bill, List<JObject> lines, int count)
        {
            var vendor = _store.GetLinkedObject(bill, VbVendor);
            return Wire.Dto("VendorBillModel", "MesaUtilities",
                ("BillNumber", bill == null ? null : Value(bill, VbNumber)),
                ("IssueDate", bill == null ? null : Value(bill, VbIssueDate)),
                ("VendorId", vendor?.Id ?? Guid.Empty),
                ("VendorName", vendor?.Name),
                ("TaxItem", GuidOfField(bill, VbTaxItem)),
                ("AdditionalFields", new JArray()),
                ("LineItems", lines),
                ("TotalLineItemCount", count));
        }

        #endregion

        #region Vendor bill payments read back

        /// <summary>
        /// Get_GetVendorBillPayment: [paymentId] -> [VendorBillPayment]: the payment's vendor, account, date, amount, type, reference, notes,
        /// check, reversal links, its distributions (those drawn from no unallocated part) and its unallocated parts with the distributions
        /// drawn from each. An unknown payment -> ErrorCode 3.
        /// </summary>
        [WireMethod("Get_GetVendorBillPayment")]
        private JToken[] GetGetVendorBillPayment(RequestContext ctx)
        {
            var id = ctx.Guid(0);
            var payment = id.HasValue ? _store.GetObject(id.Value) : null;
            if (payment == null || payment.ObjectType != 57) throw new CBServerException(ErrorCodes.NotFound, $"Vendor bill payment {id} not found.");
            List<StoredVendorBillUnallocated> rows;
            lock (_store.SyncRoot) rows = _store.VendorBillUnallocated.Where(u => u.PaymentId == payment.Id).ToList();
            var account = (int)FieldNumber(payment, VbpAccount);
            return Reply(Wire.Dto("VendorBillPayment", "MesaUtilities",
                ("Id", payment.Id), ("VendorId", GuidOfField(payment, VbpVendor)), ("AccountId", account),
                ("DateReceived", ParseDate(Value(payment, VbpDate)) ?? DateTime.MinValue), ("Amount", _store.Amount(payment, VendorPaymentAmount)),
                ("TotalPrepaidAmount", rows.Sum(u => u.Amount)), ("VendorBillPaymentType", Value(payment, VbpType)),
                ("ReferenceNumber", Value(payment, VbpReference)), ("Notes", Value(payment, Description)), ("CheckId", GuidOfField(payment, VbpCheck)),
                ("HasBankAccount", IsOperatingAccount(account)), ("ToBePrinted", FieldFlag(payment, ChkToBePrinted)),
                ("ReversalId", GuidOfField(payment, VbpReversal)), ("ReversalOf", GuidOfField(payment, VbpReversalOf)),
                ("Distributions", _store.Find(59, VendorDistPayment, payment.Id.ToString()).Where(d => Value(d, VbpDistUnallocated) == null).Select(VendorDistributionDto).ToList()),
                ("VendorBillPaymentsUnallocated", rows.Select(VendorUnallocatedDto).ToList())));
        }

        /// <summary>
        /// Get_GetVendorBillPaymentDistribution: [distributionId] -> [VendorBillPaymentDistribution] with its allocations: its amount laid
        /// on the bill's line items by date, each up to the line's total. An unknown distribution -> ErrorCode 3.
        /// </summary>
        [WireMethod("Get_GetVendorBillPaymentDistribution")]
        private JToken[] GetGetVendorBillPaymentDistribution(RequestContext ctx)
        {
            var id = ctx.RequiredGuid(0);
            var dist = _store.GetObject(id);
            if (dist == null || dist.ObjectType != 59) throw new CBServerException(ErrorCodes.NotFound, $"Vendor bill payment distribution {id} not found.");
            return Reply(VendorDistributionDto(dist));
        }

        private JObject VendorDistributionDto(StoredObject dist)
        {
            var left = _store.Amount(dist, VendorDistAmount);
            var allocations = new List<JObject>();
            foreach (var line in _store.Find(32, EntryVendorBill, Value(dist, VendorDistBill)).OrderBy(e => ParseDate(Value(e, EntryDate)) ?? DateTime.MinValue))
            {
                var part = Math.Sign(left) * Math.Min(Math.Abs(left), Math.Abs(_store.Amount(line, EntryTotal)));
                if (part == 0) continue;
                allocations.Add(Wire.Dto("PaymentDistributionAllocation", "MesaUtilities", ("Id", line.Id), ("PaymentDistributionId", dist.Id), ("Amount", part)));
                left -= part;
            }
            var unallocated = Value(dist, VbpDistUnallocated);
            return Wire.Dto("VendorBillPaymentDistribution", "MesaUtilities.VendorModels",
                ("Id", dist.Id), ("VendorBillPaymentId", GuidOfField(dist, VendorDistPayment)), ("VendorBillId", GuidOfField(dist, VendorDistBill)),
                ("Amount", _store.Amount(dist, VendorDistAmount)), ("DistributionDate", ParseDate(Value(dist, VbpDistDate)) ?? DateTime.MinValue),
                ("VendorBillPaymentUnallocatedId", unallocated == null ? null : (object)int.Parse(unallocated, CultureInfo.InvariantCulture)),
                ("Allocations", allocations));
        }

        #endregion

        #region Unallocated (prepaid) parts of vendor bill payments

        /// <summary>
        /// Crm_SaveVendorbillPaymentsUnallocated: [VendorBillPaymentUnallocated[], recalcPayments] -> []: each part saved (a new one, Id null,
        /// gets the next id; a known one sent with UpdatePrepaidAccountId gets only its account); with recalcPayments its balance is its
        /// amount less what the distributions and refund distributions drawn from it took.
        /// </summary>
        [WireMethod("Crm_SaveVendorbillPaymentsUnallocated")]
        private JToken[] CrmSaveVendorbillPaymentsUnallocated(RequestContext ctx)
        {
            var recalc = ctx.Bool(1);
            lock (_store.SyncRoot)
            {
                foreach (var row in (ctx.Arg(0) as JArray ?? new JArray()).OfType<JObject>())
                {
                    var id = (int?)row["Id"];
                    var u = id.HasValue ? _store.VendorBillUnallocated.FirstOrDefault(x => x.Id == id.Value) : null;
                    if (u != null && (bool?)row["UpdatePrepaidAccountId"] == true)
                    {
                        u.AccountId = (int?)row["AccountId"];
                        if (recalc) RefigureVendorUnallocated(u);
                        continue;
                    }
                    if (u == null)
                    {
                        u = new StoredVendorBillUnallocated { Id = _store.NewUnallocatedId() };
                        _store.VendorBillUnallocated.Add(u);
                    }
                    u.PaymentId = Guid.TryParse((string)row["PaymentId"] ?? "", out var p) ? p : Guid.Empty;
                    u.ObjectId = Guid.TryParse((string)row["ObjectId"] ?? "", out var o) ? o : (Guid?)null;
                    u.AccountId = (int?)row["AccountId"];
                    u.Amount = (decimal?)row["Amount"] ?? 0m;
                    u.Balance = (decimal?)row["Balance"] ?? 0m;
                    u.EntryDate = ParseDate((string)row["EntryDate"]) ?? DateTime.Today;
                    u.IsRefunded = (bool?)row["IsRefunded"] ?? false;
                    if (recalc) RefigureVendorUnallocated(u);
                }
            }
            return Reply();
        }

        /// <summary>
        /// Crm_GetVendorBillPaymentsUnallocated: [paymentId, vendorId] -> [VendorBillPaymentUnallocated[]] of the payment, or (no payment
        /// given) of all the vendor's payments (field 5708), each with its balance figured anew (a refund distribution is saved as a plain
        /// object). Given a vendor bill's id instead of a payment's: a row for each payment distributed to the bill, its amount less what it
        /// paid on the bill left as balance, refunded when one of its parts is.
        /// </summary>
        [WireMethod("Crm_GetVendorBillPaymentsUnallocated")]
        private JToken[] CrmGetVendorBillPaymentsUnallocated(RequestContext ctx)
        {
            var paymentId = ctx.Guid(0);
            var vendor = ctx.Guid(1);
            var bill = paymentId.HasValue ? _store.GetObject(paymentId.Value) : null;
            if (bill != null && bill.ObjectType == 56)
            {
                lock (_store.SyncRoot)
                    return Reply(new JArray(_store.Find(59, VendorDistBill, bill.Id.ToString()).GroupBy(d => GuidOfField(d, VendorDistPayment)).Select(g =>
                    {
                        var amount = _store.Amount(_store.GetObject(g.Key), VendorPaymentAmount);
                        return (JToken)VendorUnallocatedDto(new StoredVendorBillUnallocated { PaymentId = g.Key, Amount = amount, Balance = amount - g.Sum(d => _store.Amount(d, VendorDistAmount)),
                            IsRefunded = _store.VendorBillUnallocated.Any(u => u.PaymentId == g.Key && u.IsRefunded) });
                    })));
            }
            var payments = paymentId.HasValue ? new List<Guid> { paymentId.Value }
                : vendor.HasValue ? _store.Find(57, VbpVendor, vendor.Value.ToString()).Select(p => p.Id).ToList() : new List<Guid>();
            List<StoredVendorBillUnallocated> rows;
            lock (_store.SyncRoot)
            {
                rows = _store.VendorBillUnallocated.Where(u => payments.Contains(u.PaymentId)).ToList();
                rows.ForEach(RefigureVendorUnallocated);
            }
            return Reply(new JArray(rows.Select(u => (JToken)VendorUnallocatedDto(u))));
        }

        /// <summary>Set_DeleteVendorBillPaymentUnallocated: [unallocatedId] -> []; the part is removed. An unknown one -> ErrorCode 3.</summary>
        [WireMethod("Set_DeleteVendorBillPaymentUnallocated")]
        private JToken[] SetDeleteVendorBillPaymentUnallocated(RequestContext ctx)
        {
            var id = ctx.RequiredInt(0);
            lock (_store.SyncRoot)
            {
                if (_store.VendorBillUnallocated.RemoveAll(u => u.Id == id) == 0)
                    throw new CBServerException(ErrorCodes.NotFound, $"Unallocated vendor bill payment {id} not found.");
            }
            return Reply();
        }

        /// <summary>
        /// Set_SetUnallocatedIdForVendorBillPaymentDistribution: [distributionId, unallocatedId] -> []: the distribution is drawn from that
        /// unallocated part (field 5952), whose balance is figured anew. An unknown distribution or part -> ErrorCode 3.
        /// </summary>
        [WireMethod("Set_SetUnallocatedIdForVendorBillPaymentDistribution")]
        private JToken[] SetSetUnallocatedIdForVendorBillPaymentDistribution(RequestContext ctx)
        {
            var dist = _store.GetObject(ctx.RequiredGuid(0));
            var id = ctx.RequiredInt(1);
            lock (_store.SyncRoot)
            {
                var u = _store.VendorBillUnallocated.FirstOrDefault(x => x.Id == id);
                if (dist == null || dist.ObjectType != 59 || u == null)
                    throw new CBServerException(ErrorCodes.NotFound, "Set_SetUnallocatedIdForVendorBillPaymentDistribution: no such distribution or unallocated part.");
                dist.Values[VbpDistUnallocated] = id.ToString(CultureInfo.InvariantCulture);
                RefigureVendorUnallocated(u);
            }
            return Reply();
        }

        /// <summary>
        /// Get_GetDefaultPrepaidAccountForObject: [objectId] -> [account id]: the object's setting "DefaultAccountSettings"/12 (vendor prepaid),
        /// else server setting "DefaultAccountSettings_12", else 0.
        /// </summary>
        [WireMethod("Get_GetDefaultPrepaidAccountForObject")]
        private JToken[] GetGetDefaultPrepaidAccountForObject(RequestContext ctx)
        {
            var value = _store.GetObjectThenSystemSetting(ctx.RequiredGuid(0), "DefaultAccountSettings", "12");
            return Reply(int.TryParse(value, out var id) ? id : 0);
        }

        // a part's balance: its amount less what distributions and refund distributions drew from it; refunded once a refund drew on it
        private void RefigureVendorUnallocated(StoredVendorBillUnallocated u)
        {
            var id = u.Id.ToString(CultureInfo.InvariantCulture);
            var refunds = _store.Find(77, VbRefundDistUnallocated, id);
            u.Balance = u.Amount - _store.Find(59, VbpDistUnallocated, id).Sum(d => _store.Amount(d, VendorDistAmount)) - refunds.Sum(d => _store.Amount(d, VbRefundDistAmount));
            u.IsRefunded |= refunds.Count > 0;
        }

        private JObject VendorUnallocatedDto(StoredVendorBillUnallocated u)
        {
            return Wire.Dto("VendorBillPaymentUnallocated", "MesaUtilities.VendorModels",
                ("Id", u.Id), ("PaymentId", u.PaymentId), ("ObjectId", u.ObjectId), ("AccountId", u.AccountId), ("Amount", u.Amount), ("Balance", u.Balance),
                ("EntryDate", u.EntryDate), ("IsRefunded", u.IsRefunded),
                ("Distributions", _store.Find(59, VbpDistUnallocated, u.Id.ToString(CultureInfo.InvariantCulture)).Select(VendorDistributionDto).ToList()));
        }

        #endregion
    }
}

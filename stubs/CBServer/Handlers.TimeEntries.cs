// Stand-in for the product's CB server (the real server is not rebuilt).
// Handlers of the time and expense entry requests (BillingHelper): a time entry's rate and its source, saving a time or expense
// entry, per-user permissions, whether an entry's bill is paid, and the line items of an invoice, the unbilled ones and the
// billed history, each read from the billing entries (object type 32) of the store as LineItemModel DTOs.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class Handlers
    {
        // billing entry fields read by the time entry handlers (beside those in Handlers.Billing.cs)
        private const int TimeEntryUser = 3253, TimeEntryStartTime = 3265, TimeEntryEndTime = 3266;
        // BillingRateTypes values: those the rate rule gives, and the last one
        private const int RateSourceNone = 0, RateSourceTimekeeperDefault = 2, RateSourceMatterTimekeeper = 7, RateSourceBillingCode = 14;

        #region Rates and saving

        /// <summary>
        /// Crm_GetTimeExpenseAddlInfo: [userId, objectId, productId, entryDate] -> [TimeExpenseAdditionalInfo]: the client's class has no members,
        /// so the answer is an empty one.
        /// </summary>
        [WireMethod("Crm_GetTimeExpenseAddlInfo")]
        private JToken[] CrmGetTimeExpenseAddlInfo(RequestContext ctx)
        {
            return Reply(Wire.Dto("TimeExpenseAdditionalInfo", "MesaUtilities.InvoiceModels"));
        }

        /// <summary>
        /// Crm_SaveTimeExpense: [entryId (empty: new), fieldChanges [{Key:"32:itemType", Value}], linkedObjectId, startTimer, rateType, sourceRateTableId,
        /// plaidTransactionId, isClassTime, hasTimekeeperChanged] -> [CBObjectData] of the billing entry (object type 32), linked to (its parent is) the
        /// billable object. A time entry sent without a rate (hidden rates) gets the rate of TimeEntryRateFor when it is new or its timekeeper
        /// changed, and that rate's source; else the source sent is recorded. startTimer starts its timer now. A field of another object type
        /// -> ErrorCode 1; an unknown billable object or an entry id of another object type -> ErrorCode 3.
        /// </summary>
        [WireMethod("Crm_SaveTimeExpense")]
        private JToken[] CrmSaveTimeExpense(RequestContext ctx)
        {
            var entryId = ctx.Guid(0);
            var existing = entryId.HasValue ? _store.GetObject(entryId.Value) : null;
            if (existing != null && existing.ObjectType != 32)
                throw new CBServerException(ErrorCodes.NotFound, $"Crm_SaveTimeExpense: {entryId} is not a billing entry.");
            var linkedId = ctx.Guid(2);
            var linked = linkedId.HasValue ? _store.GetObject(linkedId.Value) : null;
            if (linkedId.HasValue && linked == null)
                throw new CBServerException(ErrorCodes.NotFound, $"Crm_SaveTimeExpense: billable object {linkedId} not found.");

            var errors = new List<string>();
            var values = new Dictionary<int, string>();
            foreach (var (itemType, value) in FieldChanges(ctx.Arg(1), 32, errors)) values[itemType] = value;
            if (errors.Count > 0) throw CBServerException.Validation(errors);
            var isTime = ctx.Bool(7, true);
            var rateType = ctx.Int(4) ?? RateSourceNone;
            var source = ctx.Guid(5) ?? Guid.Empty;
            if (isTime && !values.ContainsKey(EntryPrice) && (existing == null || ctx.Bool(8, true)))
            {
                var current = new StoredObject { Values = new Dictionary<int, string>(existing?.Values ?? new Dictionary<int, string>()) };
                foreach (var change in values) current.Values[change.Key] = change.Value;
                var (rate, computedType, computedSource) = TimeEntryRateFor(GuidOfField(current, TimeEntryUser), GuidOfField(current, EntryProduct), linkedId ?? existing?.ParentId);
                values[EntryPrice] = values[EntryActualPrice] = Money(rate);
                (rateType, source) = (computedType, computedSource);
            }
            if (ctx.Bool(3))
            {
                values[TimeEntryStartTime] = Wire.IsoDate(DateTime.Now);
                values[TimeEntryEndTime] = null;
            }

            var entry = _store.Put(32, entryId, values);
            if (linked != null)
            {
                lock (_store.SyncRoot)
                {
                    entry.ParentId = linked.Id;
                    entry.ParentType = linked.ObjectType;
                }
            }
            if (isTime) _store.SetTimeEntryRateSource(entry.Id, rateType, source);
            return Reply(ObjectData(entry.Id, entry.Name, 32));
        }

        /// <summary>
        /// Set_UpdateTimeEntryRateSource: [entryId, rateType (BillingRateTypes), sourceRateTableId] -> []; records where the entry's rate came from.
        /// An unknown billing entry -> ErrorCode 3; a rate type that is no BillingRateTypes value -> ErrorCode 1002.
        /// </summary>
        [WireMethod("Set_UpdateTimeEntryRateSource")]
        private JToken[] SetUpdateTimeEntryRateSource(RequestContext ctx)
        {
            var entryId = ctx.RequiredGuid(0);
            var rateType = ctx.RequiredInt(1);
            if (rateType < -1 || rateType > RateSourceBillingCode)
                throw new CBServerException(ErrorCodes.BadParameter, $"Set_UpdateTimeEntryRateSource: {rateType} is no rate type.");
            var entry = _store.GetObject(entryId);
            if (entry == null || entry.ObjectType != 32)
                throw new CBServerException(ErrorCodes.NotFound, $"Set_UpdateTimeEntryRateSource: billing entry {entryId} not found.");
            _store.SetTimeEntryRateSource(entryId, rateType, ctx.Guid(2) ?? Guid.Empty);
            return Reply();
        }

        /// <summary>
        /// Get_GetPerUserPermission: [key, subKey] -> [bool] whether the session's user has the permission: its Permissions hold "key.subKey"
        /// (e.g. "Billing.CanManageBilling").
        /// </summary>
        [WireMethod("Get_GetPerUserPermission")]
        private JToken[] GetGetPerUserPermission(RequestContext ctx)
        {
            return Reply(_store.HasPermission(ctx.Session.UserId, ctx.String(0) + "." + ctx.String(1)));
        }

        /// <summary>
        /// Get_GetPaidInFullStatus: [entryId] -> [bool] whether the bill the entry is on (its invoice, else its vendor bill) holds a balance of
        /// zero or less; an empty id -> false, an unknown billing entry -> ErrorCode 3.
        /// </summary>
        [WireMethod("Get_GetPaidInFullStatus")]
        private JToken[] GetGetPaidInFullStatus(RequestContext ctx)
        {
            var entryId = ctx.Guid(0);
            if (!entryId.HasValue) return Reply(false);
            var entry = _store.GetObject(entryId.Value);
            if (entry == null || entry.ObjectType != 32)
                throw new CBServerException(ErrorCodes.NotFound, $"Get_GetPaidInFullStatus: billing entry {entryId} not found.");
            var invoice = _store.GetLinkedObject(entry, EntryInvoice);
            var bill = invoice ?? _store.GetLinkedObject(entry, EntryVendorBill);
            var balance = invoice != null ? InvoiceBalance : VendorBillBalance;
            return Reply(bill != null && Value(bill, balance) != null && _store.Amount(bill, balance) <= 0);
        }

        #endregion

        #region Line items

        /// <summary>
        /// Get_GetInvoiceLineItems: [invoiceId, startDate, endDate, userId, matterId, additionalFields, moreFieldIds (line item columns), start,
        /// take] -> [InvoiceModel{InvoiceId, TotalLineItemCount, LineItems}]: a page of the billing entries on the invoice (field 3230), filtered
        /// as LineItemsPage says. An unknown invoice -> ErrorCode 3.
        /// </summary>
        [WireMethod("Get_GetInvoiceLineItems")]
        private JToken[] GetGetInvoiceLineItems(RequestContext ctx)
        {
            var invoiceId = ctx.RequiredGuid(0);
            var invoice = _store.GetObject(invoiceId);
            if (invoice == null || invoice.ObjectType != 30)
                throw new CBServerException(ErrorCodes.NotFound, $"Invoice {invoiceId} not found.");
            return Reply(TimeEntryLineItems(ctx, _store.Find(32, EntryInvoice, invoiceId.ToString()), invoiceId));
        }

        /// <summary>
        /// Get_GetUnbilledLineItems: [invoiceId (null for a pre-bill), startDate, endDate, userId, matterId, additionalFields, moreFieldIds, start,
        /// take] -> [InvoiceModel{InvoiceId, TotalLineItemCount, LineItems}]: a page of the billing entries on no invoice (field 3230 empty),
        /// filtered as LineItemsPage says; with an invoice, only those of its matter (its InvoiceBillableLookup field, default 1000151). An unknown
        /// invoice -> ErrorCode 3.
        /// </summary>
        [WireMethod("Get_GetUnbilledLineItems")]
        private JToken[] GetGetUnbilledLineItems(RequestContext ctx)
        {
            var invoiceId = ctx.Guid(0);
            Guid? matter = null;
            if (invoiceId.HasValue)
            {
                var invoice = _store.GetObject(invoiceId.Value);
                if (invoice == null || invoice.ObjectType != 30)
                    throw new CBServerException(ErrorCodes.NotFound, $"Invoice {invoiceId} not found.");
                matter = GuidOfField(invoice, BillableLookup);
            }
            var unbilled = _store.GetObjects(32).Where(o => string.IsNullOrEmpty(Value(o, EntryInvoice)) && (!matter.HasValue || o.ParentId == matter));
            return Reply(TimeEntryLineItems(ctx, unbilled, invoiceId ?? Guid.Empty));
        }

        /// <summary>
        /// GetBillingHistoryEntries: [BillHistoryEntryFilter, additionalFields, moreFieldIds, startIndex (1-based), pageSize (0: all)]
        /// -> [LineItemModel[], count, next startIndex, count + 1]: a page of the billed entries (on an invoice) dated from StartEntryDate to
        /// EndEntryDate, by date; with HistoryBillStatementOfAccountSetting Open (1), only those of bills with a balance. The caller pages while
        /// the next startIndex is below the last slot.
        /// </summary>
        [WireMethod("GetBillingHistoryEntries")]
        private JToken[] GetBillingHistoryEntries(RequestContext ctx)
        {
            var filter = ctx.Arg(0) as JObject ?? throw new CBServerException(ErrorCodes.BadParameter, "GetBillingHistoryEntries: the filter is missing.");
            var from = ParseDate((string)filter["StartEntryDate"])?.Date;
            var to = ParseDate((string)filter["EndEntryDate"])?.Date;
            var openOnly = (int?)filter["HistoryBillStatementOfAccountSetting"] == 1;
            var columns = LineItemColumns(ctx, 1);
            var billed = _store.GetObjects(32)
                .Select(o => new { o, bill = _store.GetLinkedObject(o, EntryInvoice), date = ParseDate(Value(o, EntryDate))?.Date })
                .Where(x => x.bill != null && x.bill.ObjectType == 30 && (!openOnly || _store.Amount(x.bill, InvoiceBalance) != 0)
                            && (!from.HasValue || x.date >= from) && (!to.HasValue || x.date <= to))
                .OrderBy(x => x.date ?? DateTime.MinValue).ToList();
            var start = Math.Max(1, ctx.Int(3) ?? 1);
            var size = ctx.Int(4) ?? 0;
            var page = billed.Skip(start - 1).Take(size > 0 ? size : int.MaxValue).ToList();
            return Reply(page.Select(x => TimeEntryLineDto(x.o, x.bill.Id, columns)).ToList(), billed.Count, start + page.Count, billed.Count + 1);
        }

        /// <summary>
        /// Get_GetBasicInvoiceModel: [invoiceId] -> [InvoiceModel]: the invoice's header as Get_GetInvoiceModelDetails gives it, without its line items
        /// (TotalLineItemCount counts them). An unknown invoice -> ErrorCode 3.
        /// </summary>
        [WireMethod("Get_GetBasicInvoiceModel")]
        private JToken[] GetGetBasicInvoiceModel(RequestContext ctx)
        {
            var model = (JObject)GetGetInvoiceModelDetails(ctx)[0];
            var count = ((JArray)model["LineItems"]).Count;
            model.Remove("LineItems");
            model.Add("TotalLineItemCount", count);
            return Reply(model);
        }

        #endregion

        #region Helpers

        // The rate of a timekeeper's time on a billable object with a product: the object's rate for the timekeeper (its object setting
        // "BillingRate"/userId), else the product's price (field 3102, a billing code rate), else the timekeeper's default rate (the user's
        // object setting "BillingRate"/"Default"), else none
        private (decimal Rate, int RateType, Guid Source) TimeEntryRateFor(Guid userId, Guid productId, Guid? objectId)
        {
            if (userId != Guid.Empty && objectId.HasValue && Number(_store.GetObjectSetting(objectId, "BillingRate", userId.ToString())) is decimal objectRate)
                return (objectRate, RateSourceMatterTimekeeper, objectId.Value);
            var product = _store.GetObject(productId);
            if (product != null && Value(product, ProductPrice) != null)
                return (_store.Amount(product, ProductPrice), RateSourceBillingCode, product.Id);
            if (userId != Guid.Empty && Number(_store.GetObjectSetting(userId, "BillingRate", "Default")) is decimal defaultRate)
                return (defaultRate, RateSourceTimekeeperDefault, userId);
            return (0m, RateSourceNone, Guid.Empty);
        }

        // The InvoiceModel of a page of line items (LineItemsPage), the timekeeper (field 3253) asked for as the person
        private JObject TimeEntryLineItems(RequestContext ctx, IEnumerable<StoredObject> entries, Guid invoiceId)
        {
            var columns = LineItemColumns(ctx);
            var (page, count) = LineItemsPage(ctx, entries, TimeEntryUser);
            return Wire.Dto("InvoiceModel", "MesaUtilities.InvoiceModels", ("InvoiceId", invoiceId), ("TotalLineItemCount", count),
                ("LineItems", page.Select(o => TimeEntryLineDto(o, invoiceId, columns)).ToList()));
        }

        // A page of line items asked for as [id, startDate, endDate, person, matter, additionalFields, moreFieldIds, start, take]: the entries
        // dated from startDate to endDate, of the person (field personField names it) and of the matter (the entry's linked object) asked for,
        // by date; start is the position in that list (0: the first), take 0 or less: all. Returns the page and how many passed.
        private (List<StoredObject> Page, int Count) LineItemsPage(RequestContext ctx, IEnumerable<StoredObject> entries, int personField, Guid? person = null)
        {
            var from = ParseDate(ctx.String(1))?.Date;
            var to = ParseDate(ctx.String(2))?.Date;
            person = person ?? ctx.Guid(3);
            var matter = ctx.Guid(4);
            var take = ctx.Int(8) ?? 0;
            var passing = entries.Select(o => new { o, date = ParseDate(Value(o, EntryDate))?.Date })
                .Where(x => (!from.HasValue || x.date >= from) && (!to.HasValue || x.date <= to)
                            && (!person.HasValue || GuidOfField(x.o, personField) == person) && (!matter.HasValue || x.o.ParentId == matter))
                .OrderBy(x => x.date ?? DateTime.MinValue).Select(x => x.o).ToList();
            return (passing.Skip(Math.Max(0, ctx.Int(7) ?? 0)).Take(take > 0 ? take : int.MaxValue).ToList(), passing.Count);
        }

        // the line item columns asked for in two parameters (5 and 6 with a page of line items)
        private static List<string> LineItemColumns(RequestContext ctx, int first = 5) => ColumnFieldIds(ctx.Arg(first), 32).Concat(ColumnFieldIds(ctx.Arg(first + 1), 32)).Distinct().ToList();

        // A billing entry as LineItemDto gives it, with its timekeeper and the rate source recorded for it
        private JObject TimeEntryLineDto(StoredObject entry, Guid invoiceId, List<string> columns)
        {
            var dto = LineItemDto(entry, invoiceId, columns);
            var source = _store.GetTimeEntryRateSource(entry.Id);
            dto.Add("User", Wire.ToToken(GuidOfField(entry, TimeEntryUser)));
            dto.Add("RateType", source?.RateType ?? RateSourceNone);
            dto.Add("SourceRateTableId", Wire.ToToken(source?.SourceRateTableId ?? Guid.Empty));
            return dto;
        }

        #endregion
    }
}

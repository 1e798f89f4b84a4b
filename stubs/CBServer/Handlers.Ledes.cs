// Stand-in for the product's CB server (the real server is not rebuilt).
// Handlers of the requests that e-billing (LEDES) and NACHA files send: the e-bill setting, the invoice model with its
// line items and timekeepers, object lists, taxes, the EBilling settings group, the invoice grid settings and accounts.
// Each answer is computed from the store: an invoice is an object of type 30, its line items the billing entries
// (type 32) whose field 3230 links to it; field numbers are those of MesaUtilities' CBTypeFields.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class Handlers
    {
        #region Entities and accounts

        /// <summary>
        /// Get_GetEntityById: [assembly-qualified class name, id, include] -> [the record as that class, or null when there is none].
        /// </summary>
        [WireMethod("Get_GetEntityById")]
        private JToken[] GetGetEntityById(RequestContext ctx)
        {
            var (name, ns) = Wire.SplitTypeName(ctx.String(0) ?? "");
            var id = ctx.RequiredInt(1);
            return Reply(RecordDto(name, ns, id, ("id", id)));
        }

        /// <summary>Get_GetAccountFullDetails: [accountId, getSegmentValues, isCashBasis] -> [AccountModel or null].</summary>
        [WireMethod("Get_GetAccountFullDetails")]
        private JToken[] GetGetAccountFullDetails(RequestContext ctx)
        {
            var id = ctx.RequiredInt(0);
            return Reply(RecordDto("AccountModel", "MesaUtilities", id, ("AccountId", id)));
        }

        private JObject RecordDto(string name, string ns, int id, (string Name, object Value) key)
        {
            var record = _store.GetRecord(string.IsNullOrEmpty(ns) ? name : ns + "." + name, id);
            if (record == null) return null;
            var dto = Wire.Dto(name, ns, key);
            foreach (var p in record.Properties().Where(p => dto.Property(p.Name) == null))
            {
                dto.Add(p.Name, p.Value.DeepClone());
            }
            return dto;
        }

        #endregion

        #region Invoices

        /// <summary>
        /// Get_GetInvoiceModelDetails: [invoiceId, additionalFields (line item columns), moreFieldIds, groupPayments,
        /// invoiceMoreFieldIds (invoice columns), forPrint, getDocument] -> [InvoiceModel]: number, date, tax rate, discount,
        /// interest, balance, the bill-to block of the invoice's company, the invoice columns asked for, the trust accounts with the
        /// replenishment the bill asks for (Get_GetTrustAccountsWithCalculatedBal) and the line items
        /// (with their product, activity and location codes, timekeeper and the line item columns asked for).
        /// No invoice (a new bill) -> the empty model; an unknown invoice -> ErrorCode 3.
        /// </summary>
        [WireMethod("Get_GetInvoiceModelDetails")]
        private JToken[] GetGetInvoiceModelDetails(RequestContext ctx)
        {
            var gridSettings = new JObject { { "Columns", new JArray() } };
            // a new bill (no id yet): the empty model
            if (!ctx.Guid(0).HasValue) return Reply(Wire.Dto("InvoiceModel", "MesaUtilities.InvoiceModels", ("InvoiceGridSettings", gridSettings), ("LineItems", new JArray())));
            var invoiceId = ctx.RequiredGuid(0);
            var invoice = _store.GetObject(invoiceId);
            if (invoice == null || invoice.ObjectType != 30)
                throw new CBServerException(ErrorCodes.NotFound, $"Invoice {invoiceId} not found.");

            var lineColumns = ColumnFieldIds(ctx.Arg(1), 32);
            var lines = _store.GetObjects(32).Where(o => _store.GetLinkedObject(o, EntryInvoice)?.Id == invoiceId)
                .Select(o => LineItemDto(o, invoiceId, lineColumns)).ToList();

            var company = _store.GetLinkedObject(invoice, 3004);
            var address = _store.GetLinkedObject(company, 3641);
            var billTo = Wire.Dto("BillToFieldsSettings", "MesaUtilities.InvoiceModels",
                ("BillToCompanyName", FieldText(company, 3640) ?? company?.Name),
                ("Address1", FieldText(address, 1027)),
                ("Address2", FieldText(address, 1028)),
                ("Address3", FieldText(address, 1029)),
                ("City", FieldText(address, 1030)),
                ("State", FieldText(address, 1031)),
                ("Zip", FieldText(address, 1032)),
                ("BillToPhoneNumber", FieldText(company, 3642)));

            return Reply(Wire.Dto("InvoiceModel", "MesaUtilities.InvoiceModels",
                ("InvoiceId", invoiceId),
                ("IsPosted", FieldFlag(invoice, InvoiceIsPosted)),
                ("InvoiceGridSettings", gridSettings),
                ("InvoiceName", invoice.Name),
                ("InvoiceNumber", FieldText(invoice, InvoiceNumber)),
                ("IssueDate", FieldText(invoice, InvoiceIssueDate)),
                ("TaxRate", FieldNumber(invoice, 3003)),
                ("DiscountRate", FieldNumber(invoice, 3062)),
                ("DiscountAmount", FieldNumber(invoice, 3065)),
                ("DiscountableTotal", FieldNumber(invoice, 3066)),
                ("Interest", FieldNumber(invoice, 3080)),
                ("IsFlatRateTaxable", FieldFlag(invoice, 3099)),
                ("Balance", _store.Amount(invoice, InvoiceBalance)),
                ("BillToInfo", billTo),
                ("AdditionalFields", FieldDtos(invoice, ColumnFieldIds(ctx.Arg(4), 30))),
                ("TrustAccounts", InvoiceTrustRows(InvoiceBillableOf(invoiceId), invoiceId, true, false)),
                ("LineItems", lines)));
        }

        // A billing entry as a LineItemModel linked to its matter; Class is field 2 or 3254 (1 time, 2 expense), the total
        // field 3251 or else quantity x price + adjustment
        private JObject LineItemDto(StoredObject line, Guid invoiceId, List<string> columns)
        {
            var quantity = FieldNumber(line, EntryQuantity);
            var price = FieldNumber(line, EntryPrice);
            var adjustment = FieldNumber(line, 3277);
            var user = _store.GetLinkedObject(line, TimeEntryUser);
            var product = _store.GetLinkedObject(line, EntryProduct);
            var activity = _store.GetLinkedObject(line, 3268);
            Guid.TryParse(FieldText(line, VbEntryVendor) ?? "", out var vendorId);
            return Wire.Dto("LineItemModel", "MesaUtilities.InvoiceModels",
                ("ID", line.Id.ToString()),
                ("InvoiceId", invoiceId),
                ("LinkedObjectId", line.ParentId ?? Guid.Empty),
                ("ProductId", product?.Id ?? Guid.Empty),
                ("Class", (int)FieldNumber(line, 2, FieldNumber(line, 3254, 1))),
                ("Date", DateTime.Parse(FieldText(line, EntryDate) ?? "0001-01-01", CultureInfo.InvariantCulture)),
                ("Description", FieldText(line, Description)),
                ("Quantity", quantity),
                ("Price", price),
                ("FlatRateAdjustment", adjustment),
                ("Adjustment", adjustment),
                ("Total", FieldNumber(line, EntryTotal, ComputedEntryTotal(line))),
                ("IsTaxable", FieldFlag(line, 3203)),
                ("IsNonBillable", FieldFlag(line, 3255)),
                ("HideFromInvoice", FieldFlag(line, 3256)),
                ("IsFlatRate", FieldFlag(line, 3257)),
                ("VendorId", vendorId),
                ("Username", user?.Name),
                ("TimekeeperFirstName", FieldText(user, 1014)),
                ("TimekeeperLastName", FieldText(user, 1015)),
                ("LedesTimeKeeperId", FieldText(user, 1436)),
                ("TimekeeperLevel", FieldText(user, 1438)),
                ("XmlTimekeeperLevel", FieldText(user, 1439)),
                ("ProductName", product?.Name),
                ("LedesTaskCode", FieldText(product, ProductLedesCode)),
                ("SecondaryCodeName", activity?.Name),
                ("LedesActivityCode", FieldText(activity, ProductLedesCode)),
                ("LocationName", _store.GetLinkedObject(line, 3298)?.Name),
                ("AdditionalFields", FieldDtos(line, columns)));
        }

        // a billing entry's total figured from its quantity and price, rounded to cents, plus its adjustment
        private decimal ComputedEntryTotal(StoredObject line) =>
            Math.Round(FieldNumber(line, EntryQuantity) * FieldNumber(line, EntryPrice), 2, MidpointRounding.AwayFromZero) + FieldNumber(line, 3277);

        private List<JObject> FieldDtos(StoredObject obj, IEnumerable<string> fieldIds)
        {
            return fieldIds.Select(id =>
            {
                var (data, display) = _store.ResolveField(obj, id);
                return Wire.Dto("BasicField", "MesaUtilities", ("FieldId", id), ("ItemType", CBStore.ItemTypeOf(id)), ("DataValue", data), ("DisplayValue", display));
            }).ToList();
        }

        // the columns' field ids; a column named only by its item type is a field of the given object type
        private static List<string> ColumnFieldIds(JToken columns, int objectType)
        {
            return ((columns as JArray) ?? new JArray()).OfType<JObject>().Select(c => (string)c["FieldId"] ?? ((int?)c["ItemType"] > 0 ? objectType + ":" + c["ItemType"] : null))
                .Where(f => !string.IsNullOrEmpty(f)).ToList();
        }

        private string FieldText(StoredObject obj, int itemType) => obj == null ? null : _store.GetFieldValue(obj.Id, itemType);

        private decimal FieldNumber(StoredObject obj, int itemType, decimal defaultValue = 0) => Number(FieldText(obj, itemType)) ?? defaultValue;

        // a number written in the invariant culture; null when there is none
        private static decimal? Number(string text) => decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : (decimal?)null;

        private bool FieldFlag(StoredObject obj, int itemType) => ParseBool(FieldText(obj, itemType), false);

        #endregion

        #region Taxes

        /// <summary>Get_GetTaxItem: [taxItemId] -> [TaxItemModel of the tax item (type 78), or null].</summary>
        [WireMethod("Get_GetTaxItem")]
        private JToken[] GetGetTaxItem(RequestContext ctx)
        {
            var taxItem = _store.GetObject(ctx.RequiredGuid(0));
            return Reply(taxItem == null || taxItem.ObjectType != 78 ? null : TaxItemDto(taxItem));
        }

        /// <summary>Get_GetTaxGroupMembers: [groupId] -> [TaxItemModel[] of the tax items (type 78) whose parent is the group].</summary>
        [WireMethod("Get_GetTaxGroupMembers")]
        private JToken[] GetGetTaxGroupMembers(RequestContext ctx)
        {
            var groupId = ctx.RequiredGuid(0);
            return Reply(_store.GetObjects(78).Where(o => o.ParentId == groupId).Select(TaxItemDto).ToList());
        }

        // Name 1026, Rate 7801 (percent), Type 7802 (1 item, 2 group), TaxJurisdiction 7807
        private JObject TaxItemDto(StoredObject taxItem)
        {
            return Wire.Dto("TaxItemModel", "MesaUtilities",
                ("Name", taxItem.Name),
                ("Rate", FieldNumber(taxItem, 7801)),
                ("Type", (int)FieldNumber(taxItem, 7802, 1)),
                ("TaxJurisdiction", FieldText(taxItem, 7807)));
        }

        #endregion

        #region Settings

        /// <summary>
        /// Get_GetSystemSettingsForNonDefinedGroupLedes: [groupName] -> [CBSettingsGroup] holding every server setting whose
        /// key starts with "groupName_" (e.g. EBilling_LawFirmId).
        /// </summary>
        [WireMethod("Get_GetSystemSettingsForNonDefinedGroupLedes")]
        private JToken[] GetGetSystemSettingsForNonDefinedGroupLedes(RequestContext ctx)
        {
            var group = ctx.String(0) ?? "";
            List<JObject> settings;
            lock (_store.SyncRoot)
            {
                settings = _store.ServerSettings.Where(s => s.Key.StartsWith(group + "_", StringComparison.OrdinalIgnoreCase))
                    .Select(s => Wire.Dto("Setting", "MesaUtilities", ("GroupKey", group), ("SettingKey", s.Key), ("Value", s.Value)))
                    .ToList();
            }
            return Reply(Wire.Dto("CBSettingsGroup", "MesaUtilities", ("GroupKey", group), ("Settings", settings)));
        }

        /// <summary>
        /// Get_InvoiceGrid_Settings: [] -> [InvoiceGridSettings] with the members held in
        /// Store.SettingsObjects["MesaUtilities.InvoiceModels.InvoiceGridSettings"].
        /// </summary>
        [WireMethod("Get_InvoiceGrid_Settings")]
        private JToken[] GetInvoiceGridSettings(RequestContext ctx)
        {
            var dto = Wire.Dto("InvoiceGridSettings", "MesaUtilities.InvoiceModels");
            lock (_store.SyncRoot)
            {
                if (_store.SettingsObjects.TryGetValue("MesaUtilities.InvoiceModels.InvoiceGridSettings", out var members) && members != null)
                {
                    foreach (var p in members.Properties().Where(p => p.Name != "__type"))
                    {
                        dto.Add(p.Name, p.Value.DeepClone());
                    }
                }
            }
            return Reply(dto);
        }

        #endregion
    }
}

// Stand-in for the product's CB server (the real server is not rebuilt).
// Handlers of the requests the exports and the legacy report adapters send: drop-down values, billing groups, the fee
// receipts report, the revenue and commissions report (detail and summary) and the expenses collected. Each answer is
// computed from the store (Store.Exports.cs) and the request's filter.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace CBServer
{
    public partial class Handlers
    {
        /// <summary>Crm_GetDropdownFieldValues: [objectType, itemType] -> [string[]] the field's drop-down values (none: []).</summary>
        [WireMethod("Crm_GetDropdownFieldValues")]
        private JToken[] CrmGetDropdownFieldValues(RequestContext ctx)
        {
            var key = ctx.RequiredInt(0) + ":" + ctx.RequiredInt(1);
            lock (_store.SyncRoot)
            {
                return Reply(_store.DropDownValues.TryGetValue(key, out var values) ? values.ToList() : new List<string>());
            }
        }

        /// <summary>Get_GetBillingGroups: [getTimekeepersList] -> [BillingGroupModel[] {GroupName}], one a group.</summary>
        [WireMethod("Get_GetBillingGroups")]
        private JToken[] GetGetBillingGroups(RequestContext ctx)
        {
            lock (_store.SyncRoot)
            {
                return Reply(_store.BillingGroups.Select(name => Wire.Dto("BillingGroupModel", "MesaUtilities", ("GroupName", name))).ToList());
            }
        }

        /// <summary>
        /// Get_FeeReceiptReportData: [RevenueAndCommissionsReportFilter] -> [FeeReceiptGroupSection[]]: the fee receipts
        /// received between paymentReceivedDateStart and paymentReceivedDateEnd, one section a set of originators ("None"
        /// when a matter has none), one allocation line a timekeeper.
        /// </summary>
        [WireMethod("Get_FeeReceiptReportData")]
        private JToken[] GetFeeReceiptReportData(RequestContext ctx)
        {
            var filter = ctx.Arg(0) as JObject;
            List<StoredFeeReceipt> receipts;
            lock (_store.SyncRoot)
            {
                receipts = _store.FeeReceipts.Where(r => InRange(r.Received, filter, "paymentReceivedDate")).ToList();
            }
            var grandTotal = receipts.Sum(r => r.Amount);
            var sections = receipts.GroupBy(r => string.Join(", ", r.Originators.DefaultIfEmpty("None").OrderBy(n => n))).Select(g =>
            {
                var groupId = Guid.NewGuid();
                var total = g.Sum(r => r.Amount);
                var lines = g.GroupBy(r => r.TimeKeeper).Select(t => Wire.Dto("FeeReceiptPaymentAllocationLine", "MesaUtilities",
                    ("timeKeeper", t.Key), ("amount", t.Sum(r => r.Amount)), ("grpId", groupId), ("groupTotal", total)));
                var group = Wire.Dto("OriginatorGroup", "MesaUtilities",
                    ("groupId", groupId), ("originatorsNames", g.Key.Split(new[] { ", " }, StringSplitOptions.None)), ("originatorsDisplayString", g.Key));
                return Wire.Dto("FeeReceiptGroupSection", "MesaUtilities",
                    ("allocationLines", lines.ToList()), ("originatorGroup", group), ("percentOfTotalFees", grandTotal == 0 ? 0 : total / grandTotal));
            });
            return Reply(sections.ToList());
        }

        /// <summary>
        /// Get_RevenueAndCommissionsReport: [RevenueAndCommissionsReportFilter, summary] -> the lines of the invoices the
        /// filter selects (client, invoice and payment dates, posted, user): summary false -> RevenueAndCommissionsReportLine[]
        /// (per timekeeper: fees, collected share and payout earnings; per originator: commission on the collected fees);
        /// summary true -> RevenueAndCommissionsSummaryLine[] (per user: production, origination and shares).
        /// </summary>
        [WireMethod("Get_RevenueAndCommissionsReport")]
        private JToken[] GetRevenueAndCommissionsReport(RequestContext ctx)
        {
            var filter = ctx.Arg(0) as JObject;
            var userName = (string)filter?["userName"];
            var lines = RevenueInvoices(filter).SelectMany(RevenueLines)
                .Where(l => string.IsNullOrEmpty(userName) || l.UserName == userName).ToList();
            if (!ctx.Bool(1))
            {
                return Reply(lines.Select(l => l.ToDto()).ToList());
            }
            return Reply(lines.GroupBy(l => l.UserName).Select(u =>
            {
                var production = u.Where(l => l.CommissionUserId == Guid.Empty).ToList();
                var origination = u.Where(l => l.CommissionUserId != Guid.Empty).ToList();
                var productionShare = production.Sum(l => l.ProfessionalFeesCollected);
                var originationShare = origination.Sum(l => l.CommissionAmount);
                return Wire.Dto("RevenueAndCommissionsSummaryLine", "MesaUtilities", ("UserName", u.Key),
                    ("TotalProduction", production.Sum(l => l.ProfessionalFeesAmount)), ("ProductionShare", productionShare),
                    ("SoleOrigination", origination.Sum(l => l.InvoiceTotalFeesCollected)), ("SharedOrigination", 0m),
                    ("SoleOriginationShare", originationShare), ("SharedOriginationShare", 0m), ("TotalShare", productionShare + originationShare));
            }).ToList());
        }

        /// <summary>
        /// Get_GetInvoiceTotalExpensesCollected: [RevenueAndCommissionsReportFilter] -> [decimal] the expenses collected on the
        /// invoices the filter selects (with a user: the invoices the user worked on or originated).
        /// </summary>
        [WireMethod("Get_GetInvoiceTotalExpensesCollected")]
        private JToken[] GetGetInvoiceTotalExpensesCollected(RequestContext ctx)
        {
            var filter = ctx.Arg(0) as JObject;
            var userName = (string)filter?["userName"];
            return Reply(RevenueInvoices(filter)
                .Where(i => string.IsNullOrEmpty(userName) || i.OriginatorName == userName || i.Timekeepers.Any(t => t.UserName == userName))
                .Sum(i => i.ExpensesCollected));
        }

        private List<StoredRevenueInvoice> RevenueInvoices(JObject filter)
        {
            var company = (string)filter?["companyName"];
            var posted = filter?["postedFilter"];
            lock (_store.SyncRoot)
            {
                return _store.RevenueInvoices.Where(i => (string.IsNullOrEmpty(company) || i.ClientName == company)
                    && InRange(i.InvoiceDate, filter, "invoiceDate")
                    && (i.PaymentDate.HasValue ? InRange(i.PaymentDate.Value, filter, "paymentReceivedDate") : FilterDate(filter, "paymentReceivedDateStart") == null)
                    && (posted == null || posted.Type == JTokenType.Null || (bool)posted == i.Posted)).ToList();
            }
        }

        private static IEnumerable<RevenueLine> RevenueLines(StoredRevenueInvoice invoice)
        {
            foreach (var tk in invoice.Timekeepers)
            {
                var allocated = invoice.Fees == 0 ? 0 : Math.Round(invoice.FeesCollected * tk.Fees / invoice.Fees, 2);
                var earnings = Math.Round(allocated * tk.PayoutPercent, 2);
                yield return new RevenueLine(invoice, tk.UserName)
                {
                    ProfessionalFeesAmount = tk.Fees, ProfessionalFeesAllocated = allocated, ProfessionalFeesPercent = tk.PayoutPercent,
                    ProfessionalFeesCollected = earnings, TotalRevenueAmount = earnings
                };
            }
            if (!string.IsNullOrEmpty(invoice.OriginatorName))
            {
                var commission = Math.Round(invoice.FeesCollected * invoice.OriginationPercent, 2);
                yield return new RevenueLine(invoice, invoice.OriginatorName)
                {
                    CommissionUserId = invoice.OriginatorId, CommissionUserName = invoice.OriginatorName,
                    CommissionPercentage = invoice.OriginationPercent, CommissionAmount = commission, TotalRevenueAmount = commission
                };
            }
        }

        /// <summary>One line of the revenue and commissions report.</summary>
        private class RevenueLine
        {
            private readonly StoredRevenueInvoice _invoice;

            public RevenueLine(StoredRevenueInvoice invoice, string userName)
            {
                _invoice = invoice;
                UserName = userName;
            }

            public string UserName { get; }
            public decimal InvoiceTotalFeesCollected => _invoice.FeesCollected;
            public decimal ProfessionalFeesAmount { get; set; }
            public decimal ProfessionalFeesAllocated { get; set; }
            public decimal ProfessionalFeesPercent { get; set; }
            public decimal ProfessionalFeesCollected { get; set; }
            public Guid CommissionUserId { get; set; }
            public string CommissionUserName { get; set; }
            public decimal CommissionPercentage { get; set; }
            public decimal CommissionAmount { get; set; }
            public decimal TotalRevenueAmount { get; set; }

            public JObject ToDto() => Wire.Dto("RevenueAndCommissionsReportLine", "MesaUtilities",
                ("UserName", UserName), ("ClientName", _invoice.ClientName), ("MatterName", _invoice.MatterName),
                ("InvoiceNumber", _invoice.InvoiceNumber), ("InvoiceDate", _invoice.InvoiceDate),
                ("InvoiceTotalAmount", _invoice.Fees + _invoice.Expenses), ("InvoiceTotalFees", _invoice.Fees), ("InvoiceTotalExpenses", _invoice.Expenses),
                ("InvoiceTotalCollected", _invoice.FeesCollected + _invoice.ExpensesCollected), ("InvoiceTotalFeesCollected", _invoice.FeesCollected),
                ("InvoiceTotalExpensesCollected", _invoice.ExpensesCollected),
                ("ProfessionalFeesAmount", ProfessionalFeesAmount), ("ProfessionalFeesAllocated", ProfessionalFeesAllocated),
                ("ProfessionalFeesPercent", ProfessionalFeesPercent), ("ProfessionalFeesCollected", ProfessionalFeesCollected),
                ("CommissionUserId", CommissionUserId), ("CommissionUserName", CommissionUserName),
                ("CommissionPercentage", CommissionPercentage), ("CommissionAmount", CommissionAmount), ("TotalRevenueAmount", TotalRevenueAmount));
        }

        // Whether a date lies within the filter's {name}Start and {name}End (either may be missing)
        private static bool InRange(DateTime date, JObject filter, string name)
        {
            var start = FilterDate(filter, name + "Start");
            var end = FilterDate(filter, name + "End");
            return (start == null || date >= start) && (end == null || date <= end);
        }

        // A DateTime? member of a filter DTO: "/Date(ms)/" (UTC) or "/Date(ms+hhmm)/" (a local time)
        private static DateTime? FilterDate(JObject filter, string member)
        {
            var m = Regex.Match((string)filter?[member] ?? "", @"^/Date\((-?\d+)([+-]\d{4})?\)/$");
            if (!m.Success) return null;
            var utc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(long.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture));
            return m.Groups[2].Success ? utc.ToLocalTime() : utc;
        }
    }
}

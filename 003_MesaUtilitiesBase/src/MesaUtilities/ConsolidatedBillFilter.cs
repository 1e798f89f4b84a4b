/*
 * Query options for consolidated bills, defaulting to bills with a balance and the All view mode.
 */
using System;

namespace MesaUtilities
{
    public class ConsolidatedBillFilter
    {
        public bool? hasBalance { get; set; }
        public bool isPosted { get; set; }
        public Guid clientId { get; set; }
        public Guid invoiceBillableId { get; set; }
        public bool? showConsolidatedBills { get; set; }
        public string consolidatedBillStartDate { get; set; }
        public string consolidatedBillEndDate { get; set; }
        public BillingHomePageViewMode viewMode { get; set; }

        public ConsolidatedBillFilter()
        {
            hasBalance = true;
            viewMode = BillingHomePageViewMode.All;
            // Consolidated bills are hidden by default, while InvoicesHomeFilter shows them by
            // default.
            showConsolidatedBills = false;
        }
    }
}

/*
 * Holds an invoice row picked for consolidation, and the invoice home-page filter. The filter
 * turns its nullable flags and view mode into integer codes: 0 means no filter, 1 means yes and 2
 * means no.
 */
using System;
using System.Linq;

namespace MesaUtilities
{
    public class InvoicesToConsolidate
    {
        public string Name { get; set; }
        public Guid Id { get; set; }
        public int ObjectType { get; set; }
        public string Number { get; set; }
        public Guid ClientId { get; set; }
        public Guid BillableId { get; set; }
    }

    public class InvoicesHomeFilter
    {
        public int? billableType { get; set; }
        public Guid? billableObjectId { get; set; }
        public int? invoicebillableObjectFieldId { get; set; }
        public bool? hasBalance { get; set; }
        public bool? isPosted { get; set; }
        public bool? showConsolidatedBills { get; set; }
        public DateTime? invoiceStartDate { get; set; }
        public DateTime? invoiceEndDate { get; set; }
        public Guid? clientId { get; set; }
        public Guid? professionalId { get; set; }
        public BillingHomePageViewMode viewMode { get; set; }

        /// <summary>
        /// Counts as true only when showConsolidatedBills is explicitly true; null counts as false.
        /// </summary>
        public bool FilterConsolidatedBills
        {
            get
            {
                return this.showConsolidatedBills == true;
            }
        }

        /// <summary>
        /// null gives 0, true gives 1 and false gives 2. The constructor sets hasBalance to true,
        /// so a new filter starts at 1.
        /// </summary>
        public int BalanceFilter
        {
            get
            {
                if (this.hasBalance.HasValue)
                {
                    return this.hasBalance.Value ? 1 : 2;
                }
                return 0;
            }
        }

        /// <summary>
        /// A view mode other than All wins over isPosted: Posted gives 1 and any other non-All mode
        /// gives 2. With All, isPosted decides in the same way as BalanceFilter; for example, All
        /// with isPosted false gives 2.
        /// </summary>
        public int PostedFilter
        {
            get
            {
                if (this.viewMode != BillingHomePageViewMode.All)
                {
                    return this.viewMode == BillingHomePageViewMode.Posted ? 1 : 2;
                }
                if (this.isPosted.HasValue)
                {
                    return this.isPosted.Value ? 1 : 2;
                }
                return 0;
            }
        }

        public InvoicesHomeFilter()
        {
            invoicebillableObjectFieldId = null;
            billableType = null;
            billableObjectId = null;
            hasBalance = true;
            isPosted = null;
            // Shows consolidated bills by default, the opposite of ConsolidatedBillFilter.
            showConsolidatedBills = true;
            invoiceStartDate = null;
            invoiceEndDate = null;
            clientId = null;
            professionalId = null;
            viewMode = BillingHomePageViewMode.All;
        }
    }
}

/*
 * Plain data shapes for a vendor payables aging report, in a summary form and a detail form. The
 * summary form holds one APReportLine per vendor, each split into four amount buckets, and
 * APReportLine works out its Total from those buckets on every read. The detail form groups
 * APReportLineItem rows into ordered APReportSection objects, each carrying its own SectionTotal.
 * APReportDetail sums the sections' totals into ReportTotals, but only once, when it is
 * constructed from a list. APReportFilter carries the vendor, date and section choices used to ask
 * for either form.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class APReportSummary
    {
        public List<APReportLine> LineItems { get; set; }
        public APReportLine ReportTotals { get; set; }

        public APReportSummary()
        {
        }
    }
    public class APReportLine
    {
        public Guid VendorId { get; set; }
        public string Name { get; set; }
        public decimal Current { get; set; }
        public decimal ThirtyRange { get; set; }
        public decimal SixtyRange { get; set; }
        public decimal NinetyPlus { get; set; }
        /// <summary>
        /// Has no setter and is recomputed on each read, so it always matches the buckets; for
        /// example 100 + 50 + 0 + 25 gives 175.
        /// </summary>
        public decimal Total { get { return this.Current + this.ThirtyRange + this.SixtyRange + this.NinetyPlus; } }

        public APReportLine( )
        {
        }
    }
    public class APReportFilter
    {
        public Guid? vendorId { get; set; }
        public string vendorName { get; set; }
        public string AsOfDate { get; set; }
        public AgedReportSections agedSection { get; set; }

        public APReportFilter()
        {
            vendorId = null;
            // With no section chosen, the filter defaults to the Total section and to no vendor.
            agedSection = AgedReportSections.Total;
        }
    }
    public class APReportDetail
    {
        public List<APReportSection> AgedSections { get; set; }
        public APReportLineItem ReportTotals { get; set; }

        /// <summary>
        /// Keeps the given list by reference and adds each section's SectionTotal.Amount and
        /// SectionTotal.Total into a fresh ReportTotals, so two sections of 40 and 60 give 100. The
        /// sums are taken only here, so later edits to the sections do not change ReportTotals. A
        /// null list leaves both totals at zero, and each section must have a non-null
        /// SectionTotal.
        /// </summary>
        public APReportDetail(List<APReportSection> AgedSections = null)
        {
            this.AgedSections = AgedSections;
            this.ReportTotals = new APReportLineItem();
            if (AgedSections != null)
            {
                foreach (var section in AgedSections)
                {
                    this.ReportTotals.Amount += section.SectionTotal.Amount;
                    this.ReportTotals.Total += section.SectionTotal.Total;
                }
            }
        }
        /// <summary>
        /// A call of new APReportDetail() binds to this constructor rather than the
        /// optional-parameter one, so here ReportTotals stays null while AgedSections starts empty.
        /// </summary>
        public APReportDetail()
        {
            AgedSections = new List<APReportSection>();
        }
    }
    public class APReportSection
    {
        public List<APReportLineItem> LineItems { get; set; }
        public string SectionName { get; set; }
        public int SectionOrder { get; set; }
        public APReportLineItem SectionTotal { get; set; }

        public APReportSection()
        {
            // SectionTotal starts non-null so that APReportDetail can sum it without a null check.
            this.SectionTotal = new APReportLineItem();
        }
    }
    public class APReportLineItem
    {
        public Guid VendorId { get; set; }
        public string VendorName { get; set; }
        public Guid TransactionId { get; set; }
        public string TransactionName { get; set; }
        public string TransactionDate { get; set; }
        public string DueDate { get; set; }
        public int PastDue { get; set; }
        public decimal Amount { get; set; }
        public string TransactionType { get; set; }

        public decimal Current { get; set; }
        public decimal ThirtyRange { get; set; }
        public decimal SixtyRange { get; set; }
        public decimal NinetyPlus { get; set; }

        /// <summary>
        /// Unlike APReportLine.Total, this value is stored and is not derived from the four bucket
        /// amounts.
        /// </summary>
        public decimal Total { get; set; }

        public APReportLineItem()
        {
        }
    }
}

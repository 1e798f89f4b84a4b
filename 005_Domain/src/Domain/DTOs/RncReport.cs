/*
 * Holds the paged result of a revenue and commissions report. A page lists professionals, each
 * professional holds report lines and a list of clients, and each client holds its own report
 * lines. Totals are worked out on demand by summing those lines, and lines with a null amount are
 * skipped.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.DTOs
{
    //Data returned by service for the GetRevenueAndCommissionsReport method
    public class RncReport_Page {
        public List<RncReport_Professional> professionals;
        public int pageNumber { get; set; }

        public RncReport_Page() {
            pageNumber = 0;
        }
    }

    public class RncReport_Professional {
        public string name { get; set; }
        public List<RevenueAndCommissionsReportLine> invoices { get; set; }
        public List<RncReport_Client> clients { get; set; }

        /// <summary>
        /// Only clients is created here, so invoices must be assigned before any total is read.
        /// </summary>
        public RncReport_Professional() {
            clients = new List<RncReport_Client>();
        }

        /// <summary>
        /// Lines without a commission amount are skipped; for example, amounts 10, null and 5 give
        /// 15, and an empty list gives 0.
        /// </summary>
        public decimal getTotalCommissionAmount() {
            return invoices.Where(a => a.CommissionAmount.HasValue).Select(a => a.CommissionAmount.Value).Sum();
        }

        /// <summary>
        /// Fees are counted only on lines whose CommissionUserId equals Guid.Empty, so a line with
        /// any other CommissionUserId is left out even when it carries a fees amount.
        /// </summary>
        public decimal getTotalFeesCollectedAmount() {
            return invoices.Where(a => a.CommissionUserId == System.Guid.Empty && a.ProfessionalFeesCollected.HasValue).Select(a => a.ProfessionalFeesCollected.Value).Sum();
        }
        
        public decimal getTotalAmount() {
            return invoices.Where(a => a.TotalRevenueAmount.HasValue).Select(a => a.TotalRevenueAmount.Value).Sum();
        }
    }
    
    public class RncReport_Client {
        public string name { get; set; }
        public List<RevenueAndCommissionsReportLine> invoices { get; set; }

        /// <summary>
        /// The invoice list starts empty, so the client's totals return 0 until lines are added.
        /// </summary>
        public RncReport_Client() {
            invoices = new List<RevenueAndCommissionsReportLine>();
        }

        public decimal getTotalCommissionAmount() {
            return invoices.Where(a => a.CommissionAmount.HasValue).Select(a => a.CommissionAmount.Value).Sum();
        }

        public decimal getTotalFeesCollectedAmount() {
            return invoices.Where(a => a.CommissionUserId == System.Guid.Empty && a.ProfessionalFeesCollected.HasValue).Select(a => a.ProfessionalFeesCollected.Value).Sum();
        }

        public decimal getTotalAmount() {
            return invoices.Where(a => a.TotalRevenueAmount.HasValue).Select(a => a.TotalRevenueAmount.Value).Sum();
        }
    }
}

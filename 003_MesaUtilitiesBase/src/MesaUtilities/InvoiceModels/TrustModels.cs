using System.Collections.Generic;

namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// A trust or retainer account on a bill, with its transactions and the replenishment it asks for
    /// </summary>
    public class InvoiceTrustModel
    {
        public int TrustAccountId { get; set; }
        public bool IsRetainer { get; set; }
        public decimal TrustReplenishmentRequired { get; set; }
        /// <summary>
        /// Not initialised, so this is null until set.
        /// </summary>
        public List<TrustTransactionLineItem> TransactionLineItems { get; set; }
        public bool UseDefault { get; set; }
        public bool IsDefault { get; set; }
        public int LiabilityAccountId { get; set; }
    }

    /// <summary>
    /// A transaction of a trust or retainer account
    /// </summary>
    public class TrustTransactionLineItem
    {
        /// <summary>
        /// Each transaction carries its account id, so transactions can be matched back to their
        /// account.
        /// </summary>
        public int TrustAccountId { get; set; }
    }
}

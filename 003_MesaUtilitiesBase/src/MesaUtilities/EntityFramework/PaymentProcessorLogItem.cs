using System;

namespace MesaUtilities.EntityFramework
{
    /// <summary>
    /// A log entry (entity) of one online payment: the processor, the amounts, whether the charge and the Torlaro entries succeeded, and the messages
    /// </summary>
    public class PaymentProcessorLogItem : IEntityObject
    {
        public int id { get; set; }
        public DateTime? timestamp { get; set; }
        public Guid BillId { get; set; }
        public string ProcessorName { get; set; }
        public string AccountTypeName { get; set; }
        /// <summary>
        /// TotalAmount is stored next to OperatingAmount and TrustAmount; nothing here ties it to
        /// their sum.
        /// </summary>
        public decimal TotalAmount { get; set; }
        public decimal OperatingAmount { get; set; }
        public decimal TrustAmount { get; set; }
        public bool ChargeWasSuccessful { get; set; }
        /// <summary>
        /// Kept apart from ChargeWasSuccessful, so a successful charge whose Torlaro entries failed
        /// can still be logged.
        /// </summary>
        public bool TorlaroUpdated { get; set; }
        public string Messages { get; set; }
    }
}

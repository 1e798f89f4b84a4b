namespace MesaUtilities
{
    /// <summary>
    /// A part of a payment or credit applied to a bill
    /// </summary>
    public class PaymentCreditDistribution
    {
        public int PaymentUnallocatedId { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// A payment or credit, or the part of it, not yet applied to a bill
    /// </summary>
    public class PaymentUnallocated
    {
        public int Id { get; set; }
        public decimal Amount { get; set; }
        public bool IsCredit { get; set; }
    }
}

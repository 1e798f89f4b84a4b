namespace MesaUtilities
{
    /// <summary>
    /// The amount of an account in one account segment (a column of the account segment report)
    /// </summary>
    public class AccountSegmentTotalPerAccount
    {
        public decimal AccountSegmentAmount { get; set; }
    }
}

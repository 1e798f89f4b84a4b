namespace MesaUtilities
{
    /// <summary>
    /// An account of the chart of accounts
    /// </summary>
    public class AccountModel
    {
        public int AccountId { get; set; }
        public string AccountName { get; set; }
        public string RoutingNumber { get; set; }
        public string FinancialInstitution { get; set; }
    }
}

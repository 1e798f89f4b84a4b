namespace MesaUtilities
{
    /// <summary>
    /// An account of the trial balance with its debit and credit balances
    /// </summary>
    public class TrialBalanceReportLines
    {
        public string TorlaroAccountNumber { get; set; }
        public string AccountName { get; set; }
        public string Category { get; set; }
        public decimal DebitBalance { get; set; }
        public decimal CreditBalance { get; set; }
        public string DebitBalanceString => DebitBalance.ToString("C");
        public string CreditBalanceString => CreditBalance.ToString("C");
    }
}

using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// The balance of an account at the start of a general ledger's period, with its sub-accounts
    /// </summary>
    public class AccountOpeningBal
    {
        public int AccountId { get; set; }
        public string AccountName { get; set; }
        public int ParentAccountId { get; set; }
        public decimal Balance { get; set; }
        public string BalanceString => Balance.ToString("C");
        public List<AccountOpeningBal> ChildItems { get; set; } = new List<AccountOpeningBal>();
    }
}

using MesaUtilities;
using System;
using System.Collections.Generic;
namespace MesaUtilities
{
    /// <summary>
    /// save model deposits
    /// </summary>
    public class DepositsSaveModel
    {
        /// <summary>
        /// gets or sets deposit id
        /// </summary>
        public Guid DepositId { set; get; }

        /// <summary>
        /// gets or sets to Account
        /// </summary>
        public int ToAccountId { set; get; }

        /// <summary>
        /// gets or sets from account
        /// </summary>
        public int FromAccountId { set; get; }

        /// <summary>
        /// gets or sets amount
        /// </summary>
        public Decimal Amount { set; get; }

        /// <summary>
        /// gets or sets deposit date
        /// </summary>
        public DateTime DepositDate { set; get; }
        /// <summary>
        /// gets or sets Payment list
        /// </summary>
        public List<Guid> PaymentIds { set; get; }
        /// <summary>
        /// gets or sets deleted paymentIds
        /// </summary>
        public List<Guid> DeletedIds { set; get; }

        /// <summary>
        /// gets or sets plaid transaction id
        /// </summary>
        public string PlaidTransactionId { set; get; }
        /// <summary>
        /// gets or sets reference number
        /// </summary>
        public string ReferenceNumber { set; get; }

        /// <summary>
        /// gets or sets DepositDocument
        /// </summary>
        public string DepositDocument { set; get; }

        /// <summary>
        /// DepositsSaveModel
        /// </summary>
        public DepositsSaveModel()
        {
            // Only this constructor sets PlaidTransactionId to empty. The other constructor leaves
            // it null, and DepositId stays Guid.Empty in both.
            this.PlaidTransactionId = string.Empty;
            this.ToAccountId = 0;
            // FromAccountId starts at -1 but ToAccountId starts at 0, so a test for an unset
            // account has to use the right default for each.
            this.FromAccountId = -1;
            this.Amount = decimal.Zero;
            this.DepositDate = DateTime.MinValue;
            // The lists start empty here, so callers can add ids without a null check.
            this.PaymentIds = new List<Guid>();
            this.DeletedIds = new List<Guid>();
        }

        /// <summary>
        ///  DepositsSaveModel parameterize constructor
        /// </summary>
        /// <param name="deposit"></param>
        /// <param name="defaultToAccount"></param>
        /// <param name="fromAccount"></param>
        /// <param name="paymentIds"></param>
        /// <param name="deletedIds"></param>
        public DepositsSaveModel(PaymentForDeposit deposit, int defaultToAccount, int fromAccount, List<Guid> paymentIds = null, List<Guid> deletedIds = null)
        {
            this.ToAccountId = defaultToAccount;
            this.FromAccountId = fromAccount;
            // deposit must not be null, because its members are read directly.
            this.Amount = deposit.Amount;
            this.DepositDate = NorleNiaBase.ParseDate(deposit.Date);
            this.ReferenceNumber = deposit.Reference;
            // Both lists are stored as passed and default to null, unlike the empty lists of the
            // parameterless constructor.
            this.PaymentIds = paymentIds;
            this.DeletedIds = deletedIds;
        }
    }
}

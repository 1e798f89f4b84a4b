/*
 * Transfer form model: it holds the account list, the amount, source and target ids, linked trust
 * bank, liability and operating account ids, check and deposit references, the transactions and
 * reversal links. A closing-date check flags transfer dates that fall before ClosingDate.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;

namespace Models
{
	public class TrustBankTransferViewModel
	{
		public Guid TransferId { get; set; }
		public List<CBKeyValuePair> AccountsList { get; set; }
		public decimal Amount { get; set; }
		public string FromAccountId { get; set; }
		public string ToAccountId { get; set; }
		public string TrustBankAccountId { get; set; }
		public string LiabilityAccountId { get; set; }
		public string OperatingAccountId { get; set; }
        public Guid? CheckId { get; set; }
		public string ExistingOperation { get; set; }
		public string TransferDate { get; set; }
		public DateTime? ClosingDate { get; set; }
		/// <summary>
		/// Same rule as the deposit model: false with no closing date or an empty transfer date,
		/// otherwise true only when the parsed TransferDate is earlier than ClosingDate.
		/// </summary>
		public bool PastClosingDate
		{
			get
			{
				if (ClosingDate == null || ClosingDate == null)
					return false;
					
				if(!string.IsNullOrEmpty(TransferDate))
				{
					DateTime transferDate = NorleNiaBase.ParseDate(TransferDate);
					if(transferDate < ClosingDate)
					{
						return true;
					}
					
				}
				return false;
			}
		}
		public bool Success { get; set; }
		public string ErrorMessage { get; set; }
		public string ReferenceNumber { get; set; }
		public string PaymentType { get; set; }
		public Guid DepositId { get; set; }
		public List<TransactionForTrustBankTransfer> Transactions { get; set; }
		public string PlaidTransactionId { get; set; }
		public bool ToBePrinted { get; set; }
		public bool IsReconciled { get; set; }
		public bool AreAccountsInactive { get; set; }
		public string CheckMemo { get; set; }
		public Guid ReversalId { get; set; }
		public Guid ReversalOf { get; set; }

		/// <summary>
		/// CheckId is set to Guid.Empty rather than left null. The account ids start as the strings
		/// "-5", "-1" and "-999" instead of null, while LiabilityAccountId stays null. TransferDate
		/// starts as today's local date in the current culture's short format, and ReferenceNumber
		/// and PaymentType as empty strings.
		/// </summary>
		public TrustBankTransferViewModel()
		{
			AccountsList = new List<CBKeyValuePair>();
			Success = true;
			DepositId = Guid.Empty;
			CheckId = Guid.Empty;
			Transactions = new List<TransactionForTrustBankTransfer>();
			PlaidTransactionId = string.Empty;
			ToBePrinted = false;

			Amount = (decimal)0.00;
			FromAccountId = (-5).ToString();
			ToAccountId = (-1).ToString();
			TransferDate = DateTime.Now.ToShortDateString();
			TrustBankAccountId = (-999).ToString();

			ReferenceNumber = "";
			PaymentType = "";

			OperatingAccountId = (-999).ToString();
			IsReconciled = false;
			AreAccountsInactive = false;

		}
	}
}

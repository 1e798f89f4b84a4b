/*
 * Deposit form model: it holds payment types, source accounts, the amount, target and default
 * accounts, the deposit, opening and closing dates, the payments and print style, and result,
 * reconciliation and document fields.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;

namespace Models
{
	public class DepositsViewModel
	{
		public Guid DepositId { get; set; }
		public List<PaymentType> PaymentTypes { get; set; }
		public List<CBKeyValuePair> FromAccounts { get; set; }
		public decimal Amount { get; set; }
		public string FromAccountId { get; set; }
		public bool AreAccountsInactive { get; set; }
		public string ToAccountId { get; set; }
		public string DefaultDepositAccountId { get; set; }
		public string DepositDate { get; set; }
		public DateTime? OpeningDate { get; set; }
		public DateTime? ClosingDate { get; set; }
		/// <summary>
		/// False when there is no closing date or the deposit date is null or empty. Otherwise the
		/// string is parsed with NorleNiaBase.ParseDate, and the result is true only when it falls
		/// strictly before ClosingDate, e.g. deposit 1/5 with closing 1/10 gives true and the same
		/// day gives false.
		/// </summary>
		public bool PastClosingDate
		{
			get
			{
				if (ClosingDate == null || ClosingDate == null)
					return false;
				
				if (!string.IsNullOrEmpty(DepositDate))
				{
					DateTime dependDate = NorleNiaBase.ParseDate(DepositDate);
					if (dependDate < ClosingDate)
					{
						return true;
					}
				
				}
				return false;
			}
		}
		public List<PaymentForDeposit> Payments { get; set; }
		public PrintDepositSlip PrintStyle { get; set; }
		public string ReferenceNumber { get; set; }
		public bool Success { get; set; }
		public string ErrorMessage { get; set; }
		public string PlaidTransactionId { get; set; }
		public bool IsReconciled { get; set; }
		public string DepositDocumentId { get; set; }
		public string DepositDocumentName { get; set; }

		/// <summary>
		/// Starts as a successful, unreconciled, summary-only deposit with empty lists and empty
		/// document and transaction strings; DepositDate, the account ids and the dates stay null.
		/// </summary>
		public DepositsViewModel()
		{
			PaymentTypes = new List<PaymentType>();
			FromAccounts = new List<CBKeyValuePair>();
			Payments = new List<PaymentForDeposit>();
			PrintStyle = PrintDepositSlip.SUMMARYONLY;
			Success = true;
			PlaidTransactionId = string.Empty;
			IsReconciled = false;
			AreAccountsInactive = false;
			DepositDocumentId = string.Empty;
			DepositDocumentName = string.Empty;
		}
	}
}

/*
 * Data shapes for bank account reconciliation. Reconciliation holds one statement's header: the
 * previous and ending balances, the register balances, who reconciled it and a save-for-later
 * flag. AccountingTransaction and ReconciliationTransaction are two row forms: one splits amounts
 * into Addition and Subtraction, the other into Debit and Credit with a cleared flag.
 * ReconciliationReport pairs a header with its transaction rows. Dates are held as strings
 * throughout.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class Reconciliation
    {
        public int ReconciliationId { get; set; }
        public int AccountId { get; set; }
        public int PreviousReconciliationId { get; set; }
        public decimal PreviousReconciliationBal { get; set; }
        public string PreviousStatementDate { get; set; }
        public string StatementDate { get; set; }
        public string SavedStatementDate { get; set; }
        public decimal StatementEndingBal { get; set; }
        public Guid ReconciledBy { get; set; }
        public string ReconciledByName { get; set; }
        public string ReconciledOn { get; set; }
        public bool IsSaveForLater { get; set; }
        public string AccountName { get; set; }
        public string AccountTypeName { get; set; }
        public int AccountSubtypeId { get; set; }
        public string FinancialInstitution { get; set; }
        public string TorlaroAccountNumber { get; set; }
        public decimal RegisterBalance { get; set; }
        public decimal RegisterBalanceStatement { get; set; }

        public Reconciliation()
        {
        }
    }

    public class ReconcileTransactionFilters
    {
        public string TransactionType { get; set; }
        public string MinDate { get; set; }
        public string MaxDate { get; set; }

        public ReconcileTransactionFilters()
        {
        }
    }

    public class AccountingTransaction
    {
        public int ReconciliationId { get; set; }
        public string TransactionDate { get; set; }
        public string ReferenceNumber { get; set; }
        public string Payee { get; set; }
        public string Account { get; set; }
        public string TransactionType { get; set; }
        public string TransactionNotes { get; set; }
        public decimal Addition { get; set; }
        public decimal Subtraction { get; set; }
        public Guid TransactionObjectId { get; set; }
        public Guid TransactionParentId { get; set; }
        public int ObjectIntId { get; set; }
        public NameGuidType TransactionObject { get; set; }
        /// <summary>
        /// TransactionObjectId is a non-nullable Guid, so the null test always passes. The result
        /// is therefore true exactly when ReconciliationId is above zero; for example, 0 gives
        /// false and 5 gives true.
        /// </summary>
        public bool isSaveForLater { get { if (this.ReconciliationId > 0 && this.TransactionObjectId != null) { return true; } else { return false; } } }
        public AccountingTransaction()
        {
        }        
    }
    public class ReconciliationReport
    {
        public Reconciliation Reconciliation { get; set; }
        public List<ReconciliationTransaction> Transactions { get; set; }

        /// <summary>
        /// Starts with an empty header and an empty list, so callers can fill them in without null
        /// checks.
        /// </summary>
        public ReconciliationReport()
        {
            Reconciliation = new Reconciliation();
            Transactions = new List<ReconciliationTransaction>();
        }
    }

    /// <summary>
    /// One transaction row in a saved reconciliation, linked to its parent object by both an
    /// integer id and a Guid.
    /// </summary>
    public class ReconciliationTransaction
    {
        public int ID { get; set; }
        public int ReconciliationId { get; set; }
        public int ParentObjectId { get; set; }
        public Guid ParentObjectGuid { get; set; }
        public int ParentObjectType { get; set; }
        public string ParentObjectTypeName { get; set; }
        public string Date { get; set; }
        public string TransactionType { get; set; }
        public int AccountID { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public Guid TransactionObjectId { get; set; }
        public string ReferenceNum { get; set; }
        public string Payee { get; set; }
        public string AccountName { get; set; }
        public string TransactionNotes { get; set; }
        public bool IsCleared { get; set; }

        public ReconciliationTransaction()
        {
            // Rows start as not cleared.
            this.IsCleared = false;
        }
    }
}

/*
 * Holds one row of an account register: a dated debit or credit with a running balance, the
 * transaction object it came from, and flags for journal entries, matching and reconciliation. The
 * currency strings are recomputed from the decimal values and are not serialized because they have
 * no DataMember.
 */
using System;
using System.Runtime.Serialization;

namespace MesaUtilities
{
    [DataContract]
    public class RegisterModel
    {
        [DataMember]
        public string Date { get; set; }
        [DataMember]
        public decimal Debit { get; set; }
        [DataMember]
        public decimal Credit { get; set; }
        public string DebitString
        {
            get
            {
                return Debit.ToString("C");
            }
        }
        public string CreditString
        {
            get
            {
                return Credit.ToString("C");
            }
        }
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public NameGuidType TransactionObject { get; set; }
        [DataMember]
        public int ObjectIntId { get; set; }
        [DataMember]
        public bool IsJournalEntry { get; set; }
        [DataMember]
        public Guid TransactionObjectId { get; set; }
        [DataMember]
        public string Memo { get; set; }
        /// <summary>
        /// Stored rather than computed here, so whoever builds the rows has to carry the balance
        /// from one row to the next.
        /// </summary>
        [DataMember]
        public decimal RunningBalance { get; set; }
        public string RunningBalanceString
        {
            get
            {
                return RunningBalance.ToString("C");
            }
        }
        [DataMember]
        public Guid? CreatedWithId { get; set; }
        [DataMember]
        public int CreatedWithType { get; set; }
        [DataMember]
        public JournalEntryTypes JournalEntryType { get; set; }
        [DataMember]
        public bool IsMatched { get; set; }
        [DataMember]
        public string RefNum { get; set; }
        [DataMember]
        public string Payee { get; set; }
        [DataMember]
        public bool IsReconciled { get; set; }

        /// <summary>
        /// A new row is not a journal entry or matched, with a zero balance and JournalEntryType
        /// set to None.
        /// </summary>
        public RegisterModel()
        {
            this.IsJournalEntry = false;
            this.ObjectIntId = 0;
            this.RunningBalance = 0;
            this.JournalEntryType = JournalEntryTypes.None;
            this.IsMatched = false;
        }
    }
}

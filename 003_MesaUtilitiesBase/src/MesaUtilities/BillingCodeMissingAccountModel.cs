/*
 * Records which of an object's income and expense accounts are still missing.
 */
using System;

namespace MesaUtilities
{
    public class BillingCodeMissingAccountModel
    {
        public Guid ObjectId { get; set; }
        public string ObjectName { get; set; }
        public bool MissingIncomeAccount { get; set; }
        public bool MissingExpenseAccount { get; set; }

        /// <summary>
        /// Both flags start true, so a new record counts as missing both accounts until a flag is
        /// cleared.
        /// </summary>
        public BillingCodeMissingAccountModel()
        {
            MissingExpenseAccount = true;
            MissingIncomeAccount = true;
        }
    }
}

/*
 * Lists kinds of journal entry, each with a Description attribute that holds its display text.
 */
using System.ComponentModel;

namespace MesaUtilities
{
    public enum JournalEntryTypes
    {
        /// <summary>
        /// Invalid is -1, All is 0 and None is 1, so the actual entry kinds start at 2.
        /// </summary>
        [Description("Invalid")]
        Invalid = -1,
        [Description("All")]
        All = 0,
        [Description("None")]
        None = 1,
        [Description("Register Transaction")]
        RegisterTransaction = 2,
        [Description("Transfer")]
        Transfer = 3,
        [Description("Credit Card Register Transaction")]
        CreditCardRegisterTransaction = 4,
        [Description("Expense")]
        Expense = 5
    }
}

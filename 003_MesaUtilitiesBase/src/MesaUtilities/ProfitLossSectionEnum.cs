/*
 * Profit and loss sections, each with a display description.
 */
using System.ComponentModel;

namespace MesaUtilities
{
    public enum ProfitLossSectionEnum
    {
        /// <summary>
        /// The values are neither sequential nor sorted: 2, 4 and 5 are absent, and COGS is 6.
        /// </summary>
        [Description("Income")]
        Income = 1,

        [Description("Cost of Goods Sold")]
        COGS = 6,

        [Description("Expenses")]
        Expenses = 3,

        [Description("Other Expenses")]
        OtherExpenses = 7,

        [Description("Other Income")]
        OtherIncome = 8
    }
}

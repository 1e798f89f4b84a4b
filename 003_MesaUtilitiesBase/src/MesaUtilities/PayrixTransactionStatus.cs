/*
 * Names Payrix transaction states, each with a Description attribute used as its display text.
 */
using System.ComponentModel;

namespace MesaUtilities
{
    public enum PayrixTransactionStatus
    {
        [Description("Pending")]
        Pending = 0,
        [Description("Approved")]
        Approved = 1,
        [Description("Failed")]
        Failed = 2,
        [Description("Captured")]
        Captured = 3,
        [Description("Settled")]
        Settled = 4,
        [Description("Returned")]
        Returned = 5,
        /// <summary>
        /// tcCaptured is an alias of Captured, so both equal 3.
        /// </summary>
        tcCaptured = Captured
    }
}

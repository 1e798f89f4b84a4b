/*
 * Numbers Payrix transaction types, each with a Description attribute that gives its display text.
 */
using System.ComponentModel;

namespace MesaUtilities
{
    public enum PayrixTransactionType
    {
        [Description("Sale")]
        Sale = 1,
        [Description("Auth")]
        Auth = 2,
        [Description("Capture")]
        Capture = 3,
        [Description("Reverse Authorization")]
        ReverseAuthorization = 4,
        [Description("Refund")]
        Refund = 5,
        /// <summary>
        /// The values 6, 9 and 10 are not assigned, and the echeck types start at 7.
        /// </summary>
        [Description("Echeck Sale")]
        EcheckSale = 7,
        [Description("Echeck Refund")]
        EcheckRefund = 8,
        [Description("Echeck Redeposit")]
        EcheckRedeposit = 11,
        [Description("Echeck Account Verification")]
        EcheckAccountVerification = 12,
        /// <summary>
        /// txACH is an alias of EcheckSale, so both equal 7.
        /// </summary>
        txACH = EcheckSale
    }
}

/*
 * Combinable flags for payment amounts; the later names are aliases that share the earlier values.
 */
using System;

namespace MesaUtilities
{
    [Flags]
    public enum PaymentOptions
    {
        None = 0,
        Outstanding = 1,
        CurrentInvoice = 2,
        Custom = 4,
        OutstandingBalance = Outstanding,
        CurrentCharges = CurrentInvoice,
        OtherAmount = Custom
    }
}

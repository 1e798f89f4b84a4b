/*
 * Flags for operating and trust accounts; Both is 3, and the names ending in Account are aliases.
 */
using System;

namespace MesaUtilities
{
    [Flags]
    public enum PaymentProcessorAccountType
    {
        None = 0,
        Operating = 1,
        Trust = 2,
        Both = Operating | Trust,
        OperatingAccount = Operating, TrustAccount = Trust
    }
}

/*
 * Flags for relating the sender, the recipients, or both, which combine to 3.
 */
using System;

namespace MesaUtilities
{
    [Flags]
    public enum RelateAction
    {
        RelateNone = 0,
        RelateSender = 1,
        RelateRecipients = 2
    }
}

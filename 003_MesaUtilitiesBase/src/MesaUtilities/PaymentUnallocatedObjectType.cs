/*
 * Names where an unallocated payment is held, each value with a Description attribute that holds
 * its display text.
 */
using System.ComponentModel;

namespace MesaUtilities
{
    public enum PaymentUnallocatedObjectType
    {
        [Description("Trust Account")]
        TrustAccount = 0,
        [Description("Retainer Account")]
        RetainerAccount = 1,
        [Description("Client")]
        Client = 2,
        [Description("Matter")]
        Matter = 3
    }
}

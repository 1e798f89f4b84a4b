/*
 * Payrix active status, 0 for active and 1 for inactive, with display descriptions.
 */
using System.ComponentModel;

namespace MesaUtilities
{
    public enum PayrixActiveStatus
    {
        [Description("Active")]
        Active = 0,
        [Description("Inactive")]
        Inactive = 1
    }
}

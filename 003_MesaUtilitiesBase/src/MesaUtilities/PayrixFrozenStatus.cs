/*
 * Payrix frozen status, 0 for not frozen and 1 for frozen, with display descriptions.
 */
using System.ComponentModel;

namespace MesaUtilities
{
    public enum PayrixFrozenStatus
    {
        [Description("Not frozen")]
        NotFrozen = 0,
        [Description("Frozen")]
        Frozen = 1
    }
}

/*
 * Combinable flags that mark which parts of a record changed, or that it was deleted.
 */
using System;

namespace MesaUtilities
{
    [Flags]
    public enum NameGuidTypeChanges
    {
        None = 0,
        NameChanged = 1,
        GuidChanged = 2,
        TypeChanged = 4,
        SubtypeChanged = 8,
        InactiveChanged = 16,
        Deleted = 32
    }
}

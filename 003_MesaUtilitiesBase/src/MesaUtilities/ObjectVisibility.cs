/*
 * Combinable flags for where an object appears; All is 0 and sets no bit.
 */
using System;

namespace MesaUtilities
{
    [Flags]
    public enum ObjectVisibility
    {
        All = 0,
        NewMenu = 1,
        LinkNewMenu = 2,
        LinkedItemList = 4,
        Search = 8,
        AdminOnly = 16,
        Mail_Merge = 32
    }
}

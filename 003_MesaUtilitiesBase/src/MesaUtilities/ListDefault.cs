/*
 * Bit flags for user and system defaults; Default sets both bits, giving 3.
 */
using System;

namespace MesaUtilities
{
    [Flags]
    public enum ListDefault
    {
        None = 0,
        UserDefault = 1,
        SystemDefault = 2,
        Default = UserDefault | SystemDefault

    }
}

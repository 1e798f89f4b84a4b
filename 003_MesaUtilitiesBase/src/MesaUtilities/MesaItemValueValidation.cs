/*
 * Combinable bit flags for checks on item values.
 */
using System;

namespace MesaUtilities
{
    [Flags]
    public enum MesaItemValueValidation
    {
        None = 0,
        PercentInteger0To100 = 1,
        PercentDouble = 2,
        /// <summary>
        /// Percent equals 3, which sets both of the percent flags.
        /// </summary>
        Percent = 3,
        StringGuid = 4,
        DateTime = 8,
        DuplicateCheckingField = 16,
        URL = 32,
        HTMLEditor = 64,
        ReadOnly = 128
    }
}

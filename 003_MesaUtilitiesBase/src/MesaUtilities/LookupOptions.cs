using System;

namespace MesaUtilities
{
    /// <summary>
    /// None (0) means no option, and values combine, for example AutoLink | PopulateOnLink = 10.
    /// </summary>
    [Flags]
    public enum LookupOptions
    {
        None = 0,
        Hierarchy = 1,
        AutoLink = 2,
        AutoUnLink = 4,
        PopulateOnLink = 8,
        /// <summary>
        /// Concurrency Option not to be used in Client App.
        /// </summary>
        PopulateAndReplace = 16
    }
}

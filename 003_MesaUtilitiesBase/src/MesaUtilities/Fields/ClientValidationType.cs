using System;

namespace MesaUtilities
{
    /// <summary>
    /// Client validation flags of a field
    /// </summary>
    [Flags]
    public enum ClientValidationType
    {
        None = 0,
        FieldIsLookup = 1 << 0,
        FieldIsDateWithTime = 1 << 1
    }
}

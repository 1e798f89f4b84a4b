using System;

namespace MesaUtilities
{
    /// <summary>
    /// Parts of an assembly's display name (fusion.h)
    /// </summary>
    [Flags]
    public enum ASM_DISPLAY_FLAGS
    {
        VERSION = 0x1,
        CULTURE = 0x2,
        PUBLIC_KEY_TOKEN = 0x4,
        PUBLIC_KEY = 0x8,
        CUSTOM = 0x10,
        PROCESSORARCHITECTURE = 0x20,
        LANGUAGEID = 0x40
    }
}

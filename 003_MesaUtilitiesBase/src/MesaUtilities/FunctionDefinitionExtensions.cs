/*
 * Mirrors native layouts and constants of the global assembly cache API in fusion.dll so interop
 * calls can pass them unchanged, and declares no methods.
 */
using System;
using System.Runtime.InteropServices;

namespace MesaUtilities
{
    #region P/Invoke Declarations for GAC Methods in "fusion.dll"

    /// <summary>
    /// Sequential layout with Unicode keeps fields in declared order and marshals each string as a
    /// UTF-16 pointer; cbSize holds the marshaled size, as from Marshal.SizeOf.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FUSION_INSTALL_REFERENCE
    {
        public uint cbSize;
        public uint dwFlags;
        public Guid guidScheme;
        public String szIdentifier;
        public String szNonCannonicalData;
    }
    public enum CREATE_ASM_NAME_OBJ_FLAGS
    {
        CANOF_PARSE_DISPLAY_NAME = 0x1,
        CANOF_SET_DEFAULT_VALUES = 0x2,
    }

    public enum IASSEMBLYCACHE_UNINSTALL_DISPOSITION
    {
        IASSEMBLYCACHE_UNINSTALL_DISPOSITION_UNINSTALLED = 1,
        IASSEMBLYCACHE_UNINSTALL_DISPOSITION_STILL_IN_USE = 2,
        IASSEMBLYCACHE_UNINSTALL_DISPOSITION_ALREADY_UNINSTALLED = 3,
        IASSEMBLYCACHE_UNINSTALL_DISPOSITION_DELETE_PENDING = 4,
        IASSEMBLYCACHE_UNINSTALL_DISPOSITION_HAS_INSTALL_REFERENCES = 5,
        IASSEMBLYCACHE_UNINSTALL_DISPOSITION_REFERENCE_NOT_FOUND = 6,
    }

    public enum IASSEMBLYCACHE_INSTALL_FLAG
    {
        IASSEMBLYCACHE_INSTALL_FLAG_REFRESH = 0x1,
        IASSEMBLYCACHE_INSTALL_FLAG_FORCE_REFRESH = 0x2,
    }

    #endregion
}

/*
 * Declares the COM interface to the .NET global assembly cache, so managed code can uninstall,
 * query, create, scavenge and install cached assemblies through unmanaged calls.
 */
using System;
using System.Runtime.InteropServices;

namespace MesaUtilities
{
    /// <summary>
    /// Keep the methods in this order, since a COM import maps each one to a vtable slot by
    /// position.
    /// </summary>
    [ComImport, Guid("e707dcde-d1cd-11d2-bab9-00c04f8eceae")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAssemblyCache
    {
        /// <summary>
        /// PreserveSig returns the raw HRESULT as an int, so callers must check the result instead
        /// of catching exceptions.
        /// </summary>
        [PreserveSig]
        int UninstallAssembly(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName, [MarshalAs(UnmanagedType.LPArray)] FUSION_INSTALL_REFERENCE[] pRefData, out uint pulDisposition);

        [PreserveSig]
        int QueryAssemblyInfo(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName, ref ASSEMBLY_INFO pAsmInfo);

        [PreserveSig]
        int CreateAssemblyCacheItem(uint dwFlags, IntPtr pvReserved, out IAssemblyCacheItem ppAsmItem, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName);

        [PreserveSig]
        int CreateAssemblyScavenger([MarshalAs(UnmanagedType.IUnknown)] out Object ppAsmScavenger);

        [PreserveSig()]
        int InstallAssembly(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszManifestFilePath, [MarshalAs(UnmanagedType.LPArray)] FUSION_INSTALL_REFERENCE[] pRefData);
    }
}

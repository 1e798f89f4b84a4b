/*
 * Declares the COM interface for one install reference item, whose GetReference call returns the
 * reference data as a marshalled array.
 */
using System;
using System.Runtime.InteropServices;

namespace MesaUtilities
{
    [ComImport, Guid("582dac66-e678-449f-aba6-6faaec8a9394"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInstallReferenceItem
    {
        [PreserveSig]
        int GetReference([MarshalAs(UnmanagedType.LPArray)] out FUSION_INSTALL_REFERENCE[] ppRefData, uint dwFlags, IntPtr pvReserved);
    }
}

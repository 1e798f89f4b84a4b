/*
 * Declares the COM enumerator over a cached assembly's install references, returning each item
 * together with a raw HRESULT.
 */
using System;
using System.Runtime.InteropServices;

namespace MesaUtilities
{
    [ComImport, Guid("56b1a988-7c0c-4aa2-8639-c3eb5a90226f")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInstallReferenceEnum
    {
        [PreserveSig]
        int GetNextInstallReferenceItem(out IInstallReferenceItem ppRefItem, uint dwFlags, IntPtr pvReserved);
    }
}

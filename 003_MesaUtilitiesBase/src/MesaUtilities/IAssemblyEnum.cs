/*
 * Declares the COM enumerator over global assembly cache entries, handing back each one as an
 * IAssemblyName along with an HRESULT status.
 */
using System;
using System.Runtime.InteropServices;

namespace MesaUtilities
{
    [ComImport, Guid("21b8916c-f28e-11d2-a473-00c04f8ef448")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAssemblyEnum
    {
        [PreserveSig]
        int GetNextAssembly(IntPtr pvReserved, out IAssemblyName ppName, uint dwFlags);

        [PreserveSig]
        int Reset();

        [PreserveSig]
        int Clone(out IAssemblyEnum ppEnum);
    }
}

/*
 * Declares the COM interface for an assembly name object, whose properties, display name, simple
 * name and version are set or read through unmanaged calls that return raw HRESULT values.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace MesaUtilities
{
    [ComImport(), Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAssemblyName
    {
        [PreserveSig]
        int SetProperty(ASM_NAME PropertyId, IntPtr pvProperty, uint cbProperty);

        /// <summary>
        /// pcbProperty is passed by ref so the call can report a byte count back to the caller.
        /// </summary>
        [PreserveSig]
        int GetProperty(ASM_NAME PropertyId, IntPtr pvProperty, ref uint pcbProperty);

        [PreserveSig]
        int Finalize();

        /// <summary>
        /// Allocate the StringBuilder with at least the capacity passed in pccDisplayName, which
        /// the call can update by reference.
        /// </summary>
        [PreserveSig]
        int GetDisplayName(
            [Out()]
            [MarshalAs(UnmanagedType.LPWStr)]
            StringBuilder szDisplayName, ref uint pccDisplayName, ASM_DISPLAY_FLAGS dwDisplayFlags);

        [PreserveSig]
        int BindToObject(
            ref Guid refIID,
            [MarshalAs(UnmanagedType.IUnknown)]
            object pUnkSink,
            [MarshalAs(UnmanagedType.IUnknown)]
            object pUnkContext,
            [MarshalAs(UnmanagedType.LPWStr)]
            string szCodeBase,
            Int64 llFlags,
            IntPtr pvReserved,
            uint cbReserved,
            out IntPtr ppv);

        [PreserveSig]
        int GetName(ref uint lpcwBuffer,
            [Out()]
            [MarshalAs(UnmanagedType.LPWStr)]
            StringBuilder pwzName);

        /// <summary>
        /// The version comes back split into high and low 32-bit halves.
        /// </summary>
        [PreserveSig]
        int GetVersion(out uint pdwVersionHi, out uint pdwVersionLow);

        [PreserveSig]
        int IsEqual(IAssemblyName pName, ASM_CMP_FLAGS dwCmpFlags);

        [PreserveSig]
        int Clone(out IAssemblyName pName);
    }
}

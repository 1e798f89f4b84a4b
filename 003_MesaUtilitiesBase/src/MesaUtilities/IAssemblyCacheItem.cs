/*
 * Declares the COM interface for one assembly cache item, used to create its streams and then
 * commit or abort it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace MesaUtilities
{
    [ComImport, Guid("9E3AAEB4-D1CD-11D2-BAB9-00C04F8ECEAE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAssemblyCacheItem
    {
        /// <summary>
        /// Without PreserveSig, a failing HRESULT from these methods surfaces as an exception.
        /// </summary>
        void CreateStream(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszStreamName, uint dwFormat, uint dwFormatFlags, out IStream ppIStream, ref long puliMaxSize);
        void Commit(uint dwFlags, out long pulDisposition);
        void AbortItem();
    }
}

/*
 * A COM dispatch interface for a collection of ranges, made up of Count, an indexer and
 * IEnumerable enumeration. Because the interface is declared as IDispatch, each call is bound by
 * its DispId rather than by member order.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [Guid("00020860-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Areas : IEnumerable
    {
        int Count
        {
            [DispId(118)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            get;
        }

        /// <summary>
        /// The result comes back as a COM interface pointer and is wrapped as a Range.
        /// </summary>
        Range this[[In] int Index]
        {
            [DispId(170)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}

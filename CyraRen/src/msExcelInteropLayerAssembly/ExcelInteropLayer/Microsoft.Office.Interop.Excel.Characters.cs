/*
 * A COM dispatch interface over a run of characters: its count, its Font object, and its text,
 * which is read and written as a BSTR.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [Guid("00020878-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Characters
    {
        int Count
        {
            [DispId(118)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            get;
        }

        Font Font
        {
            [DispId(146)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        string Text
        {
            [DispId(138)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // The setter shares DispId 138 with the getter, because IDispatch uses the call kind,
            // not a separate ID, to tell a property get from a property put.
            [DispId(138)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}

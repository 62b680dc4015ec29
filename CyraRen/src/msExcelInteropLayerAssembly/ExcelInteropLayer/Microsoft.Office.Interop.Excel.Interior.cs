/*
 * A COM dispatch interface for a fill's Color and ColorIndex, both read-write VARIANT properties.
 * They use the same DispIds, 99 and 97, as the matching properties on Font.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [Guid("00020870-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Interior
    {
        /// <summary>
        /// Values go in and come out as object. The getter and setter share DispId 99, and
        /// IDispatch tells them apart by the kind of call.
        /// </summary>
        object Color
        {
            [DispId(99)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(99)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        object ColorIndex
        {
            [DispId(97)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(97)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }
}

/*
 * A COM dispatch collection of Comment objects. It offers a count, an Item method that takes an
 * int index, and enumeration through IEnumerable.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport , DefaultMember("_Default")]
    [Guid("00024426-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Comments : IEnumerable
    {
        int Count
        {
            [DispId(118)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            get;
        }

        /// <summary>
        /// Item is a method here rather than an indexer as in Areas, yet it is dispatched through
        /// the same DispId 170.
        /// </summary>
        [DispId(170)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Comment Item([In] int Index);
    }
}

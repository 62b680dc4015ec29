/*
 * A COM dispatch collection of Name objects that offers a count, an Item lookup and enumeration.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, DefaultMember("_Default")]
    [Guid("000208B8-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Names : IEnumerable
    {
        /// <summary>
        /// Index, IndexLocal and RefersTo are all optional VARIANTs, so a caller supplies whichever
        /// key it has and omits the rest. The result is marshalled as a Name interface.
        /// </summary>
        [DispId(170)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Name Item([In, Optional, MarshalAs(UnmanagedType.Struct)] object Index, [In, Optional, MarshalAs(UnmanagedType.Struct)] object IndexLocal, [In, Optional, MarshalAs(UnmanagedType.Struct)] object RefersTo);

        int Count
        {
            [DispId(118)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            get;
        }
    }
}

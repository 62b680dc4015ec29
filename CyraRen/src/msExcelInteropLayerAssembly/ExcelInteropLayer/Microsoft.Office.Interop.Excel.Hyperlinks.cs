/*
 * A COM dispatch collection that exposes a single Add method for creating hyperlinks, together
 * with enumeration.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, DefaultMember("_Default")]
    [Guid("00024430-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Hyperlinks : IEnumerable
    {
        /// <summary>
        /// Anchor is sent as an IDispatch pointer and Address as a BSTR, and both are required,
        /// while the last three arguments are optional VARIANTs. The new link comes back as a plain
        /// IDispatch object, so callers must cast it or late-bind to it.
        /// </summary>
        [DispId(181)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Add(
            [In, MarshalAs(UnmanagedType.IDispatch)] object Anchor, 
            [In, MarshalAs(UnmanagedType.BStr)] string Address, 
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object SubAddress, 
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object ScreenTip, 
            [In, Optional, MarshalAs(UnmanagedType.Struct)] object TextToDisplay);
    }  
}

/*
 * A COM dispatch interface for a comment. It exposes the parent as a raw IDispatch object, a Text
 * method, a visibility flag and Delete.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [Guid("00024427-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Comment
    {
        object Parent
        {
            [DispId(150)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// Text is declared as a method rather than a property because it takes three optional
        /// VARIANT arguments, which callers may leave out. The result comes back as a BSTR.
        /// </summary>
        [DispId(138)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Text([In, Optional, MarshalAs(UnmanagedType.Struct)] object Text, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Start, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Overwrite);

        bool Visible { get; set; }

        void Delete();
    }
}

/*
 * A COM dispatch interface for print layout, covering fit-to-pages height and width, orientation
 * and zoom, all readable and writable. Three of the properties are VARIANT-typed objects, while
 * Orientation uses an enum type. Each getter and setter pair shares its DispId.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport]
    [Guid("000208B4-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface PageSetup
    {
        object FitToPagesTall
        {
            [DispId(1013)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(1013)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        object FitToPagesWide
        {
            [DispId(1014)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(1014)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        /// <summary>
        /// Unlike the other three properties, Orientation carries no MarshalAs attribute and is
        /// passed by its enum value.
        /// </summary>
        XlPageOrientation Orientation
        {
            [DispId(134)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            get;
            [DispId(134)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [param: In]
            set;
        }

        /// <summary>
        /// Zoom, like both FitToPages properties, is read as object, so callers must convert the
        /// result before using it as a number.
        /// </summary>
        object Zoom
        {
            [DispId(663)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(663)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }
}

/*
 * A COM dispatch interface for a defined name: its Name text, marshalled as a BSTR, and its
 * RefersToR1C1 value, marshalled as a VARIANT, both readable and writable.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, DefaultMember("_Default")]
    [Guid("000208B9-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Name
    {
        string Name
        {
            [DispId(110)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(110)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// RefersToR1C1 is typed object, so reads need a cast. The setter accepts any object and
        /// marshals it as a VARIANT under the same DispId 940 as the getter.
        /// </summary>
        object RefersToR1C1
        {
            [DispId(940)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(940)]
            [MethodImpl(MethodImplOptions.PreserveSig)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }
}

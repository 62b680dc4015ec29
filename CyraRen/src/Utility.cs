/*
 * Provides static helpers for version detection and workbook file-name checks.
 * GetExcelMajorVersion reads the Version property through reflection, so it works on an untyped
 * COM object before any wrapper exists, and Factory relies on it to pick a binding. The Is…File
 * methods each test whether a file name ends with one extension constant, ignoring letter case.
 */
using System;

namespace CyraRen
{
    using ExcelInteropLayerInterfaces;
    using System.Reflection;

    public sealed class Utility
    {
        private Utility()
        { }

        public static int GetExcelMajorVersion(object xl)
        {
            int result = -1;
            // Reflection performs a late-bound property read, so this call needs no interop type.
            // A null xl throws NullReferenceException from GetType.
            object excelVersion = xl.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, xl, null);
            string versionString = excelVersion as string;
            if (versionString != null)
            {
                // Splits on dots and keeps the first segment. For example, "15.0" becomes ["15",
                // "0"], which gives 15.
                string[] versionStringVector = versionString.Split(".".ToCharArray());
                if (versionStringVector.Length > 0)
                {
                    string majorVersionString = versionStringVector[0];
                    // int.Parse throws FormatException on a non-numeric first segment, such as the
                    // empty segment produced by ".5".
                    int majorVersion = int.Parse(majorVersionString);
                    result = majorVersion;
                }
            }
            // Stays -1 when Version did not come back as a string.
            return result;
        }

        public static Boolean IsLegacyWorkbookFile(String filename)
        {
            // An ordinal, case-insensitive suffix test, so a name that differs from the extension
            // only in letter case still matches. A null filename throws NullReferenceException.
            if (filename.EndsWith(Constants.LEGACY_WORKBOOK_FILE_EXTENSION, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        public static Boolean IsWorkbookFile(String filename)
        {
            // The same suffix test against the standard workbook extension constant.
            if (filename.EndsWith(Constants.WORKBOOK_FILE_EXTENSION, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        public static Boolean IsMacroEnabledWorkbookFile(String filename)
        {
            // The same suffix test against the macro-enabled extension constant.
            if (filename.EndsWith(Constants.MACRO_ENABLED_WORKBOOK_FILE_EXTENSION, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        public static Boolean IsBinaryWorkbookFile(String filename)
        {
            // The same suffix test against the binary workbook extension constant.
            if (filename.EndsWith(Constants.BINARY_WORKBOOK_FILE_EXTENSION, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }
    }
}

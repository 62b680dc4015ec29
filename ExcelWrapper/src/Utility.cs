/*
 * Reads a running Excel instance's major version number through late binding, without needing a
 * typed interop reference.
 */
namespace ExcelWrapper
{
    using System;
    using System.Reflection;


    public sealed class Utility
    {
        private Utility()
        {
        }


        public static int GetExcelMajorVersion(object xl)
        {
            int excelMajorVersion = -1;

            // InvokeMember reads the Version property by name at run time, and a non-string result
            // leaves -1. From "11.0", the text before the first dot, "11", gives 11; a non-numeric
            // first segment makes Int32.Parse throw.
            object version = xl.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, xl, null);
            string versionString = version as string;

            if (null != versionString)
            {
                string[] segments = versionString.Split(".".ToCharArray());
                if (segments.Length > 0)
                {
                    string majorVersionSegment = segments[0];
                    int majorVersion = Int32.Parse(majorVersionSegment);
                    excelMajorVersion = majorVersion;

                }
            }

            return excelMajorVersion;
        }

    
    }
}

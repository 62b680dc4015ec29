/*
 * Detects the installed Excel major version once, in a static constructor, and sets the sheet size
 * limits from it: modern limits from the 2007 version on, legacy ones below. The thread culture is
 * switched to a resource-named culture for the detection and restored in finally. Any failure
 * shows a dialog and falls back to modern limits with the 2002 version number.
 */
using System;
using System.Globalization;
using System.Reflection;
using CyraRen;

internal sealed class ExcelVersionInfo
{
    private const int MaxRowsModern = 1048576;
    public const int MaxColumnsModern = 16384;
    public const int MaxRowsLegacy = 65536;
    public const int MaxColumnsLegacy = 256;
    public static readonly int ExcelMajorVersion;
    public static readonly int MaxRows;
    public static readonly int MaxColumns;

    static ExcelVersionInfo()
    {
        System.Threading.Thread currentThread = System.Threading.Thread.CurrentThread;
        CultureInfo culture = currentThread.CurrentCulture;
        try
        {
            currentThread.CurrentCulture = new CultureInfo(ResourceStrings.GetString(19976));
            Type type = AppUtilities.GetTypeFromProgID(ResourceStrings.GetString(20018));
            object o = Activator.CreateInstance(type);
            ExcelMajorVersion = Utility.GetExcelMajorVersion(o);

            if (ExcelMajorVersion >= Constants.EXCEL_2007_MAJOR_VERSION)
            {
                MaxRows = MaxRowsModern;
                MaxColumns = MaxColumnsModern;
            }
            else
            {
                MaxRows = MaxRowsLegacy;
                MaxColumns = MaxColumnsLegacy;
            }

            // Invokes a method named by a resource string on the created object before the culture
            // is restored.
            type.InvokeMember(ResourceStrings.GetString(20000), BindingFlags.InvokeMethod, null, o, null);
        }
        catch
        {
            AppHelpers.ShowInfoDialog(ResourceStrings.GetString(20011));

            MaxRows = MaxRowsModern;
            MaxColumns = MaxColumnsModern;
            ExcelMajorVersion = Constants.EXCEL_2002_MAJOR_VERSION;
        }
        finally
        {
            currentThread.CurrentCulture = culture;
        }
    }

    private ExcelVersionInfo()
    { }
}

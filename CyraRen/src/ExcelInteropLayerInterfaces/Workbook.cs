/*
 * Lets callers activate, close and save a workbook and reach its sheets, worksheets, names and
 * code project; most arguments are typed object.
 */
using Microsoft.Office.Interop.Excel;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Workbook
    {
        void Activate();
        Application Application { get; }
        void Close(object saveChanges, object filename, object routeWorkbook);
        bool Excel8CompatibilityMode { get; }
        string Name { get; }
        Names Names { get; }
        void SaveAs(object filename);
        void SaveAs(object filename, XlFileFormat fileFormat);
        /// <summary>
        /// Unlike the SaveAs overloads, it takes a string and no format, so any choice of format is
        /// left to the implementation.
        /// </summary>
        void SaveAsRespectingFileExtension(string filename);
        bool Saved { set; }
        Sheets Sheets { get; }
        VBProject VBProject { get; }
        Sheets Worksheets { get; }
    }

    /// <summary>
    /// The second SaveAs overload binds to this local enum, because a name declared in the
    /// enclosing namespace takes precedence over using directives.
    /// </summary>
    public enum XlFileFormat
    {
        xlWorkbookNormal = -4143,
        xlExcel12 = 50,
        xlOpenXMLWorkbook = 51,
        xlOpenXMLWorkbookMacroEnabled = 52,
        xlExcel8 = 56
    }
}

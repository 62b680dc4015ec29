/*
 * Declares the worksheet surface of the Excel wrapper layer, alongside enums for sheet type, color
 * index, page orientation and sheet visibility. Cells, Columns, Rows and get_Range return the
 * layer's own Range interface, so range work on a sheet continues through that abstraction.
 */
using System;
using Microsoft.Office.Interop.Excel;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Worksheet : IExcelInteropLayerOptional
    {
        Application Application { get; }
        void Activate();
        bool AutoFilterMode { get; }
        Range Cells { get; }
        Range Columns { get; }
        Comments Comments { get; }
        Range get_Range(object cell1, object cell2);
        Hyperlinks Hyperlinks { get; }
        bool FilterMode { get; }
        string Name { get; set; }
        Names Names { get; }
        PageSetup PageSetup { get; }
        bool ProtectContents { get; }
        Range Rows { get; }
        void ShowAllData();
        double StandardHeight { get; }
        void Unprotect(object password);
        /// <summary>
        /// In XlSheetVisibility, visible is -1, hidden is 0 and very hidden is 2, so a nonzero
        /// value does not mean the sheet is visible.
        /// </summary>
        XlSheetVisibility Visible { get; set; }
    }

    public enum XlSheetType
    {
        xlChart = -4109,
        xlDialogSheet = -4116,
        xlExcel4IntlMacroSheet = 4,
        xlExcel4MacroSheet = 3,
        xlWorksheet = -4167
    }

    public enum XlColorIndex
    {
        xlColorIndexAutomatic = -4105,
        xlColorIndexNone = -4142
    }

    public enum XlPageOrientation
    {
        xlLandscape = 2,
        xlPortrait = 1
    }

    public enum XlSheetVisibility
    {
        xlSheetHidden = 0,
        xlSheetVeryHidden = 2,
        xlSheetVisible = -1
    }
}

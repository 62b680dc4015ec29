/*
 * Application-level Excel surface that both binding implementations expose through Factory. It
 * covers global switches such as alerts, events, screen updating and calculation, plus access to
 * windows and workbooks. It also provides version information and Quit.
 */
using System;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Application : IExcelInteropLayerOptional
    {
        ActiveWindow ActiveWindow { get; }
        Workbook ActiveWorkbook { get; }
        bool AskToUpdateLinks { get; set; }
        XlCalculation Calculation { get; set; }
        bool DisplayAlerts { get; set; }
        bool EnableEvents { get; set; }
        XlReferenceStyle ReferenceStyle { get; set; }
        bool ScreenUpdating { get; set; }
        string Version { get; }
        void Quit();
        bool UserControl { get; set; }
        bool Visible { get; set; }
        Windows Windows { get; }
        Workbooks Workbooks { get; }
    }
}

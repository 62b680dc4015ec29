/*
 * Wrapper contract for the Excel application object. It covers window and workbook access,
 * calculation mode, the alert, screen-updating and visibility switches, version text and Quit;
 * IExcelWrapperOptional lets callers reach the raw object behind it.
 */
using System;

namespace ExcelWrapperInterfaces
{
    public interface Application : IExcelWrapperOptional
    {
        ActiveWindow ActiveWindow
        {
            get;
        }
        Workbook ActiveWorkbook
        {
            get;
        }
        Workbooks Workbooks
        {
            get;
        }
     
        /// <summary>
        /// Calculation uses the wrapper XlCalculation enum rather than Excel's own type.
        /// </summary>
        XlCalculation Calculation
        {
            get;
            set;
        }

        bool DisplayAlerts
        {
            get;
            set;
        }
        bool ScreenUpdating
        {
            get;
            set;
        }
        String Version
        {
            get;
        }
        void Quit();
        bool Visible
        {
            get;
            set;
        }
        bool AskToUpdateLinks
        {
            get;
            set;
        }

        bool UserControl
        {
            get;
            set;
        }
    }

}

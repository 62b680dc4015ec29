/*
 * Wrapper contract for a worksheet, plus two shift-direction enums. The interface matches the
 * members ExcelLate.Worksheet forwards, and through IExcelWrapperOptional a caller can still reach
 * the raw sheet.
 */
using System;

namespace ExcelWrapperInterfaces
{
    public interface Worksheet : IExcelWrapperOptional
    {
        string Name
        {
            get;
            set;
        }
        void Activate();
        Application Application
        {
            get;
        }

        Range Cells
        {
            get;
        }

        void ClearArrows();

        void Delete();
        Range get_Range(Object cell1, Object cell2);

        bool ProtectContents
        {
            get;
        }

        Double StandardHeight
        {
            get;
        }

        /// <summary>
        /// ExcelLate.Worksheet converts this XlSheetVisibility to Excel's own type by numeric
        /// value, in both directions.
        /// </summary>
        XlSheetVisibility Visible
        {
            get;
            set;
        }

        PageSetup PageSetup
        {
            get;
        }

        Comments Comments
        {
            get;
        }

        Range Rows
        {
            get;
        }

        Range Columns
        {
            get;
        }

    }

    public enum XlDeleteShiftDirection
    {
        xlShiftToLeft = -4159,
        xlShiftUp = -4162
    }
    public enum XlInsertShiftDirection
    {
        xlShiftDown = -4121,
        xlShiftToRight = -4161
    }



}

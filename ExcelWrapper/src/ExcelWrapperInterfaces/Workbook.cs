/*
 * Wrapper contract for a workbook: name, activation, closing, saving and palette colours. Sheets
 * and Worksheets both return the Sheets collection type, and Saved can only be set.
 */
using System;

namespace ExcelWrapperInterfaces
{
    public interface Workbook
    {
        String Name
        {
            get;

        }

        void Activate();

        void Close(Object saveChanges, Object filename, Object routeWorkbook);

        bool Saved
        {
            set;
        }

        Sheets Sheets
        {
            get;
        }

        Sheets Worksheets
        {
            get;
        }

        void set_Colors(Object index, Object rhs);

        void SaveAs(Object filename);
    }

}

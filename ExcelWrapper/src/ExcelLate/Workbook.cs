/*
 * Adapts an Excel interop workbook to the wrapper's Workbook interface by forwarding each member
 * to the wrapped object held in one field. Most members call through the _Workbook interface. The
 * sheet collections come back wrapped in this namespace's Sheets adapter, and SaveAs is invoked by
 * name through reflection.
 */
namespace ExcelLate
{
    using System;
    using System.Reflection;
    using ExcelWrapperInterfaces;

    public class Workbook : ExcelWrapperInterfaces.Workbook
    {
        /// <summary>
        /// Set once by the constructor and dereferenced by every member, so a null passed in only
        /// fails when a member is used.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Workbook book;
        public Workbook(Microsoft.Office.Interop.Excel.Workbook book)
        {
            this.book = book;
        }

        public string Name
        {
            get
            {
                // Casting to _Workbook selects the method and property members, because on the
                // interop Workbook type names such as Activate and Close are also events.
                return (book as Microsoft.Office.Interop.Excel._Workbook).Name;
            }
        }

        public void Activate()
        {
            (book as Microsoft.Office.Interop.Excel._Workbook).Activate();
        }

        public void Close(Object saveChanges, Object filename, Object routeWorkbook)
        {
            (book as Microsoft.Office.Interop.Excel._Workbook).Close(saveChanges, filename, routeWorkbook);
        }

        public bool Saved
        {
            set
            {
                (book as Microsoft.Office.Interop.Excel._Workbook).Saved = value;
            }
        }

        public ExcelWrapperInterfaces.Sheets Sheets
        {
            get
            {
                Microsoft.Office.Interop.Excel.Sheets sheets = (book as Microsoft.Office.Interop.Excel._Workbook).Sheets;
                // A null collection from Excel yields null rather than an adapter around nothing.
                if (null != sheets)
                {
                    return new Sheets(sheets);
                }
                return null;
            }
        }

        public ExcelWrapperInterfaces.Sheets Worksheets
        {
            get
            {
                Microsoft.Office.Interop.Excel.Sheets worksheets = (book as Microsoft.Office.Interop.Excel._Workbook).Worksheets;
                if (null != worksheets)
                {
                    return new Sheets(worksheets);
                }
                return null;
            }
        }


        public void set_Colors(Object index, Object rhs)
        {
            (book as Microsoft.Office.Interop.Excel._Workbook).set_Colors(index, rhs);
        }

        public void SaveAs(Object filename)
        {
            Type t = book.GetType();
            try
            {
                // Late binding passes only the file name, so the remaining SaveAs parameters are
                // left to Excel's defaults.
                t.InvokeMember("SaveAs", BindingFlags.InvokeMethod, null, book, new Object[] { filename });

            }
            catch (TargetInvocationException ex)
            {
                // the workbook was not saved: rethrow Excel's own error instead of the reflection wrapper
                throw ex.GetBaseException();
            }
        }




    }
}

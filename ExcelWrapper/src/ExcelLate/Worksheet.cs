/*
 * Adapts an Excel interop worksheet to the wrapper Worksheet interface by forwarding each member
 * to the wrapped object. Members that return other Excel objects (Application, Range, PageSetup,
 * Comments) wrap them in new ExcelLate wrappers. They give null when Excel gives null, and a fresh
 * wrapper on every call, so two reads never yield the same wrapper instance. GetUnderlyingObject
 * exposes the raw interop object to callers that need members the interface lacks. Range lookup
 * retries once, with commas changed to semicolons, when Excel rejects the first attempt.
 */
namespace ExcelLate
{
    using System;
    using System.Runtime.InteropServices;
    using ExcelWrapperInterfaces;

    public class Worksheet :
        ExcelWrapperInterfaces.Worksheet,
        ExcelWrapperInterfaces.IExcelWrapperOptional

    {
        /// <summary>
        /// The constructor sets this interop worksheet once; every member reads through it and none
        /// replaces it.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Worksheet worksheet;


        public Worksheet(Microsoft.Office.Interop.Excel.Worksheet worksheet)
        {
            this.worksheet = worksheet;
        }

        /// <summary>
        /// Returns the raw interop worksheet rather than a wrapper, so a caller can reach members
        /// the wrapper interface leaves out.
        /// </summary>
        public Object GetUnderlyingObject()
        {
            return worksheet;
        }


        public string Name
        {
            get
            {
                // Each member casts to _Worksheet to reach the sheet's properties and methods
                // through that interface. This keeps names such as Activate apart from the
                // same-named events on the combined Worksheet interface.
                return (worksheet as Microsoft.Office.Interop.Excel._Worksheet).Name;
            }
            set
            {
                (worksheet as Microsoft.Office.Interop.Excel._Worksheet).Name = value;
            }
        }

        public void Activate()
        {
            (worksheet as Microsoft.Office.Interop.Excel._Worksheet).Activate();
        }

        public ExcelWrapperInterfaces.Application Application
        {
            get
            {
                Microsoft.Office.Interop.Excel.Application application = (worksheet as Microsoft.Office.Interop.Excel._Worksheet).Application;
                if (null != application)
                {
                    return new Application(application);
                }
                return null;
            }
        }

        public ExcelWrapperInterfaces.Range Cells
        {
            get
            {
                Microsoft.Office.Interop.Excel.Range cells = (worksheet as Microsoft.Office.Interop.Excel._Worksheet).Cells;
                if (null != cells)
                {
                    return new Range(cells);
                }
                return null;
            }
        }


        public void ClearArrows()
        {
            (worksheet as Microsoft.Office.Interop.Excel._Worksheet).ClearArrows();
        }

        public void Delete()
        {
            (worksheet as Microsoft.Office.Interop.Excel._Worksheet).Delete();
        }

        /// <summary>
        /// First asks Excel for the range as given. If Excel throws a COMException, every comma in
        /// each string argument is replaced by a semicolon and the call is tried once more, so
        /// "A1,C3" is retried as "A1;C3". Non-string arguments, including null, pass through
        /// unchanged, and a second COMException reaches the caller.
        /// </summary>
        public ExcelWrapperInterfaces.Range get_Range(Object cell1, Object cell2)
        {
            try
            {
                Microsoft.Office.Interop.Excel.Range range = (worksheet as Microsoft.Office.Interop.Excel._Worksheet).get_Range(cell1, cell2);
                return null == range ? null : new Range(range);
            }
            catch (COMException)
            {
                string cellString1 = cell1 as string;
                string cellString2 = cell2 as string;
                if (null != cellString1)
                {
                    cellString1 = cellString1.Replace(',', ';');
                }
                if (null != cellString2)
                {
                    cellString2 = cellString2.Replace(',', ';');
                }
                Microsoft.Office.Interop.Excel.Range range = (worksheet as Microsoft.Office.Interop.Excel._Worksheet).get_Range(null != cellString1 ? cellString1 : cell1, null != cellString2 ? cellString2 : cell2);
                return null == range ? null : new Range(range);
            }

        }

        public bool ProtectContents
        {
            get
            {
                return (worksheet as Microsoft.Office.Interop.Excel._Worksheet).ProtectContents;
            }
        }

        public Double StandardHeight
        {
            get
            {
                return (worksheet as Microsoft.Office.Interop.Excel._Worksheet).StandardHeight;
            }
        }
        public ExcelWrapperInterfaces.XlSheetVisibility Visible
        {
            get
            {
                // Converts between the wrapper enum and the interop enum by numeric value alone,
                // so the wrapper's XlSheetVisibility numbers must stay equal to Excel's.
                return (ExcelWrapperInterfaces.XlSheetVisibility)((worksheet as Microsoft.Office.Interop.Excel._Worksheet).Visible);
            }
            set
            {
                (worksheet as Microsoft.Office.Interop.Excel._Worksheet).Visible = (Microsoft.Office.Interop.Excel.XlSheetVisibility)value;
            }
        }

        public ExcelWrapperInterfaces.PageSetup PageSetup
        {
            get
            {
                Microsoft.Office.Interop.Excel.PageSetup pageSetup = (worksheet as Microsoft.Office.Interop.Excel._Worksheet).PageSetup;
                if (null != pageSetup)
                {
                    return new PageSetup(pageSetup);
                }
                return null;
            }
        }

        public ExcelWrapperInterfaces.Comments Comments
        {
            get
            {
                Microsoft.Office.Interop.Excel.Comments comments = (worksheet as Microsoft.Office.Interop.Excel._Worksheet).Comments;
                if (null != comments)
                {
                    return new Comments(comments);
                }
                return null;
            }
        }

        /// <summary>
        /// Rows and Columns each wrap the Range that Excel returns for every row or every column of
        /// the sheet.
        /// </summary>
        public ExcelWrapperInterfaces.Range Rows
        {
            get
            {
                Microsoft.Office.Interop.Excel.Range rows = (worksheet as Microsoft.Office.Interop.Excel._Worksheet).Rows;
                if (null != rows)
                {
                    return new Range(rows);
                }
                return null;
            }
        }

        public ExcelWrapperInterfaces.Range Columns
        {
            get
            {
                Microsoft.Office.Interop.Excel.Range columns = (worksheet as Microsoft.Office.Interop.Excel._Worksheet).Columns;
                if (null != columns)
                {
                    return new Range(columns);
                }
                return null;
            }
        }
    }
}

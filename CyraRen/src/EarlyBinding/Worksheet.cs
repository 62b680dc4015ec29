/*
 * Wraps a single Excel Worksheet for the interop layer. Property reads and method calls go
 * straight to the held COM worksheet. Returned Excel objects (Application, Range, Comments,
 * Hyperlinks, Names, PageSetup) are wrapped in this layer's classes, and a null from Excel comes
 * back as null. Through IExcelInteropLayerOptional it can hand the raw worksheet back, which
 * Sheets.Add uses to anchor new sheets.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;
using IFace = CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Worksheet : IFace.Worksheet, IFace.IExcelInteropLayerOptional
    {
        /// <summary>
        /// The wrapped COM worksheet. It is not checked for null, so a wrapper built from null
        /// fails on first member access.
        /// </summary>
        private Excel.Worksheet worksheet = null;

        public Worksheet(Excel.Worksheet worksheet)
        {
            this.worksheet = worksheet;
        }

        #region Worksheet Members

        public IFace.Application Application
        {
            get
            {
                Excel.Application application = this.worksheet.Application;
                Application frameworkObject = null;
                if (application != null)
                {
                    frameworkObject = new Application(application);
                }
                return frameworkObject;
            }
        }

        public void Activate()
        {
            worksheet.Activate();
        }

        public bool AutoFilterMode
        {
            get
            {
                return this.worksheet.AutoFilterMode;
            }
        }

        public IFace.Range Cells
        {
            get
            {
                // Covers every cell on the sheet. Range.get_Item on the result addresses single
                // cells by 1-based row and column.
                Excel.Range range = this.worksheet.Cells;
                Range frameworkObject = null;
                if (range != null)
                {
                    frameworkObject = new Range(range);
                }
                return frameworkObject;
            }
        }

        public IFace.Comments Comments
        {
            get
            {
                Excel.Comments comments = this.worksheet.Comments;
                Comments frameworkObject = null;
                if (comments != null)
                {
                    frameworkObject = new Comments(comments);
                }
                return frameworkObject;
            }
        }

        public bool FilterMode
        {
            get
            {
                return this.worksheet.FilterMode;
            }
        }

        /// <summary>
        /// Returns the raw Excel worksheet. Sheets.Add relies on this to pass the sheet to Excel as
        /// a before or after anchor.
        /// </summary>
        public object GetUnderlyingObject()
        {
            return this.worksheet;
        }

        public IFace.Hyperlinks Hyperlinks
        {
            get
            {
                Excel.Hyperlinks hyperlinks = this.worksheet.Hyperlinks;
                Hyperlinks frameworkObject = null;
                if (hyperlinks != null)
                {
                    frameworkObject = new Hyperlinks(hyperlinks);
                }
                return frameworkObject;
            }
        }

        public string Name
        {
            get
            {
                return this.worksheet.Name;
            }
            set
            {
                this.worksheet.Name = value;
            }
        }

        public IFace.Names Names
        {
            get
            {
                Excel.Names names = this.worksheet.Names;
                Names frameworkObject = null;
                if (names != null)
                {
                    frameworkObject = new Names(names);
                }
                return frameworkObject;
            }
        }

        public IFace.PageSetup PageSetup
        {
            get
            {
                Excel.PageSetup pageSetup = this.worksheet.PageSetup;
                PageSetup frameworkObject = null;
                if (pageSetup != null)
                {
                    frameworkObject = new PageSetup(pageSetup);
                }
                return frameworkObject;
            }
        }

        public IFace.Range get_Range(object cell1, object cell2)
        {
            // cell1 and cell2 go to Excel unchanged, so they can be address strings or native
            // Excel ranges. A wrapped Range is not unwrapped here.
            Excel.Range range = this.worksheet.get_Range(cell1, cell2);
            Range frameworkObject = null;
            if (range != null)
            {
                frameworkObject = new Range(range);
            }
            return frameworkObject;
        }

        public bool ProtectContents
        {
            get
            {
                return this.worksheet.ProtectContents;
            }
        }

        /// <summary>
        /// No guard is added here: whatever Excel does when no filter is active reaches the caller.
        /// FilterMode can be read beforehand to decide whether to call this.
        /// </summary>
        public void ShowAllData()
        {
            this.worksheet.ShowAllData();
        }

        public double StandardHeight
        {
            get
            {
                return this.worksheet.StandardHeight;
            }
        }

        public void Unprotect(object password)
        {
            // The password is forwarded as given, and any error Excel raises for it reaches the
            // caller unchanged.
            this.worksheet.Unprotect(password);
        }

        public CyraRen.ExcelInteropLayerInterfaces.XlSheetVisibility Visible
        {
            get
            {
                // Both directions cast by numeric value between the interface enum and Excel's, so
                // the two enums must give each visibility state the same number.
                return (CyraRen.ExcelInteropLayerInterfaces.XlSheetVisibility)this.worksheet.Visible;
            }
            set
            {
                this.worksheet.Visible = (Microsoft.Office.Interop.Excel.XlSheetVisibility)value;
            }
        }

        public IFace.Range Rows
        {
            get
            {
                // Rows and Columns return whole-sheet ranges of all rows or all columns, so their
                // Count is the sheet's row or column count.
                Excel.Range rows = this.worksheet.Rows;
                Range frameworkObject = null;
                if (rows != null)
                {
                    frameworkObject = new Range(rows);
                }
                return frameworkObject;
            }
        }

        public IFace.Range Columns
        {
            get
            {
                Excel.Range columns = this.worksheet.Columns;
                Range frameworkObject = null;
                if (columns != null)
                {
                    frameworkObject = new Range(columns);
                }
                return frameworkObject;
            }
        }

        #endregion Worksheet Members
    }
}

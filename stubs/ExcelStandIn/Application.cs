// Stand-in for Microsoft Excel's object model (Application, Workbooks, Windows) on real files through ClosedXML, not Excel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    public class Application : Excel.Application
    {
        internal readonly List<Workbook> books = new List<Workbook>();
        internal Workbook active;
        readonly Dictionary<string, int> bookNumbers = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        int calculation = -4105;
        int referenceStyle = 1;
        bool visible;

        public Application()
        {
            string version = Environment.GetEnvironmentVariable("EXCEL_STANDIN_VERSION");
            Version = string.IsNullOrEmpty(version) ? "16.0" : version;
            Workbooks = new Workbooks(this);
            Windows = new Windows(this);
            AskToUpdateLinks = DisplayAlerts = EnableEvents = ScreenUpdating = true;
        }

        public string Version { get; private set; }
        public Excel.Workbooks Workbooks { get; private set; }
        public Excel.Windows Windows { get; private set; }
        public bool AskToUpdateLinks { get; set; }
        public bool DisplayAlerts { get; set; }
        public bool EnableEvents { get; set; }
        public bool ScreenUpdating { get; set; }
        public bool UserControl { get; set; }

        public Excel.Workbook ActiveWorkbook
        {
            get { return active; }
        }

        public Excel.Window ActiveWindow
        {
            get { return active == null ? null : active.window; }
        }

        // Calculation and ReferenceStyle arrive by reflection as the caller's own enum types.
        public object Calculation
        {
            get { return calculation; }
            set { calculation = Convert.ToInt32(value); }
        }

        Excel.XlCalculation Excel.Application.Calculation
        {
            get { return (Excel.XlCalculation)calculation; }
            set { calculation = (int)value; }
        }

        public object ReferenceStyle
        {
            get { return referenceStyle; }
            set { referenceStyle = Convert.ToInt32(value); }
        }

        Excel.XlReferenceStyle Excel.Application.ReferenceStyle
        {
            get { return (Excel.XlReferenceStyle)referenceStyle; }
            set { referenceStyle = (int)value; }
        }

        // Excel's display: what a user would now see is saved into the folder EXCEL_STANDIN_DISPLAY_DIR names.
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                string folder = Environment.GetEnvironmentVariable("EXCEL_STANDIN_DISPLAY_DIR");
                if (!value || string.IsNullOrEmpty(folder))
                {
                    return;
                }
                Directory.CreateDirectory(folder);
                foreach (Workbook book in books)
                {
                    string file = book.name;
                    string extension = Path.GetExtension(file).ToLowerInvariant();
                    if (extension != ".xlsx" && extension != ".xlsm")
                    {
                        file += ".xlsx";
                    }
                    try
                    {
                        book.xl.SaveAs(Path.Combine(folder, file));
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("Excel stand-in: cannot show " + book.name + ": " + e.Message);
                    }
                }
            }
        }

        public void Quit()
        {
            books.Clear();
            active = null;
        }

        internal string NextBookName(string stem)
        {
            int number;
            bookNumbers.TryGetValue(stem, out number);
            bookNumbers[stem] = ++number;
            return stem + number;
        }
    }

    public class Workbooks : Excel.Workbooks, IEnumerable
    {
        readonly Application app;

        internal Workbooks(Application app)
        {
            this.app = app;
        }

        public int Count
        {
            get { return app.books.Count; }
        }

        public Excel.Workbook this[object Index]
        {
            get
            {
                string name = Index as string;
                Workbook book = name != null ? app.books.FirstOrDefault(b => string.Equals(b.name, name, StringComparison.OrdinalIgnoreCase))
                    : app.books.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (book == null)
                {
                    throw new COMException("Subscript out of range", unchecked((int)0x8002000B));
                }
                return book;
            }
        }

        // Add(path) opens the file as a new unsaved copy named after it ("data1"); Add(xlWorksheet) makes a one-sheet workbook.
        public Excel.Workbook Add([Optional] object Template)
        {
            string path = Template as string;
            Workbook book;
            if (path != null)
            {
                book = Workbook.Open(app, path, app.NextBookName(Path.GetFileNameWithoutExtension(path)));
            }
            else
            {
                bool sheet = !Com.IsMissing(Template) && Convert.ToInt32(Template) == -4167;
                book = new Workbook(app, new ClosedXML.Excel.XLWorkbook(), app.NextBookName(sheet ? "Sheet" : "Book"), null);
                book.xl.AddWorksheet("Sheet1");
            }
            app.books.Add(book);
            app.active = book;
            return book;
        }

        public IEnumerator GetEnumerator()
        {
            return app.books.ToList().GetEnumerator();
        }
    }

    public class Windows : Excel.Windows, IEnumerable
    {
        readonly Application app;

        internal Windows(Application app)
        {
            this.app = app;
        }

        public int Count
        {
            get { return app.books.Count; }
        }

        public Excel.Window this[object Index]
        {
            get { return ((Workbook)app.Workbooks[Index]).window; }
        }

        public IEnumerator GetEnumerator()
        {
            return app.books.Select(b => b.window).ToList().GetEnumerator();
        }
    }

    public class Window : Excel.Window
    {
        readonly Workbook book;

        internal Window(Workbook book)
        {
            this.book = book;
            Visible = true;
        }

        public bool Visible { get; set; }

        public bool DisplayGridlines
        {
            set { book.ActiveSheet.ShowGridLines = value; }
        }
    }

    internal static class Com
    {
        internal static bool IsMissing(object value)
        {
            return value == null || value is Missing;
        }

        // Excel's run-time error 1004 (0x800A03EC), the COMException the program catches.
        internal static COMException Fail(string message)
        {
            return new COMException(message, unchecked((int)0x800A03EC));
        }
    }
}

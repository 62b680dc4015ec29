// Stand-in for Microsoft Excel's object model (Workbook, Sheets, Worksheet, PageSetup, Names, Comments, Hyperlinks) on ClosedXML, not Excel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using ClosedXML.Excel;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    public class Workbook : Excel.Workbook
    {
        internal readonly Application app;
        internal readonly XLWorkbook xl;
        internal readonly Window window;
        internal string name;
        string path;
        readonly Dictionary<IXLWorksheet, Worksheet> sheets = new Dictionary<IXLWorksheet, Worksheet>();
        readonly VBProject vbProject;
        readonly Exception vbaError;

        internal Workbook(Application app, XLWorkbook xl, string name, byte[] package)
        {
            this.app = app;
            this.xl = xl;
            this.name = name;
            window = new Window(this);
            try
            {
                vbProject = ExcelStandIn.VBProject.Read(package);
            }
            catch (Exception e)
            {
                vbaError = e;
            }
        }

        internal static Workbook Open(Application app, string path, string name)
        {
            if (!File.Exists(path))
            {
                throw Com.Fail("'" + path + "' could not be found.");
            }
            string extension = Path.GetExtension(path).ToLowerInvariant();
            if (extension == ".csv" || extension == ".tsv")
            {
                XLWorkbook csv = new XLWorkbook();
                string sheetName = new string(Path.GetFileNameWithoutExtension(path).Select(c => "[]:*?/\\".IndexOf(c) < 0 ? c : '_').Take(31).ToArray());
                IXLWorksheet ws = csv.AddWorksheet(sheetName);
                List<List<string>> rows = ReadDelimited(File.ReadAllText(path), extension == ".tsv" ? '\t' : ',');
                for (int r = 0; r < rows.Count; r++)
                {
                    for (int c = 0; c < rows[r].Count; c++)
                    {
                        Range.WriteValue(ws.Cell(r + 1, c + 1), rows[r][c]);
                    }
                }
                return new Workbook(app, csv, name, null);
            }
            byte[] package = File.ReadAllBytes(path);
            try
            {
                return new Workbook(app, new XLWorkbook(new MemoryStream(package)), name, package);
            }
            catch (Exception e)
            {
                throw Com.Fail("'" + path + "' cannot be opened: " + e.Message);
            }
        }

        static List<List<string>> ReadDelimited(string text, char separator)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"')
                    {
                        field.Append(c);
                    }
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == separator)
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else
                {
                    field.Append(c);
                }
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }

        internal Worksheet Wrap(IXLWorksheet ws)
        {
            Worksheet sheet;
            if (!sheets.TryGetValue(ws, out sheet))
            {
                sheet = new Worksheet(this, ws);
                sheets[ws] = sheet;
            }
            return sheet;
        }

        internal IXLWorksheet ActiveSheet
        {
            get { return xl.Worksheets.FirstOrDefault(w => w.TabActive) ?? xl.Worksheets.OrderBy(w => w.Position).First(); }
        }

        public Excel.Application Application
        {
            get { return app; }
        }

        public string Name
        {
            get { return name; }
        }

        public bool Saved { get; set; }

        // ClosedXML reads and writes only Office Open XML workbooks, never the Excel 97-2003 format.
        public bool Excel8CompatibilityMode
        {
            get { return false; }
        }

        public Excel.Names Names
        {
            get { return new Names(this, null); }
        }

        public Excel.Sheets Sheets
        {
            get { return new Sheets(this); }
        }

        public Excel.Sheets Worksheets
        {
            get { return new Sheets(this); }
        }

        public Microsoft.Vbe.Interop.VBProject VBProject
        {
            get
            {
                if (vbaError != null)
                {
                    throw new COMException("The VBA project cannot be read: " + vbaError.Message, unchecked((int)0x800A03EC));
                }
                return vbProject;
            }
        }

        public void Activate()
        {
            app.active = this;
        }

        public void Close([Optional] object SaveChanges, [Optional] object Filename, [Optional] object RouteWorkbook)
        {
            if (SaveChanges is bool && (bool)SaveChanges && (path != null || !Com.IsMissing(Filename)))
            {
                SaveAs(Com.IsMissing(Filename) ? path : Filename);
            }
            app.books.Remove(this);
            if (app.active == this)
            {
                app.active = app.books.LastOrDefault();
            }
        }

        public void SaveAs(object Filename)
        {
            SaveAs(Filename, null);
        }

        // Only .xlsx (xlOpenXMLWorkbook 51) and .xlsm (xlOpenXMLWorkbookMacroEnabled 52): ClosedXML writes no other format (and no VBA).
        public void SaveAs(object Filename, object FileFormat)
        {
            string file = Path.GetFullPath((string)Filename);
            string extension = Path.GetExtension(file).ToLowerInvariant();
            int format = Com.IsMissing(FileFormat) ? (extension == ".xlsm" ? 52 : 51) : Convert.ToInt32(FileFormat);
            if (!(format == 51 && extension == ".xlsx" || format == 52 && extension == ".xlsm"))
            {
                throw Com.Fail("The Excel stand-in writes only .xlsx and .xlsm workbooks, not format " + format + " to " + file);
            }
            xl.SaveAs(file);
            path = file;
            name = Path.GetFileName(file);
            Saved = true;
        }

        void Excel._Workbook.set_Colors(object Index, object RHS)
        {
            throw new NotSupportedException("The Excel stand-in has no custom colour palette (ClosedXML keeps the standard one).");
        }
    }

    public class Sheets : Excel.Sheets, IEnumerable
    {
        readonly Workbook book;

        internal Sheets(Workbook book)
        {
            this.book = book;
        }

        List<IXLWorksheet> List()
        {
            return book.xl.Worksheets.OrderBy(w => w.Position).ToList();
        }

        public int Count
        {
            get { return book.xl.Worksheets.Count; }
        }

        public object this[object Index]
        {
            get
            {
                string name = Index as string;
                IXLWorksheet ws = name != null ? List().FirstOrDefault(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase))
                    : List().ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (ws == null)
                {
                    throw new COMException("Subscript out of range", unchecked((int)0x8002000B));
                }
                return book.Wrap(ws);
            }
        }

        // New sheets go after After, before Before, or before the active sheet, named Sheet<n> with the first free n.
        public object Add([Optional] object Before, [Optional] object After, [Optional] object Count, [Optional] object Type)
        {
            int position = After is Worksheet ? ((Worksheet)After).ws.Position + 1
                : Before is Worksheet ? ((Worksheet)Before).ws.Position : book.ActiveSheet.Position;
            int count = Com.IsMissing(Count) ? 1 : Convert.ToInt32(Count);
            IXLWorksheet added = null;
            for (int i = 0; i < count; i++)
            {
                int n = 1;
                while (book.xl.Worksheets.Contains("Sheet" + n))
                {
                    n++;
                }
                added = book.xl.Worksheets.Add("Sheet" + n, position + i);
            }
            return added == null ? null : book.Wrap(added);
        }

        public IEnumerator GetEnumerator()
        {
            return List().Select(book.Wrap).ToList().GetEnumerator();
        }
    }

    public class Worksheet : Excel.Worksheet
    {
        internal readonly Workbook book;
        internal readonly IXLWorksheet ws;

        internal Worksheet(Workbook book, IXLWorksheet ws)
        {
            this.book = book;
            this.ws = ws;
        }

        Range Whole(int mode)
        {
            return new Range(this, new List<Area> { new Area(1, 1, Area.MaxRows, Area.MaxColumns) }, mode);
        }

        public Excel.Application Application
        {
            get { return book.app; }
        }

        public string Name
        {
            get { return ws.Name; }
            set
            {
                if (book.xl.Worksheets.Any(w => w != ws && string.Equals(w.Name, value, StringComparison.OrdinalIgnoreCase)))
                {
                    throw Com.Fail("That name is already taken: " + value);
                }
                ws.Name = value;
            }
        }

        // xlWorksheet: the wrappers tell worksheets from charts by it.
        public int Type
        {
            get { return -4167; }
        }

        public Excel.Range Cells
        {
            get { return Whole(0); }
        }

        public Excel.Range Rows
        {
            get { return Whole(1); }
        }

        public Excel.Range Columns
        {
            get { return Whole(2); }
        }

        [IndexerName("Range")]
        public Excel.Range this[object Cell1, [Optional] object Cell2]
        {
            get
            {
                Range first = Cell1 as Range ?? new Range(this, Range.Parse((string)Cell1), 0);
                if (Com.IsMissing(Cell2))
                {
                    return first;
                }
                Area a = first.areas[0];
                Area b = (Cell2 as Range ?? new Range(this, Range.Parse((string)Cell2), 0)).areas[0];
                return new Range(this, new List<Area> { new Area(Math.Min(a.R1, b.R1), Math.Min(a.C1, b.C1), Math.Max(a.R2, b.R2), Math.Max(a.C2, b.C2)) }, 0);
            }
        }

        Excel.Range Excel._Worksheet.get_Range(object Cell1, object Cell2)
        {
            return this[Cell1, Cell2];
        }

        public void Activate()
        {
            book.Activate();
            ws.SetTabActive();
        }

        public bool AutoFilterMode
        {
            get { return ws.AutoFilter.IsEnabled; }
        }

        public bool FilterMode
        {
            get { return ws.AutoFilter.IsEnabled && ws.AutoFilter.HiddenRows.Any(); }
        }

        public void ShowAllData()
        {
            if (!FilterMode)
            {
                throw Com.Fail("ShowAllData method of Worksheet class failed");
            }
            foreach (IXLRangeRow row in ws.AutoFilter.HiddenRows.ToList())
            {
                row.WorksheetRow().Unhide();
            }
        }

        public Excel.Comments Comments
        {
            get { return new Comments(this); }
        }

        public Excel.Hyperlinks Hyperlinks
        {
            get { return new Hyperlinks(this); }
        }

        public Excel.Names Names
        {
            get { return new Names(book, this); }
        }

        public Excel.PageSetup PageSetup
        {
            get { return new PageSetup(ws.PageSetup); }
        }

        public bool ProtectContents
        {
            get { return ws.IsProtected; }
        }

        public void Unprotect([Optional] object Password)
        {
            try
            {
                ws.Unprotect(Com.IsMissing(Password) ? "" : Convert.ToString(Password));
            }
            catch (ArgumentException e)
            {
                throw Com.Fail(e.Message);
            }
        }

        public double StandardHeight
        {
            get { return ws.RowHeight; }
        }

        // xlSheetVisible -1, xlSheetHidden 0, xlSheetVeryHidden 2; set by reflection with the caller's own enum type.
        public object Visible
        {
            get { return ws.Visibility == XLWorksheetVisibility.Visible ? -1 : ws.Visibility == XLWorksheetVisibility.Hidden ? 0 : 2; }
            set
            {
                int v = Convert.ToInt32(value);
                ws.Visibility = v == 0 ? XLWorksheetVisibility.Hidden : v == 2 ? XLWorksheetVisibility.VeryHidden : XLWorksheetVisibility.Visible;
            }
        }

        Excel.XlSheetVisibility Excel._Worksheet.Visible
        {
            get { return (Excel.XlSheetVisibility)(int)Visible; }
            set { Visible = (int)value; }
        }

        public void Delete()
        {
            if (book.xl.Worksheets.Count(w => w.Visibility == XLWorksheetVisibility.Visible && w != ws) == 0)
            {
                throw Com.Fail("A workbook must contain at least one visible worksheet.");
            }
            ws.Delete();
        }

        // Tracer arrows are never drawn here (NavigateArrow/ShowDependents are not supported), so there are none to clear.
        public void ClearArrows()
        {
        }
    }

    public class PageSetup : Excel.PageSetup
    {
        readonly IXLPageSetup setup;

        internal PageSetup(IXLPageSetup setup)
        {
            this.setup = setup;
        }

        // False means "as many pages as needed" (0 in the file).
        public object FitToPagesTall
        {
            get { return setup.PagesTall == 0 ? (object)false : setup.PagesTall; }
            set { setup.PagesTall = Convert.ToInt32(value); }
        }

        public object FitToPagesWide
        {
            get { return setup.PagesWide == 0 ? (object)false : setup.PagesWide; }
            set { setup.PagesWide = Convert.ToInt32(value); }
        }

        // Zoom = False leaves the FitToPages settings in charge.
        public object Zoom
        {
            get { return setup.PagesWide > 0 || setup.PagesTall > 0 ? (object)false : setup.Scale; }
            set
            {
                if (!(value is bool))
                {
                    setup.AdjustTo(Convert.ToInt32(value));
                }
            }
        }

        public object Orientation
        {
            get { return setup.PageOrientation == XLPageOrientation.Landscape ? 2 : 1; }
            set { setup.PageOrientation = Convert.ToInt32(value) == 2 ? XLPageOrientation.Landscape : XLPageOrientation.Portrait; }
        }

        Excel.XlPageOrientation Excel.PageSetup.Orientation
        {
            get { return (Excel.XlPageOrientation)(int)Orientation; }
            set { Orientation = (int)value; }
        }
    }

    // A workbook's Names hold every name, sheet-level ones as Sheet!name, sorted as Excel lists them; a sheet's hold its own.
    public class Names : Excel.Names
    {
        readonly Workbook book;
        readonly Worksheet sheet;

        internal Names(Workbook book, Worksheet sheet)
        {
            this.book = book;
            this.sheet = sheet;
        }

        List<DefinedName> List()
        {
            IEnumerable<DefinedName> names = book.xl.Worksheets.SelectMany(w => w.NamedRanges.Select(n => new DefinedName(n, w)));
            if (sheet == null)
            {
                names = book.xl.NamedRanges.Select(n => new DefinedName(n, null)).Concat(names);
            }
            else
            {
                names = names.Where(n => n.scope == sheet.ws);
            }
            return names.OrderBy(n => n.Name, StringComparer.OrdinalIgnoreCase).ToList();
        }

        public int Count
        {
            get { return List().Count; }
        }

        public Excel.Name Item([Optional] object Index, [Optional] object IndexLocal, [Optional] object RefersTo)
        {
            object key = Com.IsMissing(Index) ? IndexLocal : Index;
            List<DefinedName> names = List();
            DefinedName name = key is string ? names.FirstOrDefault(n => string.Equals(n.Name, (string)key, StringComparison.OrdinalIgnoreCase))
                : !Com.IsMissing(key) ? names.ElementAtOrDefault(Convert.ToInt32(key) - 1)
                : names.FirstOrDefault(n => string.Equals("=" + n.named.RefersTo, Convert.ToString(RefersTo), StringComparison.OrdinalIgnoreCase));
            if (name == null)
            {
                throw Com.Fail("No such name");
            }
            return name;
        }

        public IEnumerator GetEnumerator()
        {
            return List().GetEnumerator();
        }
    }

    public class DefinedName : Excel.Name
    {
        internal readonly IXLNamedRange named;
        internal readonly IXLWorksheet scope;
        static readonly IXLCell converter = new XLWorkbook().AddWorksheet("R1C1").Cell(1, 1);

        internal DefinedName(IXLNamedRange named, IXLWorksheet scope)
        {
            this.named = named;
            this.scope = scope;
        }

        public string Name
        {
            get { return scope == null ? named.Name : Range.QuoteSheet(scope.Name) + "!" + named.Name; }
            set { named.Name = value.Substring(value.LastIndexOf('!') + 1); }
        }

        // ClosedXML's own A1 <-> R1C1 formula conversion, on a scratch cell at A1.
        public object RefersToR1C1
        {
            get
            {
                lock (converter)
                {
                    converter.FormulaA1 = named.RefersTo;
                    return "=" + converter.FormulaR1C1;
                }
            }
            set
            {
                lock (converter)
                {
                    converter.FormulaR1C1 = Convert.ToString(value).TrimStart('=');
                    named.RefersTo = converter.FormulaA1;
                }
            }
        }
    }

    public class Comments : Excel.Comments
    {
        readonly Worksheet sheet;

        internal Comments(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        List<IXLCell> List()
        {
            return sheet.ws.CellsUsed(XLCellsUsedOptions.Comments, c => c.HasComment)
                .OrderBy(c => c.Address.RowNumber).ThenBy(c => c.Address.ColumnNumber).ToList();
        }

        public int Count
        {
            get { return List().Count; }
        }

        public Excel.Comment Item(int Index)
        {
            IXLCell cell = List().ElementAtOrDefault(Index - 1);
            if (cell == null)
            {
                throw Com.Fail("No comment at " + Index);
            }
            return new Comment(sheet, cell);
        }

        public IEnumerator GetEnumerator()
        {
            return List().Select(c => new Comment(sheet, c)).ToList().GetEnumerator();
        }
    }

    public class Comment : Excel.Comment
    {
        readonly Worksheet sheet;
        readonly IXLCell cell;

        internal Comment(Worksheet sheet, IXLCell cell)
        {
            this.sheet = sheet;
            this.cell = cell;
        }

        public object Parent
        {
            get { return new Range(sheet, new List<Area> { new Area(cell.Address.RowNumber, cell.Address.ColumnNumber, cell.Address.RowNumber, cell.Address.ColumnNumber) }, 0); }
        }

        // Text() reads; Text(text[, start[, overwrite]]) replaces all, or inserts (or overwrites) from the 1-based start.
        public string Text([Optional] object Text, [Optional] object Start, [Optional] object Overwrite)
        {
            string text = cell.Comment.Text;
            if (!Com.IsMissing(Text))
            {
                string add = Convert.ToString(Text);
                if (Com.IsMissing(Start))
                {
                    text = add;
                }
                else
                {
                    int at = Math.Min(Math.Max(Convert.ToInt32(Start) - 1, 0), text.Length);
                    bool overwrite = !Com.IsMissing(Overwrite) && Convert.ToBoolean(Overwrite);
                    text = text.Substring(0, at) + add + (overwrite ? text.Substring(Math.Min(text.Length, at + add.Length)) : text.Substring(at));
                }
                cell.Comment.ClearText();
                cell.Comment.AddText(text);
            }
            return text;
        }

        public bool Visible
        {
            get { return cell.Comment.Visible; }
            set { cell.Comment.Visible = value; }
        }

        public void Delete()
        {
            cell.Comment.Delete();
        }
    }

    public class Hyperlinks : Excel.Hyperlinks
    {
        readonly Worksheet sheet;

        internal Hyperlinks(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        // Excel keeps at most 65,530 links a sheet and refuses more with a COMException.
        public object Add(object Anchor, string Address, [Optional] object SubAddress, [Optional] object ScreenTip, [Optional] object TextToDisplay)
        {
            if (sheet.ws.Hyperlinks.Count() >= 65530)
            {
                throw Com.Fail("Cannot add more hyperlinks to " + sheet.ws.Name);
            }
            IXLCell cell = ((Range)Anchor).FirstCell;
            string sub = Com.IsMissing(SubAddress) ? "" : Convert.ToString(SubAddress);
            string tip = Com.IsMissing(ScreenTip) ? null : Convert.ToString(ScreenTip);
            // ClosedXML keeps no separate location for outside links: the sub-address goes after '#', the text kept as given where it can.
            string target = Address + (sub.Length > 0 ? "#" + sub : "");
            Uri uri = null;
            if (!string.IsNullOrEmpty(Address) && !Uri.TryCreate(target, UriKind.Relative, out uri))
            {
                uri = new Uri(target, UriKind.Absolute);
            }
            cell.Hyperlink = string.IsNullOrEmpty(Address) ? new XLHyperlink(sub, tip) : new XLHyperlink(uri, tip);
            if (!Com.IsMissing(TextToDisplay))
            {
                Range.WriteValue(cell, TextToDisplay);
            }
            else if (cell.IsEmpty())
            {
                cell.SetValue(string.IsNullOrEmpty(Address) ? sub : Address);
            }
            return new Hyperlink();
        }

        public IEnumerator GetEnumerator()
        {
            return sheet.ws.Hyperlinks.Select(h => new Hyperlink()).ToList().GetEnumerator();
        }
    }

    public class Hyperlink : Excel.Hyperlink
    {
    }
}

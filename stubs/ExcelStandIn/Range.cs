// Stand-in for Microsoft Excel's object model (Range, Areas, Font, Interior, Characters) on ClosedXML cells, not Excel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    internal struct Area
    {
        internal const int MaxRows = 1048576, MaxColumns = 16384;
        internal readonly int R1, C1, R2, C2;

        internal Area(int r1, int c1, int r2, int c2)
        {
            if (r1 < 1 || c1 < 1 || r2 > MaxRows || c2 > MaxColumns)
            {
                throw Com.Fail("The range is outside the sheet.");
            }
            R1 = r1;
            C1 = c1;
            R2 = r2;
            C2 = c2;
        }

        internal int Rows { get { return R2 - R1 + 1; } }
        internal int Columns { get { return C2 - C1 + 1; } }
        internal long Cells { get { return (long)Rows * Columns; } }
        internal bool EntireRows { get { return C1 == 1 && C2 == MaxColumns; } }
        internal bool EntireColumns { get { return R1 == 1 && R2 == MaxRows; } }
    }

    // Excel's parameterized properties Item, Address, Value and Characters are found by name through reflection;
    // a C# class has one indexer name, so each is declared on its own class of this chain.
    public abstract class RangeItem
    {
        [IndexerName("Item")]
        public Excel.Range this[object RowIndex, [Optional] object ColumnIndex]
        {
            get { return GetItem(RowIndex, ColumnIndex); }
        }

        internal abstract Range GetItem(object row, object column);
    }

    public abstract class RangeAddress : RangeItem
    {
        [IndexerName("Address")]
        public string this[[Optional] object RowAbsolute, [Optional] object ColumnAbsolute, [Optional] object ReferenceStyle, [Optional] object External, [Optional] object RelativeTo]
        {
            get { return GetAddress(RowAbsolute, ColumnAbsolute, ReferenceStyle, External, RelativeTo); }
        }

        internal abstract string GetAddress(object rowAbsolute, object columnAbsolute, object referenceStyle, object external, object relativeTo);
    }

    public abstract class RangeValue : RangeAddress
    {
        [IndexerName("Value")]
        public object this[[Optional] object RangeValueDataType]
        {
            get { return Read(false); }
            set { Write(value); }
        }

        internal abstract object Read(bool value2);
        internal abstract void Write(object value);
    }

    public abstract class RangeCharacters : RangeValue
    {
        [IndexerName("Characters")]
        public new Excel.Characters this[[Optional] object Start, [Optional] object Length]
        {
            get { return new Characters((Range)this, Start, Length); }
        }
    }

    public class Range : RangeCharacters, Excel.Range
    {
        internal readonly Worksheet sheet;
        internal readonly List<Area> areas;
        readonly int mode; // 0 cells, 1 the Rows collection, 2 the Columns collection

        internal Range(Worksheet sheet, List<Area> areas, int mode)
        {
            this.sheet = sheet;
            this.areas = areas;
            this.mode = mode;
        }

        IXLWorksheet ws
        {
            get { return sheet.ws; }
        }

        Range Make(Area area)
        {
            return new Range(sheet, new List<Area> { area }, 0);
        }

        internal IXLCell FirstCell
        {
            get { return ws.Cell(areas[0].R1, areas[0].C1); }
        }

        // The cells of the range that hold something, without creating the empty ones.
        IEnumerable<IXLCell> UsedCells(XLCellsUsedOptions options)
        {
            return areas.SelectMany(a => ws.Range(a.R1, a.C1, a.R2, a.C2).CellsUsed(options));
        }

        public Excel.Application Application
        {
            get { return sheet.book.app; }
        }

        public int Row
        {
            get { return areas[0].R1; }
        }

        public int Column
        {
            get { return areas[0].C1; }
        }

        public int Count
        {
            get { return mode == 1 ? areas[0].Rows : mode == 2 ? areas[0].Columns : checked((int)areas.Sum(a => a.Cells)); }
        }

        public Excel.Areas Areas
        {
            get { return new Areas(areas.Select(Make).ToList()); }
        }

        public Excel.Range Rows
        {
            get { return new Range(sheet, areas, 1); }
        }

        public Excel.Range Columns
        {
            get { return new Range(sheet, areas, 2); }
        }

        public Excel.Range EntireRow
        {
            get { return new Range(sheet, areas.Select(a => new Area(a.R1, 1, a.R2, Area.MaxColumns)).ToList(), 0); }
        }

        public Excel.Range EntireColumn
        {
            get { return new Range(sheet, areas.Select(a => new Area(1, a.C1, Area.MaxRows, a.C2)).ToList(), 0); }
        }

        internal override Range GetItem(object row, object column)
        {
            Area a = areas[0];
            int i = Convert.ToInt32(row);
            if (Com.IsMissing(column))
            {
                if (mode == 1)
                {
                    return Make(new Area(a.R1 + i - 1, a.C1, a.R1 + i - 1, a.C2));
                }
                if (mode == 2)
                {
                    return Make(new Area(a.R1, a.C1 + i - 1, a.R2, a.C1 + i - 1));
                }
                int r = a.R1 + (i - 1) / a.Columns, c = a.C1 + (i - 1) % a.Columns;
                return Make(new Area(r, c, r, c));
            }
            int j = column is string ? Parse((string)column + "1")[0].C1 : Convert.ToInt32(column);
            return Make(new Area(a.R1 + i - 1, a.C1 + j - 1, a.R1 + i - 1, a.C1 + j - 1));
        }

        Excel.Range Excel.Range.get_Item(object RowIndex, object ColumnIndex)
        {
            return GetItem(RowIndex, ColumnIndex);
        }

        internal override string GetAddress(object rowAbsolute, object columnAbsolute, object referenceStyle, object external, object relativeTo)
        {
            bool rowAbs = Com.IsMissing(rowAbsolute) || Convert.ToBoolean(rowAbsolute);
            bool colAbs = Com.IsMissing(columnAbsolute) || Convert.ToBoolean(columnAbsolute);
            bool r1c1 = !Com.IsMissing(referenceStyle) && Convert.ToInt32(referenceStyle) == -4150;
            Area rel = relativeTo is Range ? ((Range)relativeTo).areas[0] : new Area(1, 1, 1, 1);
            string prefix = !Com.IsMissing(external) && Convert.ToBoolean(external) ? QuoteSheet(ws.Name, sheet.book.name) + "!" : "";
            return string.Join(",", areas.Select(a => prefix + AreaText(a, rowAbs, colAbs, r1c1, rel)));
        }

        string Excel.Range.get_Address(object RowAbsolute, object ColumnAbsolute, Excel.XlReferenceStyle ReferenceStyle, object External, object RelativeTo)
        {
            return GetAddress(RowAbsolute, ColumnAbsolute, (int)ReferenceStyle, External, RelativeTo);
        }

        static string AreaText(Area a, bool rowAbs, bool colAbs, bool r1c1, Area rel)
        {
            Func<int, string> row = r => r1c1 ? (rowAbs ? "R" + r : Offset("R", r - rel.R1)) : (rowAbs ? "$" : "") + r;
            Func<int, string> col = c => r1c1 ? (colAbs ? "C" + c : Offset("C", c - rel.C1)) : (colAbs ? "$" : "") + ColumnName(c);
            string first, last;
            if (a.EntireRows)
            {
                first = row(a.R1);
                last = row(a.R2);
            }
            else if (a.EntireColumns)
            {
                first = col(a.C1);
                last = col(a.C2);
            }
            else
            {
                first = r1c1 ? row(a.R1) + col(a.C1) : col(a.C1) + row(a.R1);
                last = r1c1 ? row(a.R2) + col(a.C2) : col(a.C2) + row(a.R2);
            }
            return first == last && (r1c1 || !(a.EntireRows || a.EntireColumns)) ? first : first + ":" + last;
        }

        static string Offset(string axis, int delta)
        {
            return delta == 0 ? axis : axis + "[" + delta + "]";
        }

        internal static string ColumnName(int column)
        {
            string name = "";
            for (; column > 0; column = (column - 1) / 26)
            {
                name = (char)('A' + (column - 1) % 26) + name;
            }
            return name;
        }

        internal static string QuoteSheet(string sheet, string book = null)
        {
            Regex plain = new Regex("^[A-Za-z_][A-Za-z0-9_.]*$");
            string text = (book == null ? "" : "[" + book + "]") + sheet;
            bool quote = !plain.IsMatch(sheet) || Regex.IsMatch(sheet, "^[A-Za-z]{1,3}[0-9]+$") || book != null && !plain.IsMatch(book);
            return quote ? "'" + text.Replace("'", "''") + "'" : text;
        }

        // A1 references: cells, A1:B2, whole rows 1:3, whole columns A:C, comma unions; a sheet prefix is ignored.
        internal static List<Area> Parse(string text)
        {
            List<Area> result = new List<Area>();
            foreach (string part in text.Split(','))
            {
                string[] ends = part.Substring(part.LastIndexOf('!') + 1).Trim().Split(':');
                Match first = Reference.Match(ends[0]), last = Reference.Match(ends[ends.Length - 1]);
                int kind = Kind(first);
                if (ends.Length > 2 || kind == 0 || Kind(last) != kind || ends.Length == 1 && kind != 3)
                {
                    throw Com.Fail("Not a cell reference: " + text);
                }
                int r1 = kind == 1 ? 1 : int.Parse(first.Groups[2].Value);
                int r2 = kind == 1 ? Area.MaxRows : int.Parse(last.Groups[2].Value);
                int c1 = kind == 2 ? 1 : ColumnNumber(first.Groups[1].Value);
                int c2 = kind == 2 ? Area.MaxColumns : ColumnNumber(last.Groups[1].Value);
                result.Add(new Area(Math.Min(r1, r2), Math.Min(c1, c2), Math.Max(r1, r2), Math.Max(c1, c2)));
            }
            return result;
        }

        static readonly Regex Reference = new Regex(@"^\$?([A-Za-z]{0,3})\$?([0-9]{0,7})$");

        // 1 whole columns (letters only), 2 whole rows (digits only), 3 a cell, 0 no reference.
        static int Kind(Match reference)
        {
            return reference.Success ? (reference.Groups[1].Length > 0 ? 1 : 0) + (reference.Groups[2].Length > 0 ? 2 : 0) : 0;
        }

        static int ColumnNumber(string letters)
        {
            return letters.ToUpperInvariant().Aggregate(0, (n, c) => n * 26 + c - 'A' + 1);
        }

        // Value and Value2: a scalar for one cell, else a 1-based object[,] of the first area.
        object Grid(Func<IXLCell, object> read, object empty)
        {
            Area a = areas[0];
            if (a.Cells == 1)
            {
                return read(FirstCell);
            }
            object[,] grid = (object[,])Array.CreateInstance(typeof(object), new[] { a.Rows, a.Columns }, new[] { 1, 1 });
            if (empty != null)
            {
                for (int r = 1; r <= a.Rows; r++)
                {
                    for (int c = 1; c <= a.Columns; c++)
                    {
                        grid[r, c] = empty;
                    }
                }
            }
            foreach (IXLCell cell in ws.Range(a.R1, a.C1, a.R2, a.C2).CellsUsed(XLCellsUsedOptions.Contents))
            {
                grid[cell.Address.RowNumber - a.R1 + 1, cell.Address.ColumnNumber - a.C1 + 1] = read(cell);
            }
            return grid;
        }

        internal override object Read(bool value2)
        {
            return Grid(c => ReadValue(c, value2), null);
        }

        object Excel.Range.get_Value(object RangeValueDataType)
        {
            return Read(false);
        }

        void Excel.Range.set_Value(object RangeValueDataType, object value)
        {
            Write(value);
        }

        public object Value2
        {
            get { return Read(true); }
            set { Write(value); }
        }

        // Numbers come back as double, dates as DateTime (Value) or their serial number (Value2), empty cells as null.
        static object ReadValue(IXLCell cell, bool value2)
        {
            object v;
            try
            {
                v = cell.Value;
            }
            catch (Exception e)
            {
                v = cell.CachedValue;
                if (v == null || "".Equals(v))
                {
                    return ErrorText(e);
                }
            }
            if (v == null || v is string)
            {
                return "".Equals(v) && !cell.HasFormula ? null : v;
            }
            if (v is bool)
            {
                return v;
            }
            if (v is DateTime)
            {
                return value2 ? (object)((DateTime)v).ToOADate() : v;
            }
            if (v is TimeSpan)
            {
                return value2 ? (object)((TimeSpan)v).TotalDays : DateTime.FromOADate(((TimeSpan)v).TotalDays);
            }
            return Convert.ToDouble(v, CultureInfo.InvariantCulture);
        }

        static string ErrorText(Exception e)
        {
            switch (e.GetType().Name)
            {
                case "DivisionByZeroException": return "#DIV/0!";
                case "NameNotRecognizedException": return "#NAME?";
                case "CellReferenceException": return "#REF!";
                case "NoValueAvailableException": return "#N/A";
                case "NumberException": return "#NUM!";
                default: return "#VALUE!";
            }
        }

        // A scalar fills every cell; an array fills the first area from its top-left, a single row or column repeating as in Excel.
        internal override void Write(object value)
        {
            Array array = value as Array;
            if (array == null)
            {
                foreach (Area a in areas)
                {
                    for (int r = a.R1; r <= a.R2; r++)
                    {
                        for (int c = a.C1; c <= a.C2; c++)
                        {
                            WriteValue(ws.Cell(r, c), value);
                        }
                    }
                }
                return;
            }
            Area area = areas[0];
            bool flat = array.Rank == 1;
            int rows = flat ? 1 : array.GetLength(0), columns = array.GetLength(flat ? 0 : 1);
            for (int r = 0; r < area.Rows && (r < rows || rows == 1); r++)
            {
                for (int c = 0; c < area.Columns && (c < columns || columns == 1); c++)
                {
                    int i = rows == 1 ? 0 : r, j = columns == 1 ? 0 : c;
                    object item = flat ? array.GetValue(array.GetLowerBound(0) + j)
                        : array.GetValue(array.GetLowerBound(0) + i, array.GetLowerBound(1) + j);
                    WriteValue(ws.Cell(area.R1 + r, area.C1 + c), item);
                }
            }
        }

        // As Excel takes typed input: "=..." a formula, "'..." text, numbers and TRUE/FALSE converted unless the cell is formatted as text.
        internal static void WriteValue(IXLCell cell, object value)
        {
            string text = value as string;
            double number;
            if (value == null || value is DBNull || text == "")
            {
                cell.Clear(XLClearOptions.Contents);
            }
            else if (text == null)
            {
                if (value is bool)
                {
                    cell.SetValue((bool)value);
                }
                else if (value is DateTime)
                {
                    cell.SetValue((DateTime)value);
                }
                else if (value is IConvertible && !(value is char))
                {
                    cell.SetValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                }
                else
                {
                    cell.SetValue(value.ToString());
                }
            }
            else if (text.Length > 1 && text[0] == '=')
            {
                cell.FormulaA1 = text.Substring(1);
            }
            else if (text[0] == '\'')
            {
                cell.SetValue(text.Substring(1));
            }
            else if (cell.Style.NumberFormat.Format == "@")
            {
                cell.SetValue(text);
            }
            else if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number))
            {
                cell.SetValue(number);
            }
            else if (text.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || text.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
            {
                cell.SetValue(text.Length == 4);
            }
            else
            {
                cell.SetValue(text);
            }
        }

        // Formula texts: "=..." for formulas, the constant as Excel shows it otherwise, "" for empty cells.
        static string FormulaText(IXLCell cell, bool r1c1)
        {
            if (cell.HasFormula)
            {
                return "=" + (r1c1 ? cell.FormulaR1C1 : cell.FormulaA1).Trim('{', '}');
            }
            object v = ReadValue(cell, false);
            if (v is bool)
            {
                return (bool)v ? "TRUE" : "FALSE";
            }
            if (v is double)
            {
                return ((double)v).ToString("G15", CultureInfo.InvariantCulture);
            }
            if (v is DateTime)
            {
                DateTime d = (DateTime)v;
                return d.ToString(d.TimeOfDay == TimeSpan.Zero ? "M/d/yyyy" : "M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);
            }
            return (string)v ?? "";
        }

        public object Formula
        {
            get { return Grid(c => FormulaText(c, false), ""); }
        }

        public object FormulaLocal
        {
            get { return Formula; }
        }

        public object FormulaR1C1
        {
            get { return Grid(c => FormulaText(c, true), ""); }
        }

        public object FormulaR1C1Local
        {
            get { return FormulaR1C1; }
        }

        // True or False when all cells agree, DBNull (Excel's Null) when they are mixed.
        object AllOrNone(Func<IXLCell, bool> test)
        {
            long count = UsedCells(XLCellsUsedOptions.Contents).Count(test);
            return count == 0 ? (object)false : count == areas.Sum(a => a.Cells) ? (object)true : DBNull.Value;
        }

        public object HasFormula
        {
            get { return AllOrNone(c => c.HasFormula); }
        }

        public object HasArray
        {
            get { return AllOrNone(c => c.HasArrayFormula); }
        }

        public Excel.Range CurrentArray
        {
            get
            {
                IXLCell cell = FirstCell;
                if (!cell.HasArrayFormula)
                {
                    throw Com.Fail("The cell is not part of an array.");
                }
                return new Range(sheet, Parse(cell.FormulaReference.ToString()), 0);
            }
        }

        // Formatting a whole sheet, whole rows or whole columns goes to ClosedXML's sheet, row and column styles.
        internal void Style(Action<IXLStyle> apply)
        {
            foreach (Area a in areas)
            {
                if (a.EntireRows && a.EntireColumns)
                {
                    apply(ws.Style);
                }
                else if (a.EntireRows)
                {
                    apply(ws.Rows(a.R1, a.R2).Style);
                }
                else if (a.EntireColumns)
                {
                    apply(ws.Columns(a.C1, a.C2).Style);
                }
                else
                {
                    apply(ws.Range(a.R1, a.C1, a.R2, a.C2).Style);
                }
            }
        }

        public Excel.Font Font
        {
            get { return new Font(this, 0, 0); }
        }

        public Excel.Interior Interior
        {
            get { return new Interior(this); }
        }

        Excel.Characters Excel.Range.get_Characters(object Start, object Length)
        {
            return new Characters(this, Start, Length);
        }

        public object NumberFormat
        {
            set { Style(s => s.NumberFormat.Format = Convert.ToString(value)); }
        }

        // xlGeneral 1, xlLeft -4131, xlCenter -4108, xlRight -4152, xlFill 5, xlJustify -4130, xlDistributed -4117.
        public object HorizontalAlignment
        {
            set
            {
                int i = Array.IndexOf(HorizontalValues, Convert.ToInt32(value));
                Style(s => s.Alignment.Horizontal = i < 0 ? XLAlignmentHorizontalValues.General : HorizontalCodes[i]);
            }
        }

        static readonly int[] HorizontalValues = { 1, -4131, -4108, -4152, 5, -4130, -4117 };
        static readonly XLAlignmentHorizontalValues[] HorizontalCodes = { XLAlignmentHorizontalValues.General, XLAlignmentHorizontalValues.Left,
            XLAlignmentHorizontalValues.Center, XLAlignmentHorizontalValues.Right, XLAlignmentHorizontalValues.Fill,
            XLAlignmentHorizontalValues.Justify, XLAlignmentHorizontalValues.Distributed };

        // xlTop -4160, xlCenter -4108, xlBottom -4107, xlJustify -4130, xlDistributed -4117.
        public object VerticalAlignment
        {
            set
            {
                int i = Array.IndexOf(VerticalValues, Convert.ToInt32(value));
                Style(s => s.Alignment.Vertical = i < 0 ? XLAlignmentVerticalValues.Bottom : VerticalCodes[i]);
            }
        }

        static readonly int[] VerticalValues = { -4160, -4108, -4107, -4130, -4117 };
        static readonly XLAlignmentVerticalValues[] VerticalCodes = { XLAlignmentVerticalValues.Top, XLAlignmentVerticalValues.Center,
            XLAlignmentVerticalValues.Bottom, XLAlignmentVerticalValues.Justify, XLAlignmentVerticalValues.Distributed };

        public object WrapText
        {
            get { return FirstCell.Style.Alignment.WrapText; }
            set { Style(s => s.Alignment.WrapText = Convert.ToBoolean(value)); }
        }

        public object ColumnWidth
        {
            set
            {
                foreach (Area a in areas)
                {
                    ws.Columns(a.C1, a.C2).Width = Convert.ToDouble(value);
                }
            }
        }

        public object RowHeight
        {
            set
            {
                foreach (Area a in areas)
                {
                    if (a.EntireColumns)
                    {
                        ws.RowHeight = Convert.ToDouble(value);
                    }
                    else
                    {
                        ws.Rows(a.R1, a.R2).Height = Convert.ToDouble(value);
                    }
                }
            }
        }

        // Only whole rows or whole columns (or the Rows/Columns collections) can be hidden, as in Excel.
        bool OnRows(Area a)
        {
            if (mode == 0 && !a.EntireRows && !a.EntireColumns)
            {
                throw Com.Fail("Unable to use the Hidden property of a range that is not whole rows or columns.");
            }
            return mode == 1 || mode == 0 && a.EntireRows;
        }

        public object Hidden
        {
            get
            {
                Area a = areas[0];
                long hidden = OnRows(a) ? ws.Rows().Count(r => r.RowNumber() >= a.R1 && r.RowNumber() <= a.R2 && r.IsHidden)
                    : ws.Columns().Count(c => c.ColumnNumber() >= a.C1 && c.ColumnNumber() <= a.C2 && c.IsHidden);
                return hidden == 0 ? (object)false : hidden == (OnRows(a) ? a.Rows : a.Columns) ? (object)true : DBNull.Value;
            }
            set
            {
                bool hide = Convert.ToBoolean(value);
                foreach (Area a in areas)
                {
                    if (OnRows(a))
                    {
                        foreach (IXLRow row in hide ? ws.Rows(a.R1, a.R2) : ws.Rows().Where(r => r.RowNumber() >= a.R1 && r.RowNumber() <= a.R2))
                        {
                            if (hide)
                            {
                                row.Hide();
                            }
                            else
                            {
                                row.Unhide();
                            }
                        }
                    }
                    else
                    {
                        foreach (IXLColumn column in hide ? ws.Columns(a.C1, a.C2) : ws.Columns().Where(c => c.ColumnNumber() >= a.C1 && c.ColumnNumber() <= a.C2))
                        {
                            if (hide)
                            {
                                column.Hide();
                            }
                            else
                            {
                                column.Unhide();
                            }
                        }
                    }
                }
            }
        }

        // xlShiftDown -4121, xlShiftToRight -4161; without Shift, Excel decides by the shape of the range. Returns True.
        public object Insert([Optional] object Shift, [Optional] object CopyOrigin)
        {
            Area a = areas[0];
            bool down = Com.IsMissing(Shift) ? !a.EntireColumns && (a.EntireRows || a.Columns >= a.Rows) : Convert.ToInt32(Shift) != -4161;
            try
            {
                if (down && a.EntireRows)
                {
                    ws.Row(a.R1).InsertRowsAbove(a.Rows);
                }
                else if (down)
                {
                    ws.Range(a.R1, a.C1, a.R2, a.C2).InsertRowsAbove(a.Rows);
                }
                else if (a.EntireColumns)
                {
                    ws.Column(a.C1).InsertColumnsBefore(a.Columns);
                }
                else
                {
                    ws.Range(a.R1, a.C1, a.R2, a.C2).InsertColumnsBefore(a.Columns);
                }
            }
            catch (Exception e)
            {
                throw Com.Fail("Insert method of Range class failed: " + e.Message);
            }
            return true;
        }

        // xlShiftToLeft -4159, xlShiftUp -4162.
        public object Delete([Optional] object Shift)
        {
            foreach (Area a in areas.OrderByDescending(x => x.R1).ThenByDescending(x => x.C1))
            {
                if (a.EntireRows)
                {
                    ws.Rows(a.R1, a.R2).Delete();
                }
                else if (a.EntireColumns)
                {
                    ws.Columns(a.C1, a.C2).Delete();
                }
                else
                {
                    bool up = Com.IsMissing(Shift) ? a.Columns >= a.Rows : Convert.ToInt32(Shift) == -4162;
                    ws.Range(a.R1, a.C1, a.R2, a.C2).Delete(up ? XLShiftDeletedCells.ShiftCellsUp : XLShiftDeletedCells.ShiftCellsLeft);
                }
            }
            return true;
        }

        // xlCellTypeFormulas -4123 and xlCellTypeConstants 2 (Value: xlNumbers 1 + xlTextValues 2 + xlLogical 4 + xlErrors 16),
        // xlCellTypeLastCell 11. A single cell means the whole sheet; no cells found is a COMException, as in Excel.
        public Excel.Range SpecialCells(object Type, [Optional] object Value)
        {
            int type = Convert.ToInt32(Type);
            int kinds = Com.IsMissing(Value) ? 23 : Convert.ToInt32(Value);
            if (type == 11)
            {
                IXLCell last = ws.LastCellUsed(XLCellsUsedOptions.Contents | XLCellsUsedOptions.Comments);
                return last == null ? Make(new Area(1, 1, 1, 1)) : Make(new Area(last.Address.RowNumber, last.Address.ColumnNumber, last.Address.RowNumber, last.Address.ColumnNumber));
            }
            if (type != -4123 && type != 2)
            {
                throw new NotSupportedException("The Excel stand-in finds formulas, constants and the last cell only.");
            }
            Range scope = areas.Count == 1 && areas[0].Cells == 1 ? (Range)sheet.Cells : this;
            List<Tuple<int, int>> found = scope.UsedCells(XLCellsUsedOptions.Contents).Where(c => c.HasFormula == (type == -4123) && (Kind(c) & kinds) != 0)
                .Select(c => Tuple.Create(c.Address.RowNumber, c.Address.ColumnNumber)).ToList();
            if (found.Count == 0)
            {
                throw Com.Fail("No cells were found.");
            }
            return new Range(sheet, ToAreas(found), 0);
        }

        Excel.Range Excel.Range.SpecialCells(Excel.XlCellType Type, object Value)
        {
            return SpecialCells((int)Type, Value);
        }

        static int Kind(IXLCell cell)
        {
            object v = ReadValue(cell, true);
            return v is double ? 1 : v is bool ? 4 : v is string && ((string)v).StartsWith("#") && ErrorTexts.Contains((string)v) ? 16 : 2;
        }

        static readonly string[] ErrorTexts = { "#NULL!", "#DIV/0!", "#VALUE!", "#REF!", "#NAME?", "#NUM!", "#N/A" };

        // Cells to rectangles: runs along each row, joined with the same run of the rows below.
        static List<Area> ToAreas(IEnumerable<Tuple<int, int>> cells)
        {
            List<int[]> runs = new List<int[]>();
            foreach (Tuple<int, int> p in cells.Distinct().OrderBy(p => p.Item1).ThenBy(p => p.Item2))
            {
                int[] run = runs.Count > 0 ? runs[runs.Count - 1] : null;
                if (run != null && run[0] == p.Item1 && run[2] == p.Item2 - 1)
                {
                    run[2] = p.Item2;
                }
                else
                {
                    runs.Add(new[] { p.Item1, p.Item2, p.Item2 });
                }
            }
            List<int[]> rects = new List<int[]>();
            foreach (int[] run in runs)
            {
                int[] above = rects.FirstOrDefault(x => x[2] == run[0] - 1 && x[1] == run[1] && x[3] == run[2]);
                if (above != null)
                {
                    above[2] = run[0];
                }
                else
                {
                    rects.Add(new[] { run[0], run[1], run[0], run[2] });
                }
            }
            return rects.Select(x => new Area(x[0], x[1], x[2], x[3])).ToList();
        }

        public Excel.Hyperlinks Hyperlinks
        {
            get { return new Hyperlinks(sheet); }
        }

        public Excel.Comment Comment
        {
            get { return FirstCell.HasComment ? new Comment(sheet, FirstCell) : null; }
        }

        public Excel.Comment AddComment([Optional] object Text)
        {
            IXLCell cell = FirstCell;
            if (cell.HasComment)
            {
                throw Com.Fail("The cell already has a comment.");
            }
            cell.Comment.AddText(Com.IsMissing(Text) ? "" : Convert.ToString(Text));
            return new Comment(sheet, cell);
        }

        public Excel.Range MergeArea
        {
            get
            {
                IXLCell cell = FirstCell;
                return cell.IsMerged() ? new Range(sheet, Parse(cell.MergedRange().RangeAddress.ToString()), 0) : Make(new Area(Row, Column, Row, Column));
            }
        }

        public object MergeCells
        {
            get { return FirstCell.IsMerged(); }
        }

        public object NavigateArrow([Optional] object TowardPrecedent, [Optional] object ArrowNumber, [Optional] object LinkNumber)
        {
            throw new NotSupportedException("The Excel stand-in draws no tracer arrows.");
        }

        public object ShowDependents([Optional] object Remove)
        {
            throw new NotSupportedException("The Excel stand-in draws no tracer arrows.");
        }
    }

    public class Areas : Excel.Areas
    {
        readonly List<Range> list;

        internal Areas(List<Range> list)
        {
            this.list = list;
        }

        public int Count
        {
            get { return list.Count; }
        }

        public Excel.Range this[int Index]
        {
            get { return list[Index - 1]; }
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    // Excel colours are R + G*256 + B*65536; ColorIndex is a place in the 56-colour palette.
    internal static class Colors
    {
        internal static XLColor FromExcel(object value)
        {
            int v = (int)Convert.ToDouble(value);
            return XLColor.FromArgb(v & 0xFF, (v >> 8) & 0xFF, (v >> 16) & 0xFF);
        }

        internal static double ToExcel(XLColor color, XLWorkbook book)
        {
            System.Drawing.Color c = color.ColorType == XLColorType.Theme ? book.Theme.ResolveThemeColor(color.ThemeColor).Color
                : color.ColorType == XLColorType.Indexed ? (color.Indexed == 64 ? System.Drawing.Color.Black : XLColor.IndexedColors[color.Indexed].Color)
                : color.Color;
            return c.R + c.G * 256 + c.B * 65536;
        }

        internal static int ToIndex(XLColor color, XLWorkbook book)
        {
            if (color.ColorType == XLColorType.Indexed && color.Indexed >= 1 && color.Indexed <= 56)
            {
                return color.Indexed;
            }
            int v = (int)ToExcel(color, book);
            return Enumerable.Range(1, 56).OrderBy(i => Distance((int)ToExcel(XLColor.FromIndex(i), book), v)).First();
        }

        static int Distance(int a, int b)
        {
            return Math.Abs((a & 0xFF) - (b & 0xFF)) + Math.Abs((a >> 8 & 0xFF) - (b >> 8 & 0xFF)) + Math.Abs((a >> 16 & 0xFF) - (b >> 16 & 0xFF));
        }
    }

    // The font of a range, or of some characters of its first cell (start > 0) as rich text.
    public class Font : Excel.Font
    {
        readonly Range range;
        readonly int start, length;

        internal Font(Range range, int start, int length)
        {
            this.range = range;
            this.start = start;
            this.length = length;
        }

        XLWorkbook Book
        {
            get { return range.sheet.book.xl; }
        }

        IXLFontBase Get()
        {
            IXLCell cell = range.FirstCell;
            return start == 0 || length == 0 || !cell.HasRichText ? (IXLFontBase)cell.Style.Font : cell.RichText.Substring(start - 1, length).First();
        }

        void Set(Action<IXLFontBase> apply)
        {
            if (start == 0)
            {
                range.Style(s => apply(s.Font));
                return;
            }
            IXLCell cell = range.FirstCell;
            if (length > 0 && cell.DataType == XLDataType.Text && !cell.HasFormula)
            {
                foreach (IXLRichString run in cell.RichText.Substring(start - 1, length))
                {
                    apply(run);
                }
            }
        }

        public object Bold
        {
            get { return Get().Bold; }
            set { Set(f => f.Bold = Convert.ToBoolean(value)); }
        }

        public object Name
        {
            get { return Get().FontName; }
            set { Set(f => f.FontName = Convert.ToString(value)); }
        }

        public object Size
        {
            get { return Get().FontSize; }
            set { Set(f => f.FontSize = Convert.ToDouble(value)); }
        }

        public object Color
        {
            get { return Colors.ToExcel(Get().FontColor, Book); }
            set { Set(f => f.FontColor = Colors.FromExcel(value)); }
        }

        // xlColorIndexAutomatic (-4105) is the system text colour (index 64), as Excel writes it.
        public object ColorIndex
        {
            get
            {
                XLColor color = Get().FontColor;
                return color.ColorType == XLColorType.Indexed && color.Indexed == 64 || color.Equals(Book.Style.Font.FontColor) ? -4105 : Colors.ToIndex(color, Book);
            }
            set
            {
                int index = Convert.ToInt32(value);
                Set(f => f.FontColor = XLColor.FromIndex(index == -4105 || index == -4142 ? 64 : index));
            }
        }
    }

    public class Interior : Excel.Interior
    {
        readonly Range range;

        internal Interior(Range range)
        {
            this.range = range;
        }

        IXLFill Fill
        {
            get { return range.FirstCell.Style.Fill; }
        }

        // No fill reads as white, as in Excel.
        public object Color
        {
            get { return Fill.PatternType == XLFillPatternValues.None ? 16777215.0 : Colors.ToExcel(Fill.BackgroundColor, range.sheet.book.xl); }
            set
            {
                XLColor color = Colors.FromExcel(value);
                range.Style(s => s.Fill.SetPatternType(XLFillPatternValues.Solid).Fill.SetBackgroundColor(color));
            }
        }

        // xlColorIndexNone (-4142) and xlColorIndexAutomatic (-4105) remove the fill.
        public object ColorIndex
        {
            get { return Fill.PatternType == XLFillPatternValues.None ? -4142 : Colors.ToIndex(Fill.BackgroundColor, range.sheet.book.xl); }
            set
            {
                int index = Convert.ToInt32(value);
                range.Style(s => s.Fill.PatternType = index < 0 ? XLFillPatternValues.None : XLFillPatternValues.Solid);
                if (index > 0)
                {
                    range.Style(s => s.Fill.BackgroundColor = XLColor.FromIndex(index));
                }
            }
        }
    }

    // Characters(start, length) of the first cell's text (1-based start; the rest of the text when length is missing).
    public class Characters : Excel.Characters
    {
        readonly Range range;
        readonly int start, length;

        internal Characters(Range range, object start, object length)
        {
            this.range = range;
            string text = Text0;
            this.start = Math.Min(Com.IsMissing(start) ? 1 : Math.Max(1, Convert.ToInt32(start)), text.Length + 1);
            this.length = Math.Min(Com.IsMissing(length) ? text.Length : Convert.ToInt32(length), text.Length - this.start + 1);
        }

        string Text0
        {
            get { return range.FirstCell.GetString(); }
        }

        public int Count
        {
            get { return length; }
        }

        public string Text
        {
            get { return Text0.Substring(start - 1, length); }
            set
            {
                string text = Text0;
                range.FirstCell.SetValue(text.Substring(0, start - 1) + value + text.Substring(start - 1 + length));
            }
        }

        public Excel.Font Font
        {
            get { return new Font(range, start, length); }
        }
    }
}

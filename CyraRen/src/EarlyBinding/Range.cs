/*
 * Adapts a single Excel Range COM object to the interop-layer Range interface. Each getter reads
 * the matching property from the held Excel range. Results that are themselves Excel objects
 * (Range, Areas, Font, Interior, Hyperlinks, Characters, Application) are wrapped in this layer's
 * classes, and a null from Excel is returned as null. Scalar and variant values pass through
 * unchanged. Reading and writing values fall back from Value to Value2 when Excel raises a
 * COMException. GetUnderlyingObject hands the raw range back for code, such as Sheets.Add, that
 * must pass it to Excel directly.
 */
using System;
using IFace = CyraRen.ExcelInteropLayerInterfaces;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;

namespace CyraRen.EarlyBinding
{
    public class Range : IFace.Range, IFace.IExcelInteropLayerOptional
    {
        /// <summary>
        /// The wrapped COM range, which every member reads or writes through. It is never checked
        /// for null, so a wrapper built from null throws a NullReferenceException on first use.
        /// </summary>
        private Excel.Range range = null;

        public Range(Excel.Range range)
        {
            this.range = range;
        }

        #region Range Members

        public IFace.Application Application
        {
            get
            {
                Excel.Application application = this.range.Application;
                Application frameworkObject = null;
                if (application != null)
                {
                    frameworkObject = new Application(application);
                }
                return frameworkObject;
            }
        }

        public IFace.Areas Areas
        {
            get
            {
                // Each area of a multi-area range is reachable through the returned wrapper.
                // Wrapping is skipped when Excel gives no Areas object.
                Excel.Areas areas = this.range.Areas;
                Areas frameworkObject = null;
                if (areas != null)
                {
                    frameworkObject = new Areas(areas);
                }
                return frameworkObject;
            }
        }

        public int Column
        {
            get
            {
                return this.range.Column;
            }
        }

        public IFace.Range Columns
        {
            get
            {
                Excel.Range range = this.range.Columns;
                Range frameworkObject = null;
                if (range != null)
                {
                    frameworkObject = new Range(range);
                }
                return frameworkObject;
            }
        }

        /// <summary>
        /// Write-only: the interface has no getter, so callers cannot read the width back through
        /// this wrapper.
        /// </summary>
        public int ColumnWidth
        {
            set
            {
                this.range.ColumnWidth = value;
            }
        }

        public int Count
        {
            get
            {
                return this.range.Count;
            }
        }

        public IFace.Range CurrentArray
        {
            get
            {
                Excel.Range range = this.range.CurrentArray;
                Range frameworkObject = null;
                if (range != null)
                {
                    frameworkObject = new Range(range);
                }
                return frameworkObject;
            }
        }

        public IFace.Range EntireColumn
        {
            get
            {
                Excel.Range range = this.range.EntireColumn;
                Range frameworkObject = null;
                if (range != null)
                {
                    frameworkObject = new Range(range);
                }
                return frameworkObject;
            }
        }

        public IFace.Range EntireRow
        {
            get
            {
                Excel.Range range = this.range.EntireRow;
                Range frameworkObject = null;
                if (range != null)
                {
                    frameworkObject = new Range(range);
                }
                return frameworkObject;
            }
        }

        public IFace.Font Font
        {
            get
            {
                Excel.Font font = this.range.Font;
                Font frameworkObject = null;
                if (font != null)
                {
                    frameworkObject = new Font(font);
                }
                return frameworkObject;
            }
        }

        /// <summary>
        /// The four formula getters return Excel's variant unchanged, so a multi-cell range can
        /// yield an array rather than a single string.
        /// </summary>
        public object Formula
        {
            get
            {
                return this.range.Formula;
            }
        }

        public object FormulaLocal
        {
            get
            {
                return this.range.FormulaLocal;
            }
        }

        public object FormulaR1C1
        {
            get
            {
                return this.range.FormulaR1C1;
            }
        }

        public object FormulaR1C1Local
        {
            get
            {
                return this.range.FormulaR1C1Local;
            }
        }

        public string get_Address(object rowAbsolute, object columnAbsolute, IFace.XlReferenceStyle referenceStyle, object external, object relativeTo)
        {
            // The reference style is converted by casting the interface enum to Excel's. This
            // works only while both enums give each style the same numeric value.
            return this.range.get_Address(rowAbsolute, columnAbsolute, (Excel.XlReferenceStyle)referenceStyle, external, relativeTo);
        }

        /// <summary>
        /// Unlike most getters here, the result is typed object, but it still holds a wrapped Range
        /// or null. Row and column go to Excel unchanged and count from this range's top-left cell.
        /// </summary>
        public object get_Item(int row, int column)
        {
            Excel.Range range = this.range.get_Item(row, column);
            Range frameworkObject = null;
            if (range != null)
            {
                frameworkObject = new Range(range);
            }
            return frameworkObject;
        }

        /// <summary>
        /// Tries Excel's Value with the requested data type first. On a COMException it returns
        /// Value2 instead, which ignores rangeValueDataType, so the caller can get a different
        /// representation than it asked for.
        /// </summary>
        public object get_Value(object rangeValueDataType)
        {
            try
            {
                return this.range.get_Value(rangeValueDataType);
            }
            catch (COMException)
            {
                return this.Value2;
            }
        }

        /// <summary>
        /// On a COMException the write is retried through the Value2 setter, which has its own
        /// fallback. A failed write can therefore end with the error constant in the cells rather
        /// than with an exception.
        /// </summary>
        public void set_Value(object rangeValueDataType, object val)
        {
            try
            {
                this.range.set_Value(rangeValueDataType, val);
            }
            catch (COMException)
            {
                this.Value2 = val;
            }
        }

        /// <summary>
        /// Exposes the raw Excel range so other wrappers can pass it back into Excel calls that
        /// need the native object.
        /// </summary>
        public object GetUnderlyingObject()
        {
            return this.range;
        }

        public object HasArray
        {
            get
            {
                return this.range.HasArray;
            }
        }

        public object HasFormula
        {
            get
            {
                return this.range.HasFormula;
            }
        }

        /// <summary>
        /// Alignment, number format and row height are write-only here and take Excel's variant as
        /// given; this layer does no conversion.
        /// </summary>
        public object HorizontalAlignment
        {
            set
            {
                this.range.HorizontalAlignment = value;
            }
        }

        public IFace.Hyperlinks Hyperlinks
        {
            get
            {
                Excel.Hyperlinks hyperlinks = this.range.Hyperlinks;
                Hyperlinks frameworkObject = null;
                if (hyperlinks != null)
                {
                    frameworkObject = new Hyperlinks(hyperlinks);
                }
                return frameworkObject;
            }
        }

        public object NumberFormat
        {
            set
            {
                this.range.NumberFormat = value;
            }
        }

        public int Row
        {
            get
            {
                return this.range.Row;
            }
        }

        public object RowHeight
        {
            set
            {
                this.range.RowHeight = value;
            }
        }

        public IFace.Range Rows
        {
            get
            {
                Excel.Range range = this.range.Rows;
                Range frameworkObject = null;
                if (range != null)
                {
                    frameworkObject = new Range(range);
                }
                return frameworkObject;
            }
        }

        public object Value2
        {
            get
            {
                return this.range.Value2;
            }
            set
            {
                // If Excel rejects the value with a COMException,
                // CyraRen.Constants.ERROR_SETTING_RANGE_VALUE is written in its place so the cells
                // show the failure. If that second write also fails, its exception reaches the
                // caller.
                try
                {
                    this.range.Value2 = value;
                }
                catch (COMException)
                {
                    this.range.Value2 = CyraRen.Constants.ERROR_SETTING_RANGE_VALUE;
                }
            }
        }

        public object VerticalAlignment
        {
            set
            {
                this.range.VerticalAlignment = value;
            }
        }

        public IFace.Range SpecialCells(CyraRen.ExcelInteropLayerInterfaces.XlCellType type, object val)
        {
            // The cell type is cast numerically to Excel's enum, so both enums must agree on each
            // value. Any COM error from Excel is not caught here.
            Excel.Range range = this.range.SpecialCells((Excel.XlCellType)type, val);
            Range frameworkObject = null;
            if (range != null)
            {
                frameworkObject = new Range(range);
            }
            return frameworkObject;
        }

        public object Insert(object shift, object copyOrigin)
        {
            // shift and copyOrigin go to Excel as given, and Excel's return value is passed back
            // unchanged.
            return this.range.Insert(shift, copyOrigin);
        }

        public IFace.Interior Interior
        {
            get
            {
                Excel.Interior interior = this.range.Interior;
                Interior frameworkObject = null;
                if (interior != null)
                {
                    frameworkObject = new Interior(interior);
                }
                return frameworkObject;
            }
        }

        public object Hidden
        {
            get
            {
                return this.range.Hidden;
            }
            set
            {
                this.range.Hidden = value;
            }
        }

        /// <summary>
        /// start and length are Excel's 1-based character position and count, passed through
        /// unchanged. The result is wrapped, or null if Excel returns none.
        /// </summary>
        public IFace.Characters get_Characters(object start, object length)
        {
            Excel.Characters characters = this.range.get_Characters(start, length);
            Characters frameworkObject = null;
            if (characters != null)
            {
                frameworkObject = new Characters(characters);
            }
            return frameworkObject;
        }

        public object WrapText
        {
            get
            {
                return this.range.WrapText;
            }
            set
            {
                this.range.WrapText = value;
            }
        }

        #endregion Range Members
    }
}

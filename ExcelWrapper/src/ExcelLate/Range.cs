/*
 * Adapts a typed interop Excel Range to the wrapper's Range interface. Scalar properties are read
 * or written straight through. Every getter or method that yields another Excel object wraps it in
 * a new wrapper instance (Range, Areas, Font, Interior, Comment, Characters, Application) and
 * returns null when the interop call returns null. Wrapper enums are cast to their interop
 * counterparts by numeric value. get_Value and set_Value fall back to Value2 when the typed call
 * raises a COM error.
 */
using System;
using System.Runtime.InteropServices;
using ExcelWrapperInterfaces;

namespace ExcelLate
{
	public class Range : ExcelWrapperInterfaces.Range
	{
		/// <summary>
		/// The wrapped interop range, which every member reads or writes through. Nothing is
		/// cached, so repeated reads make fresh interop calls and create new wrapper objects.
		/// </summary>
		private Microsoft.Office.Interop.Excel.Range range;

		public Range(Microsoft.Office.Interop.Excel.Range range)
		{
			this.range = range;
		}

		public ExcelWrapperInterfaces.Areas Areas
		{
			get 
			{
				Microsoft.Office.Interop.Excel.Areas areas = range.Areas;
				if(areas != null)
				{
					return new Areas(areas);
				}
				return null;
			}
		}

		public int Column
		{
			get
			{
				return range.Column;
			}
		}

		public ExcelWrapperInterfaces.Range Columns 
		{
			get
			{
				Microsoft.Office.Interop.Excel.Range columns = range.Columns;
				if(columns != null)
				{
					return new Range(columns);
				}
				return null;
			}
		}

		public int Count
		{
			get
			{
				return range.Count;
			}
		}

		public ExcelWrapperInterfaces.Range CurrentArray
		{
			get 
			{
				Microsoft.Office.Interop.Excel.Range ca = range.CurrentArray;
				if(ca != null)
				{
					return new Range(ca);
				}
				return null;
			}
		}

		public ExcelWrapperInterfaces.Range EntireRow
		{
			get
			{
				Microsoft.Office.Interop.Excel.Range er = range.EntireRow;
				if(er != null)
				{
					return new Range(er);
				}
				return null;
			}
		}

		public ExcelWrapperInterfaces.Range EntireColumn
		{
			get
			{
				Microsoft.Office.Interop.Excel.Range ec = range.EntireColumn;
				if(ec != null)
				{
					return new Range(ec);
				}
				return null;
			}
		}

		public int ColumnWidth
		{
			set 
			{
				range.ColumnWidth = value;
			}
		}

		public ExcelWrapperInterfaces.Font Font
		{
			get
			{
				Microsoft.Office.Interop.Excel.Font f = range.Font;
				if(f != null)
				{
					return new Font(f);
				}
				return null;
			}
		}

		public object Formula
		{
			get
			{
				return range.Formula;
			}
		}

		public object FormulaR1C1
		{
			get
			{
				return range.FormulaR1C1;
			}
		}

		public string get_Address(object rowAbsolute, object columnAbsolute, XlReferenceStyle referenceStyle, object external, object relativeTo)
		{
			// The cast converts by underlying number, so it relies on the wrapper's
			// XlReferenceStyle values matching the interop enum's values.
			return range.get_Address(rowAbsolute, columnAbsolute, (Microsoft.Office.Interop.Excel.XlReferenceStyle) referenceStyle, external, relativeTo);
		}

		public object get_Item(int row, int column)
		{
			// The interop Item returns a cell relative to this range's top-left corner, typed as
			// object, hence the cast before wrapping. For example, (1,1) is the range's first
			// cell.
			Microsoft.Office.Interop.Excel.Range range2 = (Microsoft.Office.Interop.Excel.Range) range.get_Item(row,column);
			if(range2 != null)
			{
				return new Range(range2);
			}
			return null;
		}

		public object get_Value(object rangeValueDataType)
		{
			// If the typed Value read throws a COMException, the contents are read again through
			// Value2. Value2 skips the currency and date conversions, so on this path a date cell
			// comes back as a plain double.
			try
			{
				return range.get_Value(rangeValueDataType);
			}
			catch(COMException)
			{
				return Value2;
			}
		}

		public void set_Value(object rangeValueDataType, object val)
		{
			// A COMException from the typed setter is retried as a Value2 assignment of the same
			// value, with rangeValueDataType dropped. Any other exception type propagates.
			try
			{
				range.set_Value(rangeValueDataType, val);
			}
			catch(COMException)
			{
				Value2 = val;
			}
		}

		public object HasArray
		{
			get
			{
				return range.HasArray;
			}
		}

		public object HorizontalAlignment
		{
			set
			{
				range.HorizontalAlignment = value;
			}
		}

		public ExcelWrapperInterfaces.Range MergeArea
		{
			get
			{
				Microsoft.Office.Interop.Excel.Range ma = range.MergeArea;
				if(ma != null)
				{
					return new Range(ma);
				}
				return null;
			}
		}

		public object MergeCells
		{
			get
			{
				return range.MergeCells;
			}
		}

		public object NavigateArrow(object towardPrecedent, object arrowNumber, object linkNumber)
		{
			// The interop call is typed as object, so the result is cast to Range before it is
			// wrapped.
			Microsoft.Office.Interop.Excel.Range navigate = (Microsoft.Office.Interop.Excel.Range) range.NavigateArrow(towardPrecedent, arrowNumber, linkNumber);
			if(navigate != null)
			{
				return new Range(navigate);
			}
			return null;
		}

		public object NumberFormat
		{
			set
			{
				range.NumberFormat = value;
			}
		}

		public int Row
		{
			get
			{
				return range.Row;
			}
		}

		public object RowHeight
		{
			set
			{
				range.RowHeight = value;
			}
		}

		public ExcelWrapperInterfaces.Range Rows
		{
			get
			{
				Microsoft.Office.Interop.Excel.Range rows = range.Rows;
				if(rows != null)
				{
					return new Range(rows);
				}
				return null;
			}
		}

		public void ShowDependents(object remove)
		{
			range.ShowDependents(remove);
		}

		public object Value2
		{
			get
			{
				return range.Value2;
			}
			set
			{
				range.Value2 = value;
			}
		}

		public object VerticalAlignment
		{
			set 
			{
				range.VerticalAlignment = value;
			}
		}

		public ExcelWrapperInterfaces.Range SpecialCells(ExcelWrapperInterfaces.XlCellType type, object val)
		{
			// The wrapper XlCellType is cast to the interop enum by numeric value, the same rule
			// that get_Address relies on.
			Microsoft.Office.Interop.Excel.Range sc = range.SpecialCells((Microsoft.Office.Interop.Excel.XlCellType) type, val);
			if(sc != null)
			{
				return new Range(sc);
			}
			return null;
		}

		public ExcelWrapperInterfaces.Application Application
		{
			get
			{
				Microsoft.Office.Interop.Excel.Application app = range.Application;
				if(app != null)
				{
					return new Application(app);
				}
				return null;
			}
		}

		public object Insert(object shift, object copyOrigin)
		{
			// Insert and Delete hand back the interop result unwrapped, unlike the getters that
			// return objects.
			return range.Insert(shift, copyOrigin);
		}

		public object Delete(object shift)
		{
			return range.Delete(shift);
		}

		public ExcelWrapperInterfaces.Interior Interior
		{
			get
			{
				Microsoft.Office.Interop.Excel.Interior interior = range.Interior;
				if(interior != null)
				{
					return new Interior(interior);
				}
				return null;
			}
		}

		public ExcelWrapperInterfaces.Comment AddComment(object text)
		{
			Microsoft.Office.Interop.Excel.Comment c = range.AddComment(text);
			if(c != null)
			{
				return new Comment(c);
			}
			return null;
		}

		public ExcelWrapperInterfaces.Comment Comment
		{
			get
			{
				Microsoft.Office.Interop.Excel.Comment c = range.Comment;
				if(c != null)
				{
					return new Comment(c);
				}
				return null;
			}
		}

		public object Hidden
		{
			get
			{
				return range.Hidden;
			}
			set
			{
				range.Hidden = value;
			}
		}

		public ExcelWrapperInterfaces.Characters get_Characters(object start, object length)
		{
			Microsoft.Office.Interop.Excel.Characters c = range.get_Characters(start, length);
			if(c != null)
			{
				return new Characters(c);
			}
			return null;
		}
	}
}

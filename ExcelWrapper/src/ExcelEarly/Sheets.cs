/*
 * Wraps a sheets collection object with no compile-time type and reaches every member through
 * reflection on the object's runtime type. Each item comes back classified. A sheet whose Type
 * property equals xlWorksheet becomes a Worksheet, one with a readable ChartType property becomes
 * a Chart, and anything else becomes an Unknown wrapper. Enumeration walks indices from 1 up to
 * Count through get_Item, so each step makes one reflective call for Count and, on access, one for
 * the item.
 */
using System;
using System.Collections;
using System.Reflection;
using ExcelWrapperInterfaces;

namespace ExcelEarly
{
	public class Sheets : ExcelWrapperInterfaces.Sheets, IEnumerable
	{
		private object sheets;
		private Type sheetsType;

		public Sheets(Object sheets)
		{
			this.sheets = sheets;
			this.sheetsType = sheets.GetType();
		}

		/// <summary>
		/// Only before and after values that implement IExcelWrapperOptional are unwrapped and
		/// forwarded. Any other value, null included, is sent as Missing.Value, while count and
		/// type pass through unchanged.
		/// </summary>
		public void Add(object before, object after, object count, object type)
		{
			object bef = Missing.Value;
			object aft = Missing.Value;

			if(before is IExcelWrapperOptional)
			{
				IExcelWrapperOptional beforeX = (IExcelWrapperOptional) before;
				bef = beforeX.GetUnderlyingObject();
			}

			if(after is IExcelWrapperOptional)
			{
				IExcelWrapperOptional afterX = (IExcelWrapperOptional) after;
				aft = afterX.GetUnderlyingObject();
			}
			sheetsType.InvokeMember("Add", BindingFlags.InvokeMethod, null, sheets, new object[] { bef, aft, count, type });
		}
		public int Count
		{
			get
			{
				return (int) sheetsType.InvokeMember("Count", BindingFlags.GetProperty, null, sheets, null);
			}
		}

		public Object get_Item(int i)
		{
			object ob = sheetsType.InvokeMember("Item", BindingFlags.GetProperty, null, sheets, new object[] { i });
			object retVal = null;
			if(ob  != null)
			{
				if(IsWorksheet(ob))
				{
					retVal = new Worksheet(ob);
				}
				else if(IsChart(ob))
				{
					retVal = new Chart(ob);
				}
				else
				{
					retVal = new Unknown(ob);
				}
			}

			return retVal;
		}

		/// <summary>
		/// A chart is recognised only by reading ChartType without an exception, so this check runs
		/// after IsWorksheet in get_Item.
		/// </summary>
		private bool IsChart(Object obj)
		{
			bool isChart = true;

			try
			{
				obj.GetType().InvokeMember("ChartType", BindingFlags.GetProperty, null, obj, null);
			}
			catch
			{
				isChart = false;
			}

			return isChart;
		}

		/// <summary>
		/// Any failure reading Type, or a result that cannot be unboxed as XlSheetType, yields
		/// false instead of an exception.
		/// </summary>
		private bool IsWorksheet(Object obj)
		{
			bool isWorksheet = false;

			try
			{
				Object type = obj.GetType().InvokeMember("Type", BindingFlags.GetProperty, null, obj, null);
				if((XlSheetType) type == XlSheetType.xlWorksheet)
				{
					isWorksheet = true;
				}
			}
			catch
			{
				isWorksheet = false;
			}

			return isWorksheet;
		}

		public IEnumerator GetEnumerator()
		{
			return new SheetsEarlyEnumerator(this);
		}

		private class SheetsEarlyEnumerator : IEnumerator
		{
			private Sheets parent;
			private int index;

			public SheetsEarlyEnumerator(Sheets parent)
			{
				this.parent = parent;
				index = 0;
			}

			/// <summary>
			/// Index starts at 0, so the first call moves to 1, matching the 1-based Item property.
			/// Count is re-read on every call, so sheets added during enumeration extend it.
			/// </summary>
			public bool MoveNext()
			{
				index++;
				if(index > parent.Count)
				{
					return false;
				}else{
					return true;
				}
			}

			public void Reset()
			{
				index = 0;
			}
			public object Current
			{
				get
				{
					return parent.get_Item(index);
				}
			}
		}
	}
}

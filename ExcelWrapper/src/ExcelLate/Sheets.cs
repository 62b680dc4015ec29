/*
 * Wraps an interop sheet collection. Items are classified as worksheet, chart or other and wrapped
 * accordingly, and a nested enumerator walks indices 1 through Count through get_Item. Add unwraps
 * wrapper arguments to the raw Excel objects before forwarding them.
 */
using System;
using System.Reflection;
using System.Collections;
using ExcelWrapperInterfaces;

namespace ExcelLate
{
	public class Sheets : ExcelWrapperInterfaces.Sheets, IEnumerable
	{
		private Microsoft.Office.Interop.Excel.Sheets sheets;

		public Sheets(Microsoft.Office.Interop.Excel.Sheets sheets)
		{
			this.sheets = sheets;
		}

		public void Add(object before, object after, object count, object type)
		{
			// Missing.Value stands for an omitted COM argument. It stays in place unless the
			// argument is a wrapper implementing IExcelWrapperOptional, so a raw object or null
			// passed as before or after is dropped.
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

			sheets.Add(bef, aft, count, type);
		}

		public int Count
		{
			get 
			{
				return sheets.Count;
			}
		}

		public Object get_Item(int i)
		{
			object ob = sheets[i];
			Microsoft.Office.Interop.Excel.Worksheet worksheet = ob as Microsoft.Office.Interop.Excel.Worksheet;
			Microsoft.Office.Interop.Excel.Chart chart = ob as Microsoft.Office.Interop.Excel.Chart;
			// Worksheet is tested before chart, and anything else becomes Unknown, so this method
			// never returns null.
			object retVal = null;

			if(worksheet != null)
			{
				retVal = new Worksheet(worksheet);
			}
			else if(chart != null)
			{
				retVal = new Chart(chart);
			}
			else
			{
				retVal = new Unknown(ob);
			}

			return retVal;
		}

		public IEnumerator GetEnumerator()
		{
			return new SheetsLateEnumerator(this);
		}

		private class SheetsLateEnumerator : IEnumerator
		{
			private Sheets parent;
			private int index;

			public SheetsLateEnumerator(Sheets parent)
			{
				this.parent = parent;
				index = 0;
			}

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

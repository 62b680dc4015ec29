/*
 * Wraps an interop Areas collection, passing the index straight to the indexer. Each returned
 * range is wrapped in Range, or null is returned.
 */
using System;

namespace ExcelLate
{
	public class Areas : ExcelWrapperInterfaces.Areas
	{
		private Microsoft.Office.Interop.Excel.Areas areas;

		public Areas(Microsoft.Office.Interop.Excel.Areas areas)
		{
			this.areas = areas;
		}

		public int Count
		{
			get 
			{
				return areas.Count;
			}
		}

		public ExcelWrapperInterfaces.Range get_Item(int i)
		{
			Microsoft.Office.Interop.Excel.Range r = areas[i];
			if(r != null)
			{
				return new Range(r);
			}
			return null;
		}
	}
}

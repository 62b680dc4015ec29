/*
 * Wraps an interop PageSetup with write-only settings. Orientation is cast to the interop enum by
 * numeric value, so both enums must share numbers. The fit-to-pages and zoom values are passed
 * through untyped.
 */
using ExcelWrapperInterfaces;

namespace ExcelLate
{
	public class PageSetup : ExcelWrapperInterfaces.PageSetup
	{
		private Microsoft.Office.Interop.Excel.PageSetup pageSetup;

		public PageSetup(Microsoft.Office.Interop.Excel.PageSetup pageSetup)
		{
			this.pageSetup = pageSetup;
		}

		public ExcelWrapperInterfaces.XlPageOrientation Orientation
		{
			set 
			{
				pageSetup.Orientation = (Microsoft.Office.Interop.Excel.XlPageOrientation) value;
			}
		}

		public object FitToPagesTall
		{
			set 
			{
				pageSetup.FitToPagesTall = value;
			}
		}

		public object FitToPagesWide
		{
			set 
			{
				pageSetup.FitToPagesWide = value;
			}
		}

		public object Zoom
		{
			set 
			{
				pageSetup.Zoom = value;
			}
		}
	}
}

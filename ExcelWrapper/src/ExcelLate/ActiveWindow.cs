/*
 * Wraps an interop Window and exposes only a write-only gridline switch, which is forwarded
 * directly.
 */
using Microsoft.Office.Interop.Excel;

namespace ExcelLate
{
	public class ActiveWindow : ExcelWrapperInterfaces.ActiveWindow
	{
		private Window window;

		public ActiveWindow(Window w)
		{
			window = w;
		}

		public bool DisplayGridlines
		{
			set
			{
				window.DisplayGridlines = value;
			}
		}
	}
}

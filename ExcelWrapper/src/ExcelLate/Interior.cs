/*
 * Wraps an interop Interior, passing its color and color index through as untyped objects in both
 * directions.
 */
using ExcelWrapperInterfaces;

namespace ExcelLate
{
	public class Interior : ExcelWrapperInterfaces.Interior
	{
		private Microsoft.Office.Interop.Excel.Interior interior;

		public Interior(Microsoft.Office.Interop.Excel.Interior interior)
		{
			this.interior = interior;
		}

		public object ColorIndex
		{
			get
			{
				return interior.ColorIndex;
			}
			set
			{
				interior.ColorIndex = value;
			}
		}

		public object Color
		{
			get
			{
				return interior.Color;
			}
			set
			{
				interior.Color = value;
			}
		}
	}
}

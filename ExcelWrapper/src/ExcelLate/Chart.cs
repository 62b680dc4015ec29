/*
 * Gives read-only access to a chart's name, protection flag and visibility; visibility is cast to
 * the wrapper enum by numeric value.
 */
namespace ExcelLate
{
	public class Chart : ExcelWrapperInterfaces.Chart
	{
		private Microsoft.Office.Interop.Excel.Chart chart;

		public Chart(Microsoft.Office.Interop.Excel.Chart chart)
		{
			this.chart = chart;
		}

		public string Name
		{
			get
			{
				return chart.Name;
			}
		}

		public bool ProtectContents
		{
			get
			{
				return chart.ProtectContents;
			}
		}

		public ExcelWrapperInterfaces.XlSheetVisibility Visible
		{
			get
			{
				return (ExcelWrapperInterfaces.XlSheetVisibility) chart.Visible;
			}
		}
	}
}

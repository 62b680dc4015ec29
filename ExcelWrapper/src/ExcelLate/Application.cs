/*
 * Wraps a typed interop Application, forwarding each property and method straight to it. Returned
 * window, workbook and workbook collection objects are wrapped in this namespace's classes, and
 * null is returned when Excel gives none. The class implements IExcelWrapperOptional so the raw
 * application can be recovered.
 */
using System;
using ExcelWrapperInterfaces;

namespace ExcelLate
{
	public class Application : ExcelWrapperInterfaces.Application, ExcelWrapperInterfaces.IExcelWrapperOptional
	{
		private Microsoft.Office.Interop.Excel.Application xl;

		public Application(object xl)
		{
			// The cast throws InvalidCastException if the argument is not an interop Application,
			// so a wrong object fails at construction rather than at first use.
			this.xl = (Microsoft.Office.Interop.Excel.Application) xl;
		}

		public object GetUnderlyingObject()
		{
			return xl;
		}

		public ExcelWrapperInterfaces.ActiveWindow ActiveWindow
		{
			get 
			{
				Microsoft.Office.Interop.Excel.Window aw = xl.ActiveWindow;
				if(aw != null)
				{
					return new ActiveWindow(aw);
				}
				return null;
			}
		}

		public ExcelWrapperInterfaces.Workbook ActiveWorkbook
		{
			get
			{
				Microsoft.Office.Interop.Excel.Workbook ab = xl.ActiveWorkbook;
				if(ab != null)
				{
					return new Workbook(ab);
				}
				return null;
			}
		}

		public ExcelWrapperInterfaces.Workbooks Workbooks
		{
			get
			{
				Microsoft.Office.Interop.Excel.Workbooks wbs = xl.Workbooks;
				if(wbs != null)
				{
					return new Workbooks(wbs);
				}
				return null;
			}
		}

		public ExcelWrapperInterfaces.XlCalculation Calculation
		{
			get
			{
				// Enum casts keep the numeric value in both directions, so the two XlCalculation
				// enums must use the same number for each mode.
				return (ExcelWrapperInterfaces.XlCalculation) xl.Calculation;
			}
			set
			{
				xl.Calculation = (Microsoft.Office.Interop.Excel.XlCalculation) value;
			}
		}

		public bool DisplayAlerts
		{
			get
			{
				return xl.DisplayAlerts;
			}
			set
			{
				xl.DisplayAlerts = value;
			}
		}

		public bool ScreenUpdating
		{
			get
			{
				return xl.ScreenUpdating;
			}
			set
			{
				xl.ScreenUpdating = value;
			}
		}

		public string Version
		{
			get
			{
				return xl.Version;
			}
		}

		public void Quit()
		{
			xl.Quit();
		}

		public bool Visible
		{
			get
			{
				return xl.Visible;
			}
			set
			{
				xl.Visible = value;
			}
		}

		public bool AskToUpdateLinks
		{
			get
			{
				return xl.AskToUpdateLinks;
			}
			set
			{
				xl.AskToUpdateLinks = value;
			}
		}

		public bool UserControl
		{
			get
			{
				return xl.UserControl;
			}
			set
			{
				xl.UserControl = value;
			}
		}
	}
}

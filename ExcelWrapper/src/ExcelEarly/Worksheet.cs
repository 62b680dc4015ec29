/*
 * Wraps a worksheet object through reflection, calling each property and method by name with
 * InvokeMember on the runtime type that the constructor captures once. Child objects it returns
 * (application, ranges, page setup, comments) are wrapped in the matching classes of this
 * namespace, and a null result is passed back as null instead of a wrapper. Value properties unbox
 * the result directly, so a result of another type throws InvalidCastException.
 * GetUnderlyingObject hands out the raw object so other wrappers can pass it back into Excel
 * calls.
 */
using System;
using System.Reflection;
using ExcelWrapperInterfaces;

namespace ExcelEarly
{
	public class Worksheet : ExcelWrapperInterfaces.Worksheet, ExcelWrapperInterfaces.IExcelWrapperOptional
	{
		private object worksheet;
		private Type worksheetType;

		public Worksheet(object worksheet)
		{
			this.worksheet = worksheet;
			// The type is read once here so every later InvokeMember call can reuse it. A null
			// argument throws NullReferenceException at this point rather than on first use.
			worksheetType = worksheet.GetType();
		}

		public String Name
		{
			get
			{
				return (String) worksheetType.InvokeMember("Name", BindingFlags.GetProperty, null, worksheet, null);
			}

			set
			{
				 worksheetType.InvokeMember("Name", BindingFlags.SetProperty, null, worksheet, new object[] { value });
			}
		}

		public void Activate()
		{
			worksheetType.InvokeMember("Activate", BindingFlags.InvokeMethod, null, worksheet, null);
		}
		
		public ExcelWrapperInterfaces.Application Application
		{
			get
			{
				object app = worksheetType.InvokeMember("Application", BindingFlags.GetProperty, null, worksheet, null);
				if(app != null)
				{
					return new Application(app);
				}
				return null;
			}
		}

		public ExcelWrapperInterfaces.Range Cells
		{
			get
			{
				object cells = worksheetType.InvokeMember("Cells", BindingFlags.GetProperty, null, worksheet, null);
				if(cells != null)
				{
					return new Range(cells);
				}
				return null;
			}
		}

		public void ClearArrows()
		{
			worksheetType.InvokeMember("ClearArrows", BindingFlags.InvokeMethod, null, worksheet, null);
		}
		public void Delete()
		{
			worksheetType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, worksheet, null);
		}

		public ExcelWrapperInterfaces.Range get_Range(object cell1, object cell2)
		{
			try
			{
				// Reflection wraps any error raised by the Range call in
				// TargetInvocationException, and the catch below answers it with a single retry.
				object range = worksheetType.InvokeMember("Range", BindingFlags.GetProperty, null, worksheet, new object[] { cell1, cell2 });
				if(range != null)
				{
					return new Range(range);
				}
				return null;
			}
			catch(TargetInvocationException)
			{
				// there was a problem
				// chances are this is a US vs International Windows settings problem
				// hack this here
				string sCell1 = (cell1 as String);
				// Only string arguments are rewritten, with each comma becoming a semicolon, so
				// "A1,B2" is retried as "A1;B2". Non-string arguments such as range objects pass
				// through unchanged.
				string sCell2 = (cell2 as String);
				if(sCell1 != null)
				{
					sCell1 = sCell1.Replace(',', ';');
				}
				if(sCell2 != null)
				{
					sCell2 = sCell2.Replace(',', ';');
				}
				// This second attempt is not guarded, so if it also fails the exception reaches
				// the caller.
				object range = worksheetType.InvokeMember("Range", BindingFlags.GetProperty, null, worksheet, new object[] { sCell1 != null ? sCell1 : cell1, sCell2 != null ? sCell2 : cell2 });
				if(range != null)
				{
					return new Range(range);
				}
				return null;
			}
		}

		public bool ProtectContents 
		{
			get 
			{
				object contents = worksheetType.InvokeMember("ProtectContents", BindingFlags.GetProperty, null, worksheet, null);
				return (bool) contents;
			}
		}
		public Double StandardHeight
		{
			get 
			{
				object height = worksheetType.InvokeMember("StandardHeight", BindingFlags.GetProperty, null, worksheet, null);
				return (double) height;
			}
		}

		public XlSheetVisibility Visible 
		{
			get 
			{
				object vis = worksheetType.InvokeMember("Visible", BindingFlags.GetProperty, null, worksheet, null);
				// The cast keeps the numeric value, so the result lands on whichever
				// XlSheetVisibility member has that number. The setter passes the enum value back
				// as-is.
				return (XlSheetVisibility) vis;
			}
			set 
			{
				worksheetType.InvokeMember("Visible", BindingFlags.SetProperty, null, worksheet, new object[] { value });
			}
		}

		public ExcelWrapperInterfaces.PageSetup PageSetup
		{
			get
			{
				object setup = worksheetType.InvokeMember("PageSetup", BindingFlags.GetProperty, null, worksheet, null);
				if(setup != null)
				{
					return new PageSetup(setup);
				}
				return null;
			}
		}

		/// <summary>
		/// Lets other wrappers, such as Sheets.Add, recover the raw worksheet so they can pass it
		/// as a before or after argument.
		/// </summary>
		public object GetUnderlyingObject()
		{
			return worksheet;
		}

		public ExcelWrapperInterfaces.Comments Comments
		{
			get 
			{
				object comments = worksheetType.InvokeMember("Comments", BindingFlags.GetProperty, null, worksheet, null);
				if(comments != null)
				{
					return new Comments(comments);
				}
				return null;
			}
		}

		public ExcelWrapperInterfaces.Range Rows
		{
			get 
			{
				object rows = worksheetType.InvokeMember("Rows", BindingFlags.GetProperty, null, worksheet, null);
				if(rows != null)
				{
					return new Range(rows);
				}
				return null;
			}
		}

		public ExcelWrapperInterfaces.Range Columns
		{
			get 
			{
				object columns = worksheetType.InvokeMember("Columns", BindingFlags.GetProperty, null, worksheet, null);
				if(columns != null)
				{
					return new Range(columns);
				}
				return null;
			}
		}
		
	}
}

/*
 * Wraps a workbook object through reflection on its runtime type, forwarding its name, activation,
 * closing, saving and the Colors palette setter as dynamic invocations. The Sheets and Worksheets
 * getters each return a new Sheets wrapper around whatever collection the workbook reports, or
 * null when it reports none.
 */
using System;
using System.Reflection;
using ExcelWrapperInterfaces;

namespace ExcelEarly
{
	public class Workbook : ExcelWrapperInterfaces.Workbook
	{
		private object book;
		private Type bookType;

		public Workbook(object book)
		{
			this.book = book;
			this.bookType = book.GetType();
		}

		public String Name
		{
			get
			{
				object o = bookType.InvokeMember("Name", BindingFlags.GetProperty, null, book, null);
				return (string) o;
			}
		}
		public void Activate()
		{
			bookType.InvokeMember("Activate", BindingFlags.InvokeMethod, null, book, null);
		}
		/// <summary>
		/// All three arguments are forwarded exactly as given; nothing is substituted for null, so
		/// callers supply Missing.Value themselves to leave one out.
		/// </summary>
		public void Close(object saveChanges, object filename, object routeWorkbook)
		{
			bookType.InvokeMember("Close", BindingFlags.InvokeMethod, null, book, new object[] { saveChanges, filename, routeWorkbook });
		}

		public bool Saved
		{
			set 
			{
				bookType.InvokeMember("Saved", BindingFlags.SetProperty, null, book, new object[] { value });
			}
		}

		public ExcelWrapperInterfaces.Sheets Sheets
		{
			get 
			{
				object o = bookType.InvokeMember("Sheets", BindingFlags.GetProperty, null, book, null);
				if(o != null)
				{
					return new Sheets(o);
				}
				return null;
			}
		}

		public ExcelWrapperInterfaces.Sheets Worksheets
		{
			get
			{
				object o = bookType.InvokeMember("Worksheets", BindingFlags.GetProperty, null, book, null);
				if(o != null)
				{
					return new Sheets(o);
				}
				return null;
				
			}
		}

		/// <summary>
		/// Index and value are passed in that order as the argument array of an indexed property
		/// set, which is how InvokeMember assigns Colors(index).
		/// </summary>
		public void set_Colors(object index, object rhs)
		{
			bookType.InvokeMember("Colors", BindingFlags.SetProperty, null, book, new object[] { index, rhs });
		}

		public void SaveAs(Object filename)
		{
			try
			{
				bookType.InvokeMember("SaveAs", BindingFlags.InvokeMethod, null, book, new object[] { filename });
			}
			catch(TargetInvocationException ex)
			{
				// the workbook was not saved: rethrow Excel's own error instead of the reflection wrapper
				throw ex.GetBaseException();
			}
		}
	}
}

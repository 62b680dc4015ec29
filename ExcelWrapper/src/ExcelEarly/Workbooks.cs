/*
 * Wraps a workbook collection object through reflection. Each member is looked up by name at run
 * time with InvokeMember on the object's runtime type, which the constructor reads once. Each
 * returned workbook is wrapped in Workbook, and a null result is returned as null.
 */
using System;
using System.Reflection;
using ExcelWrapperInterfaces;

namespace ExcelEarly
{
	public class Workbooks : ExcelWrapperInterfaces.Workbooks
	{
		private object books;
		private Type booksType;

		public Workbooks(object books)
		{
			this.books = books;
			this.booksType = books.GetType();
		}

		public int Count
		{
			get
			{
				object o = booksType.InvokeMember("Count", BindingFlags.GetProperty, null, books,null);
				// The unboxing cast throws InvalidCastException if the result is not a boxed int.
				return (int) o;
			}
		}

		public ExcelWrapperInterfaces.Workbook get_Item(int i)
		{
			object o = booksType.InvokeMember("Item", BindingFlags.GetProperty, null, books, new object[] { i });
			if(o != null)
			{
				return new Workbook(o);
			}
			return null;
		}

		public ExcelWrapperInterfaces.Workbook Add(object template)
		{
			object o = booksType.InvokeMember("Add", BindingFlags.InvokeMethod, null, books,new object[]{template});
			if(o != null)
			{
				return new Workbook(o);
			}
			return null;
		}
	}
}

/*
 * Late-bound wrapper over a workbook collection that adds workbooks, counts them and fetches one
 * by index, each call going through reflection on the wrapped object's runtime type and each
 * workbook found wrapped in a Workbook.
 */
using System;

namespace CyraRen.LateBinding
{
    public class Workbooks : CyraRen.ExcelInteropLayerInterfaces.Workbooks
    {
        private object books;
        private Type booksType;

        public Workbooks(object books)
        {
            this.books = books;
            booksType = books.GetType();
        }

        public CyraRen.ExcelInteropLayerInterfaces.Workbook Add(object template)
        {
            // The template argument is passed through unchanged as Add's only argument; a null
            // return yields null instead of a wrapper.
            object book = booksType.InvokeMember("Add",
                System.Reflection.BindingFlags.InvokeMethod,
                    null, books, new object[] { template });
            if (book != null)
            {
                return new Workbook(book);
            }
            return null;
        }

        public int Count
        {
            get 
            {
                object count = booksType.InvokeMember("Count",
                    System.Reflection.BindingFlags.GetProperty,
                        null, books, null);
                return (int)count;
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.Workbook get_Item(int i)
        {
            // Item is read as an indexed property with the index as its argument.
            object book = booksType.InvokeMember("Item",
                    System.Reflection.BindingFlags.GetProperty,
                        null, books, new object[] { i });
            if (book != null)
            {
                return new Workbook(book);
            }
            return null;        
        }
    }
}

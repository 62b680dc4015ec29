/*
 * Adapts the Excel interop Workbooks collection to the wrapper interface. Each workbook it hands
 * back is a fresh ExcelLate Workbook wrapper, or null when Excel returns none.
 */
namespace ExcelLate
{
    using System;
    using ExcelWrapperInterfaces;

    public class Workbooks : ExcelWrapperInterfaces.Workbooks
    {
        private Microsoft.Office.Interop.Excel.Workbooks books;

        public Workbooks(Microsoft.Office.Interop.Excel.Workbooks books)
        {
            this.books = books;
        }

        public int Count
        {
            get
            {
                return books.Count;
            }
        }

        /// <summary>
        /// The index goes straight to the interop indexer, so it follows Excel's 1-based numbering;
        /// a new wrapper is built on every call.
        /// </summary>
        public ExcelWrapperInterfaces.Workbook get_Item(int i)
        {
            Microsoft.Office.Interop.Excel.Workbook book = books[i];
            if (null != book)
            {
                return new Workbook(book);
            }
            return null;

        }

        public ExcelWrapperInterfaces.Workbook Add(Object template)
        {
            Microsoft.Office.Interop.Excel.Workbook book = books.Add(template);
            if (null != book)
            {
                return new Workbook(book);
            }
            return null;
        }
    }
}

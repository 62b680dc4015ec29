/*
 * Wraps Excel's Workbooks collection. Count is forwarded directly. Add and get_Item each return a
 * new Workbook wrapper around the Excel workbook, or null when Excel returns none.
 */
using Excel = Microsoft.Office.Interop.Excel;
using IFace = CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Workbooks : IFace.Workbooks
    {
        private Excel.Workbooks books;

        public Workbooks(Excel.Workbooks books)
        {
            this.books = books;
        }

        #region Workbooks Members

        public CyraRen.ExcelInteropLayerInterfaces.Workbook Add(object template)
        {
            // The template argument is passed to Excel unchanged, so its meaning and accepted
            // types are Excel's own.
            Excel.Workbook book = books.Add(template);
            Workbook frameworkObject = null;
            if (book != null)
            {
                frameworkObject = new Workbook(book);
            }
            return frameworkObject;
        }

        public int Count
        {
            get
            {
                return this.books.Count;
            }
        }

        public IFace.Workbook get_Item(int i)
        {
            // The index is passed unchanged to the interop indexer, so it follows Excel's own
            // indexing, and an out-of-range value fails inside Excel.
            Excel.Workbook book = this.books[i];
            Workbook frameworkObject = null;
            if (book != null)
            {
                frameworkObject = new Workbook(book);
            }
            return frameworkObject;
        }

        #endregion Workbooks Members
    }
}

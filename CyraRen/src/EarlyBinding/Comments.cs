/*
 * Wraps an early-bound Excel Comments collection, exposing its count, 1-based item lookup and
 * enumeration, and wrapping each interop comment in this layer's Comment on every access.
 * Enumeration reads the count once and then calls Item for each index, so it sees the collection
 * as it stood when iteration began.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Comments : ExcelInteropLayerInterfaces.Comments, IEnumerable<ExcelInteropLayerInterfaces.Comment>
    {
        Microsoft.Office.Interop.Excel.Comments comments;

        public Comments(Microsoft.Office.Interop.Excel.Comments comments)
        {
            this.comments = comments;
        }

        public int Count
        {
            get 
            {
                return comments.Count;
            }
        }

        public ExcelInteropLayerInterfaces.Comment Item(int index)
        {
            Microsoft.Office.Interop.Excel.Comment comment = comments.Item(index);
            // A null from Excel stays null rather than becoming a wrapper around nothing.
            return (comment == null) ? null : new Comment(comment);
        }

        IEnumerator<ExcelInteropLayerInterfaces.Comment> IEnumerable<ExcelInteropLayerInterfaces.Comment>.GetEnumerator()
        {
            // Count is read once; comments added or deleted during iteration are not reflected in
            // the loop bound.
            int count = this.Count;
            // Excel collections index from 1, so a count of 3 yields items 1, 2 and 3.
            for (int i = 1; i <= count; i++)
            {
                ExcelInteropLayerInterfaces.Comment comment = this.Item(i);
                yield return comment;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator reuses the generic iterator so both paths yield the same
            // wrappers.
            return ((IEnumerable<ExcelInteropLayerInterfaces.Comment>)this).GetEnumerator();
        }
    }
}

/*
 * Wraps an early-bound Excel Windows collection with a count, a 1-based indexer and enumeration,
 * wrapping each interop window in this layer's Window on every access. The interface's get_Item
 * and the enumerator both go through the indexer, so there is one place where items are fetched
 * and wrapped.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Windows : ExcelInteropLayerInterfaces.Windows, IEnumerable<ExcelInteropLayerInterfaces.Window>
    {
        Microsoft.Office.Interop.Excel.Windows windows;

        public Windows(Microsoft.Office.Interop.Excel.Windows windows)
        {
            this.windows = windows;
        }

        public int Count
        {
            get
            {
                return windows.Count;
            }
        }

        /// <summary>
        /// The indexer passes the 1-based index straight to Excel and wraps the window it returns.
        /// </summary>
        public ExcelInteropLayerInterfaces.Window this[int index]
        {
            get
            {
                Microsoft.Office.Interop.Excel.Window window = windows[index];
                // A null window stays null rather than being wrapped.
                return (window == null) ? null : new Window(window);
            }
        }

        /// <summary>
        /// The explicit interface method forwards to the indexer so both lookups behave alike.
        /// </summary>
        ExcelInteropLayerInterfaces.Window ExcelInteropLayerInterfaces.Windows.get_Item(int index)
        {
            return this[index];
        }

        #region IEnumerable<Window> Members
        IEnumerator<ExcelInteropLayerInterfaces.Window> System.Collections.Generic.IEnumerable<ExcelInteropLayerInterfaces.Window>.GetEnumerator()
        {
            // Count is read once; with 2 windows the loop visits indexes 1 and 2.
            int count = this.Count;
            for (int i = 1; i <= count; i++)
            {
                ExcelInteropLayerInterfaces.Window window = this[i];
                yield return window;
            }
        }
        #endregion

        #region IEnumerable Members
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<ExcelInteropLayerInterfaces.Window>)this).GetEnumerator();
        }
        #endregion
    }
}

/*
 * Wraps Excel's Sheets collection, which can mix worksheets, chart sheets and other sheet kinds.
 * get_Item wraps each entry according to its runtime type. Enumeration walks the 1-based indexes
 * through get_Item, so callers see the same wrapped objects either way. Add accepts this layer's
 * wrappers as anchors and unwraps them before calling Excel.
 */
using System.Collections.Generic;
using IFace = CyraRen.ExcelInteropLayerInterfaces;
using Excel = Microsoft.Office.Interop.Excel;
using System.Collections;
using System.Reflection;

namespace CyraRen.EarlyBinding
{
    public class Sheets : IFace.Sheets, IEnumerable<object>
    {
        private Excel.Sheets sheets = null;

        public Sheets(Excel.Sheets sheets)
        {
            this.sheets = sheets;
        }

        #region Sheets Members

        public void Add(object before, object after, object count, object type)
        {
            // Anchors default to Missing.Value so that Excel treats them as omitted. Only
            // arguments that implement IExcelInteropLayerOptional are unwrapped; any other value,
            // including a raw Excel sheet, is dropped rather than passed on.
            object beforeSheet = Missing.Value;
            object afterSheet = Missing.Value;

            if (before is IFace.IExcelInteropLayerOptional)
            {
                IFace.IExcelInteropLayerOptional wrapper =
                    (IFace.IExcelInteropLayerOptional)before;
                beforeSheet = wrapper.GetUnderlyingObject();
            }
            if (after is IFace.IExcelInteropLayerOptional)
            {
                IFace.IExcelInteropLayerOptional wrapper =
                    (IFace.IExcelInteropLayerOptional)after;
                afterSheet = wrapper.GetUnderlyingObject();
            }

            this.sheets.Add(beforeSheet, afterSheet, count, type);
        }

        public int Count
        {
            get { return this.sheets.Count; }
        }

        public object get_Item(int i)
        {
            object sheet = this.sheets[i];
            // Worksheet is checked before Chart. Anything else that is not null becomes an Unknown
            // wrapper, and only a null from Excel yields null.
            Excel.Worksheet worksheet = sheet as Excel.Worksheet;
            Excel.Chart chart = sheet as Excel.Chart;
            object frameworkObject = null;
            if (worksheet != null)
            {
                frameworkObject = new Worksheet(worksheet);
            }
            else if (chart != null)
            {
                frameworkObject = new Chart(chart);
            }
            else if (sheet != null)
            {
                frameworkObject = new Unknown(sheet);
            }
            return frameworkObject;
        }

        #endregion Sheets Members

        IEnumerator<object> IEnumerable<object>.GetEnumerator()
        {
            // Count is read once, so sheets added or removed during enumeration do not change the
            // loop bounds.
            int count = this.Count;
            for (int i = 1; i <= count; i++)
            {
                yield return this.get_Item(i);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<object>)this).GetEnumerator();
        }

    }
}

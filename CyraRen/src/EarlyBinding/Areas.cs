/*
 * Wraps an Excel Areas collection behind the interop-layer interface and hands out each area as a
 * wrapped Range. A null area from Excel comes back as null rather than as a wrapper around null.
 */
using Excel = Microsoft.Office.Interop.Excel;
using IFace = CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Areas : IFace.Areas
    {
        private Excel.Areas areas = null;

        public Areas(Excel.Areas areas)
        {
            this.areas = areas;
        }

        #region Areas Members

        public int Count
        {
            get
            {
                return this.areas.Count;
            }
        }

        /// <summary>
        /// Index i goes straight to Excel, so it is 1-based.
        /// </summary>
        public IFace.Range get_Item(int i)
        {
            Excel.Range range = this.areas[i];
            Range frameworkObject = null;
            if (range != null)
            {
                frameworkObject = new Range(range);
            }
            return frameworkObject;
        }

        #endregion Areas Members
    }
}

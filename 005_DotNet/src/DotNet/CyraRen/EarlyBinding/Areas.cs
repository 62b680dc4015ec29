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

        #endregion Areas Members
    }
}

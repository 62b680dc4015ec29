/*
 * Forwards a range's interior Color and ColorIndex to Excel as untyped objects in both directions.
 * No validation or conversion happens here.
 */
using Excel = Microsoft.Office.Interop.Excel;
using IFace = CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Interior : IFace.Interior
    {
        private Excel.Interior interior = null;

        public Interior(Excel.Interior interior)
        {
            this.interior = interior;
        }

        #region Interior Members

        public object Color
        {
            get
            {
                return this.interior.Color;
            }
            set
            {
                this.interior.Color = value;
            }
        }

        public object ColorIndex
        {
            get
            {
                return this.interior.ColorIndex;
            }
            set
            {
                this.interior.ColorIndex = value;
            }
        }

        #endregion Interior Members
    }
}

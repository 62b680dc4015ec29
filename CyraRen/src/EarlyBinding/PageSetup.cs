/*
 * Write-only wrapper over Excel page setup. FitToPagesTall, FitToPagesWide and Zoom pass untyped
 * values straight to Excel. Orientation is converted from the CyraRen enum by numeric cast.
 * Nothing can be read back through this class.
 */
using Excel = Microsoft.Office.Interop.Excel;
using IFace = CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class PageSetup : IFace.PageSetup
    {
        private Excel.PageSetup pageSetup;

        public PageSetup(Excel.PageSetup pageSetup)
        {
            this.pageSetup = pageSetup;
        }

        #region PageSetup Members

        public object FitToPagesTall
        {
            set
            {
                this.pageSetup.FitToPagesTall = value;
            }
        }

        public object FitToPagesWide
        {
            set
            {
                this.pageSetup.FitToPagesWide = value;
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.XlPageOrientation Orientation
        {
            set
            {
                // The enum is cast by its number, so the CyraRen XlPageOrientation values must
                // match the interop ones.
                this.pageSetup.Orientation = (Microsoft.Office.Interop.Excel.XlPageOrientation)value;
            }
        }

        public object Zoom
        {
            set
            {
                this.pageSetup.Zoom = value;
            }
        }

        #endregion PageSetup Members
    }
}

/*
 * Gives read-only access to an Excel chart's name, content protection flag and visibility.
 * Visibility is converted to the CyraRen XlSheetVisibility enum by numeric cast, so both enums
 * must share their numeric values.
 */
using Excel = Microsoft.Office.Interop.Excel;
using IFace = CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Chart : IFace.Chart
    {
        private Excel.Chart chart = null;

        public Chart(Excel.Chart chart)
        {
            this.chart = chart;
        }

        #region Chart Members

        public string Name
        {
            get
            {
                return this.chart.Name;
            }
        }

        public bool ProtectContents
        {
            get
            {
                return this.chart.ProtectContents;
            }
        }

        public IFace.XlSheetVisibility Visible
        {
            get
            {
                return (IFace.XlSheetVisibility)this.chart.Visible;
            }
        }

        #endregion Chart Members
    }
}

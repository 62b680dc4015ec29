/*
 * Early-bound wrapper that exposes only a write-only gridline switch for an Excel window, passing
 * each assignment straight to the wrapped Window.
 */
using Microsoft.Office.Interop.Excel;

namespace CyraRen.EarlyBinding
{
    public class ActiveWindow : CyraRen.ExcelInteropLayerInterfaces.ActiveWindow
    {
        private Microsoft.Office.Interop.Excel.Window window;

        public ActiveWindow(Microsoft.Office.Interop.Excel.Window w)
        {
            window = w;
        }

        public bool DisplayGridlines
        {
            set { window.DisplayGridlines = value; }
        }
    }
}

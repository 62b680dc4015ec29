/*
 * Wraps an early-bound Excel window so its visibility can be read and set through the layer's
 * Window interface.
 */
using Microsoft.Office.Interop.Excel;
using CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Window : ExcelInteropLayerInterfaces.Window
    {
        /// <summary>
        /// The interop window is public, so code outside the wrapper can reach it directly.
        /// </summary>
        public Microsoft.Office.Interop.Excel.Window window;

        public Window(Microsoft.Office.Interop.Excel.Window window)
        {
            this.window = window;
        }

        public bool Visible
        {
            get
            {
                return window.Visible;
            }
            set
            {
                window.Visible = value;
            }
        }
    }
}

/*
 * Sets a late-bound window's gridline display by name through reflection, with no early-bound
 * interop types needed.
 */
using System;
using CyraRen.ExcelInteropLayerInterfaces;
using System.Reflection;

namespace CyraRen.LateBinding
{
    public class ActiveWindow : ExcelInteropLayerInterfaces.ActiveWindow
    {
        object window;

        public ActiveWindow(object window)
        {
            this.window = window;
        }

        public bool DisplayGridlines
        {            
            set
            {
                // The runtime type is fetched on each set, and the value is passed as the single
                // property argument.
                Type windowType = window.GetType();
                windowType.InvokeMember("DisplayGridlines", BindingFlags.SetProperty, null, window, new object[] { value });
            }
        }
    }
}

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
                Type typWindow = window.GetType();
                typWindow.InvokeMember("DisplayGridlines", BindingFlags.SetProperty, null, window, new object[] { value });
            }
        }
    }
}

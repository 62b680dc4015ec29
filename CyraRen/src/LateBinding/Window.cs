/*
 * Late-bound wrapper that reads and writes a window's Visible flag by reflection on the wrapped
 * object's runtime type.
 */
using System;

namespace CyraRen.LateBinding
{
    public class Window : CyraRen.ExcelInteropLayerInterfaces.Window
    {
        private object window;
        private Type windowType;

        public Window(object window)
        {
            this.window = window;
            windowType = window.GetType();
        }
    

        public bool Visible
        {
            get 
            {
                // The boxed result is unboxed to bool, so a non-boolean return throws
                // InvalidCastException.
                return (bool)windowType.InvokeMember("Visible",
                    System.Reflection.BindingFlags.GetProperty,
                        null, window, null);
            }
            set 
            {
                windowType.InvokeMember("Visible",
                    System.Reflection.BindingFlags.SetProperty,
                        null, window,new object[] { value });
            }
        }
    }
}

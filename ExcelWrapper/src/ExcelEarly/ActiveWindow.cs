/*
 * Exposes a write-only gridline switch on an Excel window, reached by name through late-bound
 * reflection.
 */
using System.Reflection;

namespace ExcelEarly
{
    /// <summary>
    /// Wraps an Excel Window object.
    /// </summary>
    public class ActiveWindow : ExcelWrapperInterfaces.ActiveWindow
    {
        private object window;

        public ActiveWindow(object window)
        {
            this.window = window;
        }

        public bool DisplayGridlines
        {
            set
            {
                // The property is resolved by name at run time, so a wrong name or value type
                // fails only when set.
                window.GetType().InvokeMember("DisplayGridlines", BindingFlags.SetProperty, null, window, new object[] { value });
            }
        }
    }
}

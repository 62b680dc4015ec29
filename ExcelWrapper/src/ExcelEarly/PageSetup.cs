/*
 * Pushes page layout settings onto an Excel page setup object by setting its properties by name
 * through reflection, using a type cached at construction; every member is write-only, so nothing
 * can be read back through this wrapper.
 */
using System;
using System.Reflection;

namespace ExcelEarly
{
    /// <summary>
    /// Wraps an Excel PageSetup object.
    /// </summary>
    public class PageSetup : ExcelWrapperInterfaces.PageSetup
    {
        private object pageSetup;
        private Type pageSetupType;

        public PageSetup(object pageSetup)
        {
            this.pageSetup = pageSetup;
            pageSetupType = pageSetup.GetType();
        }

        public ExcelWrapperInterfaces.XlPageOrientation Orientation
        {
            set
            {
                // The enum value is passed boxed, with no conversion here to its underlying
                // number.
                pageSetupType.InvokeMember("Orientation", BindingFlags.SetProperty, null, pageSetup, new object[] { value });
            }
        }

        public object FitToPagesTall
        {
            set
            {
                // Typed as object so callers can pass whatever value the receiving property
                // accepts, without conversion here.
                pageSetupType.InvokeMember("FitToPagesTall", BindingFlags.SetProperty, null, pageSetup, new object[] { value });
            }
        }

        public object FitToPagesWide
        {
            set
            {
                pageSetupType.InvokeMember("FitToPagesWide", BindingFlags.SetProperty, null, pageSetup, new object[] { value });
            }
        }

        public object Zoom
        {
            set
            {
                pageSetupType.InvokeMember("Zoom", BindingFlags.SetProperty, null, pageSetup, new object[] { value });
            }
        }
    }
}

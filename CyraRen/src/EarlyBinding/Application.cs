/*
 * Wraps a live Excel Application interop object behind the CyraRen Application interface. The
 * constructor casts the untyped object once, and every member then reads or writes the typed
 * field. Enum properties convert by numeric cast in both directions. Getters that return Excel
 * objects build a new CyraRen wrapper on each read and return null when Excel returns null.
 */
using System;
using CyraRen.ExcelInteropLayerInterfaces;
using Xl = Microsoft.Office.Interop.Excel;

namespace CyraRen.EarlyBinding
{
    public class Application : CyraRen.ExcelInteropLayerInterfaces.Application
    {
        /// <summary>
        /// The typed Excel application that every member reads and writes; it is set only by the
        /// constructor.
        /// </summary>
        private Xl.Application xl;

        public CyraRen.ExcelInteropLayerInterfaces.ActiveWindow ActiveWindow
        {
            get
            {
                // Excel gives null when no window is active, and the getter passes that on as
                // null. Two reads give two distinct wrapper instances.
                Xl.Window activeWindow = this.xl.ActiveWindow;
                ActiveWindow frameworkObject = null;
                if (activeWindow != null)
                {
                    frameworkObject = new ActiveWindow(activeWindow);
                }
                return frameworkObject;
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.Workbook ActiveWorkbook
        {
            get
            {
                Xl.Workbook activeWorkbook = this.xl.ActiveWorkbook;
                Workbook frameworkObject = null;
                if (activeWorkbook != null)
                {
                    frameworkObject = new Workbook(activeWorkbook);
                }
                return frameworkObject;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException at construction if the object is not an Excel
        /// Application interop object. Factory passes in the same object whose Version it has
        /// already read through reflection.
        /// </summary>
        public Application(object xl)
        {
            this.xl = (Xl.Application)xl;
        }

        #region Application Members

        public bool AskToUpdateLinks
        {
            get
            {
                return this.xl.AskToUpdateLinks;
            }
            set
            {
                this.xl.AskToUpdateLinks = value;
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.XlCalculation Calculation
        {
            get
            {
                // The value is converted by its number alone, so the CyraRen enum members must
                // carry the same numeric values as the interop enum. A value with no named member
                // passes through unchanged.
                return (CyraRen.ExcelInteropLayerInterfaces.XlCalculation)this.xl.Calculation;
            }
            set
            {
                this.xl.Calculation = (Xl.XlCalculation)value;
            }
        }

        public bool DisplayAlerts
        {
            get
            {
                return this.xl.DisplayAlerts;
            }
            set
            {
                this.xl.DisplayAlerts = value;
            }
        }

        public bool EnableEvents
        {
            get
            {
                return this.xl.EnableEvents;
            }
            set
            {
                this.xl.EnableEvents = value;
            }
        }

        /// <summary>
        /// Returns the raw interop object, so callers can reach Excel members that this wrapper
        /// does not expose.
        /// </summary>
        public object GetUnderlyingObject()
        {
            return this.xl;
        }

        public CyraRen.ExcelInteropLayerInterfaces.XlReferenceStyle ReferenceStyle
        {
            get
            {
                // The same numeric cast as Calculation, so the two reference-style enums must
                // agree value for value.
                return (CyraRen.ExcelInteropLayerInterfaces.XlReferenceStyle)this.xl.ReferenceStyle;
            }
            set
            {
                this.xl.ReferenceStyle = (Xl.XlReferenceStyle)value;
            }
        }

        public bool ScreenUpdating
        {
            get
            {
                return this.xl.ScreenUpdating;
            }
            set
            {
                this.xl.ScreenUpdating = value;
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.Windows Windows
        {
            get
            {
                // Follows the same pattern as ActiveWindow: a fresh wrapper on each read, or null
                // if Excel gives none.
                Xl.Windows windows = this.xl.Windows;
                Windows frameworkObject = null;
                if (windows != null)
                {
                    frameworkObject = new Windows(windows);
                }
                return frameworkObject;
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.Workbooks Workbooks
        {
            get
            {
                Xl.Workbooks workbooks = this.xl.Workbooks;
                Workbooks frameworkObject = null;
                if (workbooks != null)
                {
                    frameworkObject = new Workbooks(workbooks);
                }
                return frameworkObject;
            }
        }

        public string Version
        {
            // Returns Excel's full version string; Utility.GetExcelMajorVersion parses the same
            // property to get the major number.
            get { return this.xl.Version; }
        }

        public void Quit()
        {
            this.xl.Quit();
        }

        #endregion Application Members

        public bool Visible
        {
            get
            {
                return this.xl.Visible;
            }
            set
            {
                this.xl.Visible = value;
            }
        }

        public bool UserControl
        {
            get
            {
                return this.xl.UserControl;
            }
            set
            {
                this.xl.UserControl = value;
            }
        }

    }
}

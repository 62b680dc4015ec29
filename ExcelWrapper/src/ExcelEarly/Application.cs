using System;
using System.Reflection;

namespace ExcelEarly
{
    /// <summary>
    /// The Microsoft Excel Application wrapper.
    /// </summary>
    public class Application : ExcelWrapperInterfaces.Application, ExcelWrapperInterfaces.IExcelWrapperOptional
    {
        private object xl;
        Type excelAppType;

        #region Constructors
        /// <summary>
        /// Constructor for the wrapper.
        /// </summary>
        /// <param name="xl">An Microsoft Excel Application object.</param>
        public Application(object xl)
        {
            this.xl = xl;
            excelAppType = xl.GetType();
        }

        #endregion // Constructors

        public object GetUnderlyingObject()
        {
            return xl;
        }

        public ExcelWrapperInterfaces.ActiveWindow ActiveWindow
        {
            get
            {
                object window = excelAppType.InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, xl, null);

                if (window != null)
                {
                    return new ExcelEarly.ActiveWindow(window);
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the active workbook
        /// </summary>
        public ExcelWrapperInterfaces.Workbook ActiveWorkbook
        {
            get
            {
                object workbook = excelAppType.InvokeMember("ActiveWorkbook", BindingFlags.GetProperty, null, xl, null);

                if (workbook != null)
                {
                    return new ExcelEarly.Workbook(workbook);
                }

                return null;
            }
        }

        /// <summary>
        /// Returns all open workbooks.
        /// </summary>
        public ExcelWrapperInterfaces.Workbooks Workbooks
        {
            get
            {
                object workbooks = excelAppType.InvokeMember("Workbooks", BindingFlags.GetProperty, null, xl, null);

                if (workbooks != null)
                {
                    return new ExcelEarly.Workbooks(workbooks);
                }

                return null;
            }
        }

        /// <summary>
        /// Returns or sets the calculation for the application.
        /// </summary>
        public ExcelWrapperInterfaces.XlCalculation Calculation
        {
            get
            {
                object calc = excelAppType.InvokeMember("Calculation", BindingFlags.GetProperty, null, xl, null);
                return (ExcelWrapperInterfaces.XlCalculation)calc;
            }
            set
            {
                excelAppType.InvokeMember("Calculation", BindingFlags.SetProperty, null, xl, new object[] { value });
            }
        }

        /// <summary>
        /// true if Microsoft Excel displays certain alerts and messages while a macro is running.
        /// The default value is true. Use false when your code carries out deletions or other
        /// actions that would trigger a message that might halt your procedure
        /// waiting for a user response. Setting DisplayAlerts to false causes Microsoft Excel
        /// to use the default response to any message or alert.
        /// 
        /// Any value set in Visual Basic is temporary, unless the settings are saved.
        /// That is, when the Microsoft Excel application starts running, the value of DisplayAlerts
        /// corresponds to the Display alerts check box in the User Interface tab of the Options
        /// dialog box (Tools menu).
        /// </summary>
        public bool DisplayAlerts
        {
            get
            {
                object alerts = excelAppType.InvokeMember("DisplayAlerts", BindingFlags.GetProperty, null, xl, null);
                return (bool)alerts;
            }
            set
            {
                excelAppType.InvokeMember("DisplayAlerts", BindingFlags.SetProperty, null, xl, new object[] { value });
            }
        }

        /// <summary>
        /// true if screen updating is turned on.
        /// </summary>
        public bool ScreenUpdating
        {
            get
            {
                object screenUpdate = excelAppType.InvokeMember("ScreenUpdating", BindingFlags.GetProperty, null, xl, null);
                return (bool)screenUpdate;
            }
            set
            {
                excelAppType.InvokeMember("ScreenUpdating", BindingFlags.SetProperty, null, xl, new object[] { value });
            }
        }

        /// <summary>
        /// Returns the Excel Application version as a string (e.g. "8.0"), which is signficant in support functions.
        /// </summary>
        public string Version
        {
            get
            {
                return (string)excelAppType.InvokeMember("Version", BindingFlags.GetProperty, null, xl, null);
            }
        }

        /// <summary>
        /// Quits the Excel Application.
        /// </summary>
        public void Quit()
        {
            excelAppType.InvokeMember("Quit", BindingFlags.InvokeMethod, null, xl, null);
        }

        /// <summary>
        /// Controls and represents the visual appearance of the Excel Application window.
        /// </summary>
        public bool Visible
        {
            get
            {
                object vis = excelAppType.InvokeMember("Visible", BindingFlags.GetProperty, null, xl, null);
                return (bool)vis;
            }
            set
            {
                excelAppType.InvokeMember("Visible", BindingFlags.SetProperty, null, xl, new object[] { value });
            }
        }

        /// <summary>
        /// Determines whether Excel should automatically update embedded links.
        /// </summary>
        public bool AskToUpdateLinks
        {
            get
            {
                object val = excelAppType.InvokeMember("AskToUpdateLinks", BindingFlags.GetProperty, null, xl, null);
                return (bool)val;
            }
            set
            {
                excelAppType.InvokeMember("AskToUpdateLinks", BindingFlags.SetProperty, null, xl, new object[] { value });
            }
        }

        /// <summary>
        /// Returns a value that indicates whether the application was made visible or invisible
        /// directly by the user or by automation.  Returns or sets a value that indicates whether the application is
        /// being controlled by Automation. Automation objects are objects made available to other
        /// applications. See Microsoft Excel Visual Basic Reference for a list of objects.
        /// </summary>
        /// 
        /// Warning:  Setting this property could have as a side affect:
        /// Microsoft Excel displays a message to the user warning that
        /// closing the application object will cause Automation objects to become
        /// unavailable to the other application if you close the visible application instance.
        /// 
        /// If you plan to leave the Excel Application open
        /// after automation, you should set this to false.  Results:
        /// - The Excel application will remain open after the other application has quit.
        /// - The Excel application remains visible.
        /// - Any opened Workbooks remain open.
        /// - Excel error messages are no longer displayed, if DisplayAlerts is false.
        /// - Temporary Excel options are are not saved.
        public bool UserControl
        {
            get
            {
                object val = excelAppType.InvokeMember("UserControl", BindingFlags.GetProperty, null, xl, null);
                return (bool)val;
            }
            set
            {
                excelAppType.InvokeMember("UserControl", BindingFlags.SetProperty, null, xl, new object[] { value });
            }
        }
    }
}

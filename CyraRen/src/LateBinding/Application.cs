/*
 * Wraps a late-bound application object so that each property or method call is sent by name
 * through Type.InvokeMember on the object's runtime type. Nothing is bound at compile time. Child
 * objects (workbooks, windows, the active window) come back wrapped in the matching late-bound
 * classes, or as null when the call returns null, so callers only ever see the interface types.
 * The wrapped object and its type are held once and shared by every member.
 */
using System;
using CyraRen.ExcelInteropLayerInterfaces;
using System.Reflection;

namespace CyraRen.LateBinding
{
    public class Application : ExcelInteropLayerInterfaces.Application, IExcelInteropLayerOptional
    {
        /// <summary>
        /// The raw application object; every call is made against it and GetUnderlyingObject
        /// returns this same reference.
        /// </summary>
        object xl;        
        /// <summary>
        /// Cached from xl in the constructor so each member can call InvokeMember without calling
        /// GetType again.
        /// </summary>
        Type excelAppType;

        public ExcelInteropLayerInterfaces.Workbook ActiveWorkbook
        {
            get 
            {
                // A null result, such as when no workbook is open, yields null instead of a
                // wrapper around null.
                object obj = excelAppType.InvokeMember("ActiveWorkbook", BindingFlags.GetProperty, null, xl, null);
                return (obj == null) ? null : new Workbook(obj);
            }
        }

        public ExcelInteropLayerInterfaces.ActiveWindow ActiveWindow
        {
            get 
            {
                object obj = excelAppType.InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, xl, null);
                return (obj == null) ? null : new ActiveWindow(obj);
            }
        }

        /// <summary>
        /// xl must not be null, because GetType is called on it right away and would throw.
        /// </summary>
        public Application(object xl)
        {
            this.xl = xl;
            excelAppType = xl.GetType();
        }

        public bool AskToUpdateLinks
        {
            get
            {
                object obj = excelAppType.InvokeMember("AskToUpdateLinks", BindingFlags.GetProperty,
                    null, xl, null);
                // The direct cast throws InvalidCastException if the call returns null or a
                // non-bool value.
                return (bool)obj;
            }
            set
            {
                excelAppType.InvokeMember("AskToUpdateLinks", BindingFlags.SetProperty, null, xl, new object[] { value });
            }
        }

        public XlCalculation Calculation
        {
            get
            {
                object obj = excelAppType.InvokeMember("Calculation", BindingFlags.GetProperty, null, xl, null);
                
                // The value can come back boxed as a Double, which cannot be unboxed straight into
                // the enum. It is unboxed to Double first and then converted, so a boxed 3.0
                // becomes (XlCalculation)3.
                if (obj.GetType() == typeof(System.Double))
                {
                    return (XlCalculation)(Double)obj;
                }                
                else
                    return (XlCalculation)obj;                                
            }
            set
            {
                // The enum is passed boxed as-is; the receiving object does any conversion.
                excelAppType.InvokeMember("Calculation", BindingFlags.SetProperty, null, xl, new object[] { value });
            }
        }

        public bool DisplayAlerts
        {
            get
            {
                object obj = excelAppType.InvokeMember("DisplayAlerts", BindingFlags.GetProperty, null, xl, null);
                return (bool)obj;
            }
            set
            {
                excelAppType.InvokeMember("DisplayAlerts", BindingFlags.SetProperty, null, xl, new object[] { value });
            }
        }

        public bool EnableEvents
        {
            get
            {
                object obj = excelAppType.InvokeMember("EnableEvents", BindingFlags.GetProperty, null, xl, null);
                return (bool)obj;
            }
            set
            {
                excelAppType.InvokeMember("EnableEvents", BindingFlags.SetProperty, null, xl, new object[] { value });
            }
        }

        /// <summary>
        /// Gives callers the same object passed to the constructor, for calls that this wrapper
        /// does not expose.
        /// </summary>
        public object GetUnderlyingObject()
        {
            return xl;
        }

        public void Quit()
        {
            excelAppType.InvokeMember("Quit", BindingFlags.InvokeMethod, null, xl, null);
        }

        public XlReferenceStyle ReferenceStyle
        {
            get
            {
                object obj = excelAppType.InvokeMember("ReferenceStyle", BindingFlags.GetProperty, null, xl, null);
                // Unboxed directly, so the result must be a boxed enum or its underlying integer
                // type; any other type throws.
                return (XlReferenceStyle)obj;
            }
            set
            {
                excelAppType.InvokeMember("ReferenceStyle", BindingFlags.SetProperty, null, xl, new object[] { value });
            }
        }

        public bool ScreenUpdating
        {
            get
            {
                object obj = excelAppType.InvokeMember("ScreenUpdating", BindingFlags.GetProperty, null, xl, null);
                return (bool)obj;
            }
            set
            {
                excelAppType.InvokeMember("ScreenUpdating", BindingFlags.SetProperty, null, xl, new object[] { value });
            }
        }    

        public ExcelInteropLayerInterfaces.Windows Windows
        {
            get 
            {
                object obj = excelAppType.InvokeMember("Windows", BindingFlags.GetProperty, null, xl, null);
                return (obj == null) ? null : new Windows(obj);
            }
        } 

        public ExcelInteropLayerInterfaces.Workbooks Workbooks
        {
            get 
            {
                object obj = excelAppType.InvokeMember("Workbooks", BindingFlags.GetProperty, null, xl, null);
                return (obj == null) ? null : new Workbooks(obj);
            }
        }       

        public bool UserControl 
        {
            get
            {
                object obj = excelAppType.InvokeMember("UserControl", BindingFlags.GetProperty, null, xl, null);
                return (bool)obj;
            }
            set
            {
                excelAppType.InvokeMember("UserControl", BindingFlags.SetProperty, null, xl, new object[] { value });
            }
        }

        public string Version 
        {
            get 
            {
                // The cast yields null if the call returns null and throws if the call returns a
                // non-string.
                return (string)excelAppType.InvokeMember("Version",
                    BindingFlags.GetProperty, null, xl, null);
            }
        }

        public bool Visible
        {
            get
            {
                object obj = excelAppType.InvokeMember("Visible", BindingFlags.GetProperty, null, xl, null);

                return (bool)obj;
            }
            set
            {
                excelAppType.InvokeMember("Visible", BindingFlags.SetProperty, null, xl, new object[] { value });
            }
        }    
    }
}

/*
 * Wraps an Excel worksheet object and calls its members by name with Type.InvokeMember on the type
 * captured in the constructor. It also implements IExcelInteropLayerOptional, whose
 * GetUnderlyingObject hands back the raw object so that Sheets.Add can pass it as a before or
 * after position. Object-valued getters wrap a non-null result in Range, Comments, Names,
 * PageSetup, Hyperlinks or Application and return null otherwise, while value getters unbox the
 * result directly. get_Range retries once with semicolons in place of commas after a failure, and
 * Hyperlinks turns any failure into null.
 */
using System;
using System.Reflection;

namespace CyraRen.LateBinding
{
    public class Worksheet : CyraRen.ExcelInteropLayerInterfaces.Worksheet, CyraRen.ExcelInteropLayerInterfaces.IExcelInteropLayerOptional
    {
        private object worksheet;
        private Type worksheetType;

        public Worksheet(object worksheet)
        {
            this.worksheet = worksheet;
            // A null worksheet throws NullReferenceException here; every member uses the cached
            // type.
            worksheetType = worksheet.GetType();
        }

        public CyraRen.ExcelInteropLayerInterfaces.Application Application
        {
            get
            {
                // Returns a new Application wrapper on each read; none is cached.
                object application = worksheetType.InvokeMember("Application",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, null);
                if (application != null)
                {
                    return new Application(application);
                }
                return null;
            }
        }


        public void Activate()
        {
            worksheetType.InvokeMember("Activate",
                System.Reflection.BindingFlags.InvokeMethod,
                    null, worksheet, null);

        }

        public bool AutoFilterMode
        {
            get 
            { 
                object result = worksheetType.InvokeMember("AutoFilterMode",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, null);
                // The unboxing cast requires a boxed bool; a null or differently typed result
                // throws instead of giving false.
                return (bool)result;
            }
        }

        /// <summary>
        /// Cells, Columns and Rows all return the same Range wrapper type.
        /// </summary>
        public CyraRen.ExcelInteropLayerInterfaces.Range Cells
        {
            get
            {
                object cells = worksheetType.InvokeMember("Cells",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, null);
                if (cells != null)
                {
                    return new Range(cells);
                }
                return null;
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.Range Columns
        {
            get
            {
                object columns = worksheetType.InvokeMember("Columns",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, null);
                if (columns != null)
                {
                    return new Range(columns);
                }
                return null;
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.Comments Comments
        {
            get 
            { 
                object comments = worksheetType.InvokeMember("Comments",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, null);
                if (comments != null)
                {
                    return new Comments(comments);
                }
                return null;
            }
        }

        public bool FilterMode
        {
            get 
            { 
                object result = worksheetType.InvokeMember("FilterMode",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, null);
                return (bool)result;
            }
        }
        /// <summary>
        /// Returns the same reference the constructor received; Sheets.Add relies on this to hand
        /// Excel its own object back.
        /// </summary>
        public object GetUnderlyingObject()
        {
            return worksheet;
        }

        /// <summary>
        /// The first attempt passes cell1 and cell2 exactly as given. Only a
        /// TargetInvocationException, meaning Excel rejected the call, triggers the retry below;
        /// other exception types propagate.
        /// </summary>
        public CyraRen.ExcelInteropLayerInterfaces.Range get_Range(object cell1, object cell2)
        {
            try
            {
                object range = worksheetType.InvokeMember("Range",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, new object[] { cell1, cell2 });
                // A null result from Excel comes back as null rather than as an empty Range.
                return (range == null) ? null : new Range(range);
            }
            catch (TargetInvocationException)
            {
                //the default dot-net separator char is a comma
                //which works in the USA but not in other locales
                //try using a semi-colon as the separator char

                string c1 = cell1 as string;
                string c2 = cell2 as string;
                // c1 or c2 is null when the argument was not a string, and such an argument is
                // passed to the retry unchanged.
                if (c1 != null)
                {
                    // Every comma is replaced, so "A1:B2,D4" is retried as "A1:B2;D4".
                    c1 = c1.Replace(',', ';');
                }
                if (c2 != null)
                {
                    c2 = c2.Replace(',', ';');
                }

                // The retry is not wrapped in a try, so if Excel rejects the semicolon form too,
                // its TargetInvocationException reaches the caller.
                object range = worksheetType.InvokeMember("Range",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, new object[] { (c1 != null)?c1:cell1, (c2 != null)?c2:cell2 });
                return (range == null) ? null : new Range(range);
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.Hyperlinks Hyperlinks
        {
            get
            {
                object hyperlinks = null;
                // Unlike get_Range, every exception is caught here, and the property reports null,
                // the same as when Excel returns no collection.
                try
                {
                    hyperlinks = worksheetType.InvokeMember("Hyperlinks",
                        System.Reflection.BindingFlags.GetProperty,
                            null, worksheet, null);
                }
                catch (Exception)
                {
                    hyperlinks = null;
                }

                if (hyperlinks != null)
                {
                    return new Hyperlinks(hyperlinks);
                }
                return null;
            }
        }

        public string Name
        {
            get
            {
                // Cast to string: null stays null, and any other type throws InvalidCastException.
                return (string)worksheetType.InvokeMember("Name",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, null);
            }
            set 
            {
                // The new name is forwarded as given; a name Excel refuses surfaces as
                // TargetInvocationException.
                worksheetType.InvokeMember("Name",
                    System.Reflection.BindingFlags.SetProperty,
                        null, worksheet, new object[] { value });
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.Names Names
        {
            get
            {
                object names = worksheetType.InvokeMember("Names",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, null);
                if (names != null)
                {
                    return new Names(names);
                }
                return null;
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.PageSetup PageSetup
        {
            get 
            {
                object pageSetup = worksheetType.InvokeMember("PageSetup",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, null);
                if (pageSetup != null)
                {
                    return new PageSetup(pageSetup);
                }
                return null;
            }
        }

        public bool ProtectContents
        {
            get 
            {
                object result = worksheetType.InvokeMember("ProtectContents",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, null);
                return (bool)result;
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.Range Rows
        {
            get
            {
                object rows = worksheetType.InvokeMember("Rows",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, null);
                if (rows != null)
                {
                    return new Range(rows);
                }
                return null;
            }
        }

        public void ShowAllData()
        {
            // Called without checking FilterMode first; any error Excel raises comes back wrapped
            // in TargetInvocationException.
            worksheetType.InvokeMember("ShowAllData",
                System.Reflection.BindingFlags.InvokeMethod,
                    null, worksheet, null);
        }

        public double StandardHeight
        {
            get 
            {
                object result = worksheetType.InvokeMember("StandardHeight",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, null);
                // The cast needs exactly a boxed double; a boxed integer would throw
                // InvalidCastException.
                return (double)result;
            }
        }

        public void Unprotect(object password)
        {
            // The password is wrapped in a one-element argument array and forwarded unchanged,
            // including null.
            worksheetType.InvokeMember("Unprotect",
                System.Reflection.BindingFlags.InvokeMethod,
                    null, worksheet, new object[] {password});
        }

        public CyraRen.ExcelInteropLayerInterfaces.XlSheetVisibility Visible
        {
            get 
            {
                object result = worksheetType.InvokeMember("Visible",
                    System.Reflection.BindingFlags.GetProperty,
                        null, worksheet, null);
                // Unboxing to XlSheetVisibility succeeds only when the returned value's type
                // matches the enum's underlying type.
                return (CyraRen.ExcelInteropLayerInterfaces.XlSheetVisibility)result;
            }
            set 
            {
                // The enum is boxed and sent directly, so its numeric values are what Excel
                // receives for Visible.
                worksheetType.InvokeMember("Visible",
                    System.Reflection.BindingFlags.SetProperty,
                        null, worksheet, new object[] { value });
            }
        }
    }
}

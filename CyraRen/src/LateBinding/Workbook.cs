/*
 * Wraps an Excel workbook object and reaches its members by name with Type.InvokeMember on the
 * type captured in the constructor. Getters that return objects wrap a non-null result in the
 * matching late-bound class (Application, Names, Sheets, VBProject) and return null when Excel
 * returns null. Excel8CompatibilityMode and SaveAsRespectingFileExtension first read the host's
 * major version through Utility.GetExcelMajorVersion on this.Application, then branch on the
 * version constants. Both SaveAs overloads replace the reflection wrapper exception with the
 * innermost one.
 */
using System;
using System.Reflection;

namespace CyraRen.LateBinding
{
    public class Workbook : CyraRen.ExcelInteropLayerInterfaces.Workbook
    {
        private object book;
        private Type bookType;

        public Workbook(object book)
        {
            this.book = book;
            bookType = book.GetType();
        }

        public void Activate()
        {
            bookType.InvokeMember("Activate",
                System.Reflection.BindingFlags.InvokeMethod,
                    null, book, null);
        }

        public CyraRen.ExcelInteropLayerInterfaces.Application Application
        {
            get 
            {
                object application = bookType.InvokeMember("Application",
                    System.Reflection.BindingFlags.GetProperty,
                        null, book, null);
                if (application != null)
                {
                    return new Application(application);
                }
                return null;
            }
        }

        /// <summary>
        /// The three arguments are forwarded positionally and unchanged, with no Missing.Value
        /// substitution as in Sheets.Add.
        /// </summary>
        public void Close(object saveChanges, object filename, object routeWorkbook)
        {
            bookType.InvokeMember("Close",
                System.Reflection.BindingFlags.InvokeMethod,
                    null, book, new object[] { saveChanges, filename, routeWorkbook });

        }

        public bool Excel8CompatibilityMode
        {
            get 
            {
                // Below EXCEL_2007_MAJOR_VERSION the property is not read at all and true is
                // returned; only newer versions query Excel, and the result must then be a boxed
                // bool or the cast throws InvalidCastException.
                CyraRen.ExcelInteropLayerInterfaces.Application app = this.Application;
                int version = CyraRen.Utility.GetExcelMajorVersion(app);
                if (version < CyraRen.Constants.EXCEL_2007_MAJOR_VERSION)
                {
                    return true;
                }
                else
                {
                    object result = bookType.InvokeMember("Excel8CompatibilityMode",
                        System.Reflection.BindingFlags.GetProperty,
                            null, book, null);
                    return (bool)result;
                }
            }
        }

        public string Name
        {
            get
            {
                object name = bookType.InvokeMember("Name",
                    System.Reflection.BindingFlags.GetProperty,
                        null, book, null);
                // A null name passes through the cast as null; any other non-string result throws.
                return (string)name;
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.Names Names
        {
            get
            {
                object names = bookType.InvokeMember("Names",
                    System.Reflection.BindingFlags.GetProperty,
                        null, book, null);
                if (names != null)
                {
                    return new Names(names);
                }
                return null;
            }
        }

        public bool Saved
        {
            set 
            {
                bookType.InvokeMember("Saved",
                    System.Reflection.BindingFlags.SetProperty,
                        null, book, new object[] { value });
            }
        }

        public void SaveAs(object filename)
        {
            try
            {
                // Only the filename is passed, with no format argument.
                bookType.InvokeMember("SaveAs",
                    System.Reflection.BindingFlags.InvokeMethod,
                        null, book, new object[] { filename });
            }
            catch (TargetInvocationException ex)
            { 
                // the workbook was not saved: rethrow Excel's own error instead of the reflection wrapper
                throw ex.GetBaseException();
            }

        }
  
        /// <summary>
        /// Same as the one-argument overload, but sends fileFormat as the second positional
        /// argument; SaveAsRespectingFileExtension calls both.
        /// </summary>
        public void SaveAs(object filename, CyraRen.ExcelInteropLayerInterfaces.XlFileFormat fileFormat)
        {
            try
            {
                bookType.InvokeMember("SaveAs",
                    System.Reflection.BindingFlags.InvokeMethod,
                        null, book, new object[] { filename, fileFormat });
            }
            catch (TargetInvocationException ex)
            {
                // the workbook was not saved: rethrow Excel's own error instead of the reflection wrapper
                throw ex.GetBaseException();
            }
        }

        /// <summary>
        /// Picks a file format from the version and the filename, testing the Utility predicates in
        /// order so that the first match wins. Example: on a version above
        /// EXCEL_2003_MAJOR_VERSION, a name that IsLegacyWorkbookFile accepts is saved as xlExcel8,
        /// while on exactly that version the same name is saved as xlWorkbookNormal; a name that no
        /// predicate accepts goes to the one-argument SaveAs.
        /// </summary>
        public void SaveAsRespectingFileExtension(string filename)
        {
            CyraRen.ExcelInteropLayerInterfaces.Application app = this.Application;
            int version = CyraRen.Utility.GetExcelMajorVersion(app);

            // Below the 2003 constant no format is passed, whatever the filename.
            if (version < CyraRen.Constants.EXCEL_2003_MAJOR_VERSION)
            {
                this.SaveAs(filename);
            }
            else if (version == CyraRen.Constants.EXCEL_2003_MAJOR_VERSION)
            {
                if (CyraRen.Utility.IsLegacyWorkbookFile(filename))
                {
                    this.SaveAs(filename, CyraRen.ExcelInteropLayerInterfaces.XlFileFormat.xlWorkbookNormal);
                }
                else
                {
                    this.SaveAs(filename);
                }
            }
            else //version >= 12
            {
                // IsLegacyWorkbookFile is tested before the other predicates, so a name accepted
                // by it and by a later one is saved as xlExcel8.
                if (CyraRen.Utility.IsLegacyWorkbookFile(filename))
                {
                    this.SaveAs(filename, CyraRen.ExcelInteropLayerInterfaces.XlFileFormat.xlExcel8);
                }
                else if (CyraRen.Utility.IsWorkbookFile(filename))
                {
                    this.SaveAs(filename, CyraRen.ExcelInteropLayerInterfaces.XlFileFormat.xlOpenXMLWorkbook);
                }
                else if (CyraRen.Utility.IsMacroEnabledWorkbookFile(filename))
                {
                    this.SaveAs(filename, CyraRen.ExcelInteropLayerInterfaces.XlFileFormat.xlOpenXMLWorkbookMacroEnabled);
                }
                else if (CyraRen.Utility.IsBinaryWorkbookFile(filename))
                {
                    this.SaveAs(filename, CyraRen.ExcelInteropLayerInterfaces.XlFileFormat.xlExcel12);
                }
                else
                {
                    this.SaveAs(filename);
                }
            }
        }
 
        /// <summary>
        /// Sheets and Worksheets both return the same Sheets wrapper; its get_Item sorts each entry
        /// into Worksheet, Chart or Unknown, so the wrapper type does not depend on which
        /// collection was asked for.
        /// </summary>
        public CyraRen.ExcelInteropLayerInterfaces.Sheets Sheets
        {
            get 
            {
                object sheets = bookType.InvokeMember("Sheets",
                    System.Reflection.BindingFlags.GetProperty,
                        null, book, null);
                if (sheets != null)
                {
                    return new Sheets(sheets);
                }
                return null;
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.VBProject VBProject
        {
            get 
            {
                // Any TargetInvocationException, that is any error Excel raises while returning
                // the project, is reported as null, the same as a null project; other exception
                // types still propagate.
                try
                {
                    object vbproject = bookType.InvokeMember("VBProject",
                        System.Reflection.BindingFlags.GetProperty,
                            null, book, null);
                    return (vbproject == null)
                        ? null : new VBProject(vbproject);
                }
                catch (TargetInvocationException)
                {
                    return null;
                }
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.Sheets Worksheets
        {
            get 
            {
                object worksheets = bookType.InvokeMember("Worksheets",
                    System.Reflection.BindingFlags.GetProperty,
                        null, book, null);
                if (worksheets != null)
                {
                    return new Sheets(worksheets);
                }
                return null;
            }
        }
    }
}

/*
 * Wraps an Excel Workbook for the interop layer. Calls are forwarded to Excel, returned Excel
 * objects (Application, Names, Sheets, VBProject) are wrapped, and a null from Excel is returned
 * as null. Saving goes through late-bound reflection calls to SaveAs.
 * SaveAsRespectingFileExtension picks a file format from the filename's kind and then delegates to
 * those calls.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;
using IFace = CyraRen.ExcelInteropLayerInterfaces;
using System.Reflection;

namespace CyraRen.EarlyBinding
{
    public class Workbook : IFace.Workbook
    {
        private Excel.Workbook book = null;

        public Workbook(Excel.Workbook book)
        {
            this.book = book;
        }

        #region Workbook Members

        public void Activate()
        {
            this.book.Activate();
        }

        public IFace.Application Application
        {
            get
            {
                Excel.Application application = this.book.Application;
                Application frameworkObject = null;
                if (application != null)
                {
                    frameworkObject = new Application(application);
                }
                return frameworkObject;
            }
        }

        public void Close(object saveChanges, object filename, object routeWorkbook)
        {
            this.book.Close(saveChanges, filename, routeWorkbook);
        }

        public bool Excel8CompatibilityMode
        {
            get
            {
                return this.book.Excel8CompatibilityMode;
            }
        }

        public string Name
        {
            get
            {
                return this.book.Name;
            }
        }

        public IFace.Names Names
        {
            get
            {
                Excel.Names names = this.book.Names;
                Names frameworkObject = null;
                if (names != null)
                {
                    frameworkObject = new Names(names);
                }
                return frameworkObject;
            }
        }

        /// <summary>
        /// Write-only. Setting it marks the workbook as saved or unsaved in Excel, which decides
        /// whether Excel prompts on close.
        /// </summary>
        public bool Saved
        {
            set
            {
                this.book.Saved = value;
            }
        }

        public void SaveAs(object filename)
        {
            // SaveAs is invoked by name through reflection with only the filename, so Excel
            // applies its own defaults for every other SaveAs parameter, including the file
            // format.
            Type remoteObjectType = this.book.GetType();
            try
            {
                remoteObjectType.InvokeMember("SaveAs", BindingFlags.InvokeMethod, null, this.book,
                    new object[] { filename });
            }
            catch (TargetInvocationException ex)
            {
                // the workbook was not saved: rethrow Excel's own error instead of the reflection wrapper
                throw ex.GetBaseException();
            }
        }

        public void SaveAs(object filename, IFace.XlFileFormat fileFormat)
        {
            Type remoteObjectType = this.book.GetType();
            try
            {
                // The arguments are positional, so fileFormat fills SaveAs's second parameter. It
                // is passed as this layer's enum value, not converted to Excel's enum.
                remoteObjectType.InvokeMember("SaveAs", BindingFlags.InvokeMethod, null, this.book,
                    new object[] { filename, fileFormat });
            }
            catch (TargetInvocationException ex)
            {
                // the workbook was not saved: rethrow Excel's own error instead of the reflection wrapper
                throw ex.GetBaseException();
            }
        }

        /// <summary>
        /// The Utility checks run in order and the first match picks the format: legacy, then
        /// standard, then macro-enabled, then binary. A name that matches none of them is saved in
        /// Excel's default format. For example, if IsLegacyWorkbookFile is true, the book is saved
        /// as xlExcel8 even if a later check would also match.
        /// </summary>
        public void SaveAsRespectingFileExtension(string filename)
        {
            if (Utility.IsLegacyWorkbookFile(filename))
            {
                this.SaveAs(filename, IFace.XlFileFormat.xlExcel8);
            }
            else if (Utility.IsWorkbookFile(filename))
            {
                this.SaveAs(filename, IFace.XlFileFormat.xlOpenXMLWorkbook);
            }
            else if (Utility.IsMacroEnabledWorkbookFile(filename))
            {
                this.SaveAs(filename, IFace.XlFileFormat.xlOpenXMLWorkbookMacroEnabled);
            }
            else if (Utility.IsBinaryWorkbookFile(filename))
            {
                this.SaveAs(filename, IFace.XlFileFormat.xlExcel12);
            }
            else
            {
                this.SaveAs(filename);
            }
        }

        public IFace.Sheets Sheets
        {
            get
            {
                Excel.Sheets sheets = this.book.Sheets;
                Sheets frameworkObject = null;
                if (sheets != null)
                {
                    frameworkObject = new Sheets(sheets);
                }
                return frameworkObject;
            }
        }

        public IFace.VBProject VBProject
        {
            get
            {
                // Any COMException while reading the project becomes null, so callers get the same
                // null whether Excel threw or returned no project.
                try
                {
                    Microsoft.Vbe.Interop.VBProject vbProject = this.book.VBProject;
                    VBProject frameworkObject = (vbProject == null ? null : new VBProject(vbProject));
                    return frameworkObject;
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    return null;
                }
            }
        }

        public IFace.Sheets Worksheets
        {
            get
            {
                // Worksheets uses the same Sheets wrapper as Sheets. Excel's Worksheets collection
                // holds only worksheets, so get_Item on it yields Worksheet wrappers.
                Excel.Sheets sheets = this.book.Worksheets;
                Sheets frameworkObject = null;
                if (sheets != null)
                {
                    frameworkObject = new Sheets(sheets);
                }
                return frameworkObject;
            }
        }

        #endregion Workbook Members
    }
}

/*
 * Wraps a sheets collection obtained from Excel and reaches each of its members by name through
 * Type.InvokeMember, using the runtime type captured at construction. Add unwraps
 * IExcelInteropLayerOptional arguments to their raw objects before forwarding them. get_Item
 * fetches one entry and picks its wrapper by probing it: a Type property equal to xlWorksheet
 * gives a Worksheet, otherwise a readable ChartType gives a Chart, and anything else becomes
 * Unknown. Enumeration reads Count once and then calls get_Item for indexes 1 through Count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace CyraRen.LateBinding
{
    public class Sheets : CyraRen.ExcelInteropLayerInterfaces.Sheets, IEnumerable<object>, IEnumerable
    {
        private object sheets;
        private Type sheetsType;

        public Sheets(object sheets)
        {
            this.sheets = sheets;
            // A null argument fails here with NullReferenceException; every later call reuses
            // sheetsType instead of calling GetType again.
            sheetsType = sheets.GetType();
        }

        public void Add(object before, object after, object count, object type)
        {
            // Missing.Value makes the late-bound call treat a position as omitted, so a before or
            // after value that is not an IExcelInteropLayerOptional wrapper, including null, is
            // sent as omitted, while count and type go through unchanged.
            object beforeobj = Missing.Value;
            object afterobj = Missing.Value;
            CyraRen.ExcelInteropLayerInterfaces.IExcelInteropLayerOptional obj;
            if (before is CyraRen.ExcelInteropLayerInterfaces.IExcelInteropLayerOptional)
            {
                obj = (CyraRen.ExcelInteropLayerInterfaces.IExcelInteropLayerOptional)before;
                beforeobj = obj.GetUnderlyingObject();
            }
            if (after is CyraRen.ExcelInteropLayerInterfaces.IExcelInteropLayerOptional)
            {
                obj = (CyraRen.ExcelInteropLayerInterfaces.IExcelInteropLayerOptional)after;
                afterobj = obj.GetUnderlyingObject();
            }
            sheetsType.InvokeMember("Add",
                System.Reflection.BindingFlags.InvokeMethod,
                    null, sheets, new object[] { beforeobj, afterobj, count, type });
        }

        public int Count
        {
            get
            {
                return (int)sheetsType.InvokeMember("Count",
                    System.Reflection.BindingFlags.GetProperty,
                        null, sheets, null);
            }
        }
        public object get_Item(int i)
        {
            object obj = sheetsType.InvokeMember("Item",
                    System.Reflection.BindingFlags.GetProperty,
                        null, sheets, new object[] { i });
            object item = null;
            if (obj != null)
            {
                // The worksheet probe runs first; the chart probe only checks that reading
                // ChartType does not throw.
                if (IsWorksheet(obj))
                {
                    item = new Worksheet(obj);
                }
                else if (IsChart(obj))
                {
                    item = new Chart(obj);
                }
                else
                {
                    item = new LateBinding.Unknown(obj);
                }
            }
            return item;
        }

        private bool IsChart(object obj)
        {
            bool isChart = true;
            try
            {
                obj.GetType().InvokeMember("ChartType",
                        System.Reflection.BindingFlags.GetProperty,
                            null, obj, null);
            }
            catch (Exception)
            {
                isChart = false;
            }
            return isChart;
        }

        private bool IsWorksheet(object obj)
        {
            bool isWorksheet = false;
            try
            {
                object tp =obj.GetType().InvokeMember("Type",
                        System.Reflection.BindingFlags.GetProperty,
                            null, obj, null);
                // If Type is not a value that unboxes to XlSheetType, the cast throws and the
                // catch below yields false.
                CyraRen.ExcelInteropLayerInterfaces.XlSheetType sheetType =
                    (CyraRen.ExcelInteropLayerInterfaces.XlSheetType) tp;
                if (sheetType == CyraRen.ExcelInteropLayerInterfaces.XlSheetType.xlWorksheet)
                {
                    isWorksheet = true;
                }
            }
            catch (Exception)
            {
                isWorksheet = false;
            }
            return isWorksheet;
        }

        #region IEnumerable<object> Members

        System.Collections.Generic.IEnumerator<object> System.Collections.Generic.IEnumerable<object>.GetEnumerator()
        {
            // Count is read once, so sheets added during enumeration are not visited, and each
            // step creates a fresh wrapper through get_Item.
            int count = this.Count;
            for (int i = 1; i <= count; i++)
            {
                yield return this.get_Item(i);
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<object>)this).GetEnumerator();
        }

        #endregion
    }
}

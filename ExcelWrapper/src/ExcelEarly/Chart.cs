using System;
using System.Reflection;

namespace ExcelEarly
{
    /// <summary>
    /// Wraps an Excel Chart object.
    ///
    /// A sheet in the workbook that contains only a chart.
    /// </summary>
    public class Chart : ExcelWrapperInterfaces.Chart
    {
        private object chart;
        private Type chartType;

        public Chart(object chart)
        {
            this.chart = chart;
            chartType = chart.GetType();
        }


        /// <summary>
        /// Returns the name of the object. Read-only String.
        /// </summary>
        public string Name
        {
            get
            {
                return (string)chartType.InvokeMember("Name", BindingFlags.GetProperty, null, chart, null);
            }
        }

        /// <summary>
        /// true to protect the contents of the chart. Protection is optional for
        /// embedded charts and is required for chart sheets.  Read-only Boolean.
        /// </summary>
        public bool ProtectContents
        {
            get
            {
                return (bool)chartType.InvokeMember("ProtectContents", BindingFlags.GetProperty, null, chart, null);
            }
        }

        /// <summary>
        /// Returns the visibility of the chart sheet. Read-only.
        /// </summary>
        public ExcelWrapperInterfaces.XlSheetVisibility Visible
        {
            get
            {
                return (ExcelWrapperInterfaces.XlSheetVisibility)chartType.InvokeMember("Visible", BindingFlags.GetProperty, null, chart, null);
            }
        }
    }
}

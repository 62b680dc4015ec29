/*
 * Reads a late-bound chart sheet's name, content protection flag and visibility by name through
 * reflection, casting each boxed result to the layer's types.
 */
using System;
using CyraRen.ExcelInteropLayerInterfaces;
using System.Reflection;

namespace CyraRen.LateBinding
{
    public class Chart : ExcelInteropLayerInterfaces.Chart
    {
        object chart;
        Type chartType;

        public Chart(object chart)
        {
            this.chart = chart;
            // The runtime type is cached once so each property read reuses it.
            chartType = chart.GetType();
        }

        public string Name
        {
            get
            {
                return (string)chartType.InvokeMember("Name", BindingFlags.GetProperty, null, chart, null);
            }
        }

        public bool ProtectContents
        {
            get
            {
                return (bool)chartType.InvokeMember("ProtectContents", BindingFlags.GetProperty, null, chart, null);
            }
        }

        public XlSheetVisibility Visible
        {
            get
            {
                // The boxed value is cast to the layer's visibility enum, which works only if it
                // holds an int matching that enum's underlying type.
                return (XlSheetVisibility)chartType.InvokeMember("Visible", BindingFlags.GetProperty, null, chart, null);
            }
        }
    }
}

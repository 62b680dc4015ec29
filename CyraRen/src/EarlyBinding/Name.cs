/*
 * Wraps an early-bound Excel defined name, exposing its name text and its R1C1-style reference.
 */
using Microsoft.Office.Interop.Excel;
using CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Name : ExcelInteropLayerInterfaces.Name
    {
        Microsoft.Office.Interop.Excel.Name name;

        public Name(Microsoft.Office.Interop.Excel.Name name)
        {
            this.name = name;
        }

        /// <summary>
        /// The name is read through a method rather than a property, matching the layer's
        /// interface.
        /// </summary>
        public string get_Name()
        {
            return name.Name;
        }

        public object RefersToR1C1
        {
            get 
            {
                return name.RefersToR1C1;
            }
        }
    }
}

/*
 * Holds an early-bound Excel hyperlink so Hyperlinks.Add can return it through the layer's
 * Hyperlink interface.
 */
using Microsoft.Office.Interop.Excel;
using CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Hyperlink : ExcelInteropLayerInterfaces.Hyperlink
    {
        Microsoft.Office.Interop.Excel.Hyperlink hyperlink;

        public Hyperlink(Microsoft.Office.Interop.Excel.Hyperlink hyperlink)
        {
            this.hyperlink = hyperlink;
        }
    }
}

/*
 * Declares a window whose visibility can be set, and a collection of windows that supports count,
 * indexed lookup and enumeration.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Window
    {
        bool Visible { get; set; }
    }

    public interface Windows : IEnumerable<Window>
    {
        int Count { get; }
        Window get_Item(int i);
    }
}

/*
 * Lets callers set gridline display on the active window.
 */
using System;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface ActiveWindow
    {
        Boolean DisplayGridlines { set; }
    }
}

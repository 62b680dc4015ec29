/*
 * Exposes a project only through its read-only component collection.
 */
using Microsoft.Office.Interop.Excel;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface VBProject
    {
        VBComponents VBComponents { get;}
    }

}

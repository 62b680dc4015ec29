/*
 * A read-only collection of VBComponent items that callers reach by count, by index or with
 * foreach.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface VBComponents : IEnumerable<VBComponent>
    {
        int Count { get;}
        VBComponent Item(int index);
    }

}

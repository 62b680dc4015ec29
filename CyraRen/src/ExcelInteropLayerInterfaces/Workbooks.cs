/*
 * A workbook collection: callers add a workbook from a template argument, read the count or fetch
 * a workbook by index.
 */
using Microsoft.Office.Interop.Excel;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Workbooks
    {
        Workbook Add(object template);
        int Count { get; }
        Workbook get_Item(int i);
    }
}

/*
 * Every member has an explicit number, so reordering the members leaves their values unchanged.
 */
using Microsoft.Office.Interop.Excel;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public enum XlSpecialCellsValue
    {
        xlErrors = 16,
        xlLogical = 4,
        xlNumbers = 1,
        xlTextValues = 2
    }
}

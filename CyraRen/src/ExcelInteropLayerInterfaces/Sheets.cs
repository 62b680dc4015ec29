/*
 * Describes a collection of sheets whose items are typed only as object; callers can count it,
 * look items up by index, add to it and enumerate it.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Sheets : IEnumerable<object>
    {
        void Add(object before, object after, object count, object type);
        int Count { get; }
        object get_Item(int i);
    }
}

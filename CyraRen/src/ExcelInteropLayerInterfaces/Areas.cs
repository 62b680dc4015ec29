/*
 * Counts a range's areas and retrieves each one as a Range.
 */
using System;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Areas
    {
        int Count { get; }
        Range get_Item(int i);
    }
}

/*
 * Enumerable collection of defined names, with a count and Excel-style lookup.
 */
using System.Collections.Generic;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Names : IEnumerable<Name>
    {
        int Count { get; }
        Name Item(object index, object indexLocal, object refersTo);
    }
}

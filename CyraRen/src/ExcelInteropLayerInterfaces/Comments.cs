/*
 * Enumerable collection of comments with a count and indexed access.
 */
using System.Collections.Generic;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Comments : IEnumerable<Comment>
    {
        int Count { get; }
        Comment Item(int index);
    }
}

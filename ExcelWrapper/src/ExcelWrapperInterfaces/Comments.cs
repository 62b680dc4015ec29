/*
 * Enumerable collection of comment wrappers, indexed through Item and sized by Count.
 */
using System.Collections.Generic;

namespace ExcelWrapperInterfaces
{
    public interface Comments : System.Collections.IEnumerable
    {
        Comment Item(int i);

        int Count
        {
            get;
        }
    }
}

/*
 * Counted, indexed collection of Range wrappers for a range's separate areas.
 */
using System;

namespace ExcelWrapperInterfaces
{
    public interface Areas
    {
        int Count
        {
            get;

        }

        Range get_Item(int i);
    }
}

/*
 * Enumerable sheet collection whose get_Item returns Object rather than a typed wrapper, so
 * callers must check what each sheet is.
 */
using System;
using System.Collections.Generic;

namespace ExcelWrapperInterfaces
{
    public interface Sheets : System.Collections.IEnumerable
    {
        Object get_Item(int i);

        void Add(Object before, Object after, Object count, Object type);

        int Count
        {
            get;
        }
    }
}

/*
 * Wrapper contract for the open-workbook collection: count, indexed lookup and adding from a
 * template.
 */
using System;

namespace ExcelWrapperInterfaces
{
    public interface Workbooks
    {
        int Count
        {
            get;
        }
        Workbook get_Item(int i);

        Workbook Add(Object template);

    }
}

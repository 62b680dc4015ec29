/*
 * Read-only wrapper contract for a chart's name, its protection state and its sheet visibility.
 */
using System;

namespace ExcelWrapperInterfaces
{
    public interface Chart
    {
        String Name
        {
            get;
        }

        bool ProtectContents
        {
            get;
        }
        XlSheetVisibility Visible
        {
            get;
        }

    }
}

/*
 * Write-only wrapper for print page setup: orientation, fit-to-pages tall and wide, and zoom, with
 * every member except orientation typed as Object.
 */
using System;

namespace ExcelWrapperInterfaces
{
    public interface PageSetup
    {
        XlPageOrientation Orientation
        {
            set;
        }

        Object FitToPagesTall
        {
            set;
        }


        Object FitToPagesWide
        {
            set;
        }

        Object Zoom
        {
            set;
        }
    }
}

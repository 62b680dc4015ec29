/*
 * Wrapper contract for a font: colour and colour index can be read and written, while bold, name
 * and size are set-only.
 */
using System;

namespace ExcelWrapperInterfaces
{
    public interface Font
    {
        Object Color
        {
            get;
            set;
        }

        Object ColorIndex
        {
            get;
            set;
        }

        bool Bold
        {
            set;
        }


        string Name
        {
            set;
        }

        int Size
        {
            set;
        }
    }

}

/*
 * Wrapper for a cell interior's fill, reading and writing its colour and colour index as Object.
 */
using System;

namespace ExcelWrapperInterfaces
{
    public interface Interior
    {

        Object ColorIndex
        {
            get;
            set;
        }


        Object Color
        {
            get;
            set;
        }

    }

}

/*
 * Lets a caller get the raw interop object behind a wrapper, typed as Object.
 */
using System;

namespace ExcelWrapperInterfaces
{
    public interface IExcelWrapperOptional
    {
        Object GetUnderlyingObject();
    }

}

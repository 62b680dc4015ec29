/*
 * Exception thrown by the interop layer, for example on an unsupported Excel version.
 */
using System;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public class ExcelInteropLayerException : ApplicationException
    {
        public ExcelInteropLayerException(string message) : base(message) { }
    }
}

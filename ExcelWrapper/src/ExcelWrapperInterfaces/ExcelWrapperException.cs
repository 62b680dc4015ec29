/*
 * Exception the wrapper raises for its own failures, such as an unsupported Excel version; it
 * carries only a message.
 */
using System;

namespace ExcelWrapperInterfaces
{
    public class ExcelWrapperException : System.ApplicationException
    {
        public ExcelWrapperException(string message)
            : base(message)
        {
        }

    }
}

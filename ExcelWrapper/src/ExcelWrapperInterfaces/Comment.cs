/*
 * Wrapper for a cell comment; Text takes text, start and overwrite as Object and returns a string.
 */
using System;

namespace ExcelWrapperInterfaces
{
    public interface Comment
    {
         string Text(Object text, Object start, Object overwrite);
         void Delete();
         Object Parent
         {
             get;
         }

         bool Visible
         {
             get;
             set;
         }
    }
}

/*
 * Wraps an early-bound Excel Names collection, looking names up by index, local name or reference
 * and enumerating them all in order. Enumeration reads the count once and asks Item for each
 * position from 1, leaving the other two lookup arguments empty, and every result is wrapped in
 * this layer's Name.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Names : ExcelInteropLayerInterfaces.Names, IEnumerable<ExcelInteropLayerInterfaces.Name>
    {
        Microsoft.Office.Interop.Excel.Names names;

        public Names(Microsoft.Office.Interop.Excel.Names names)
        {
            this.names = names;
        }

        public int Count
        {
            get
            {
                return names.Count;
            }
        }

        public ExcelInteropLayerInterfaces.Name Item(object index, object indexLocal, object refersTo)
        {
            // All three lookup arguments go to Excel unchanged; only one is expected to be set,
            // the rest passed as Missing.
            Microsoft.Office.Interop.Excel.Name name = names.Item(index, indexLocal, refersTo);
            // A null from Excel stays null instead of being wrapped.
            return (name == null) ? null : new Name(name);
        }

        #region IEnumerable<Name> Members        

        IEnumerator<ExcelInteropLayerInterfaces.Name> IEnumerable<ExcelInteropLayerInterfaces.Name>.GetEnumerator()
        {
            int count = this.Count;
            // Missing.Value marks the optional COM arguments as omitted, so only the positional
            // index drives the lookup.
            object missing = System.Reflection.Missing.Value;
            for (int i = 1; i <= count; i++)
            {
                // The int index is boxed into the object parameter; with count 2 the loop asks for
                // names 1 and 2.
                ExcelInteropLayerInterfaces.Name name = this.Item(i, missing, missing);
                yield return name;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<ExcelInteropLayerInterfaces.Name>)this).GetEnumerator();
        }

        #endregion     
    }
}

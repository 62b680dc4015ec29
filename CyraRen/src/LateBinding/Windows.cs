/*
 * Late-bound wrapper over a window collection: Count and get_Item reach the underlying object
 * through reflection, and enumeration walks indexes from one up to the Count read when it starts,
 * wrapping each window found.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CyraRen.LateBinding
{
    public class Windows : CyraRen.ExcelInteropLayerInterfaces.Windows, IEnumerable<CyraRen.ExcelInteropLayerInterfaces.Window>, IEnumerable
    {
        private object windows;
        private Type windowsType;

        public Windows(object windows)
        {
            this.windows = windows;
            windowsType = windows.GetType();
        }

        public int Count
        {
            get { 
                return (int)windowsType.InvokeMember("Count",
                    System.Reflection.BindingFlags.GetProperty,
                        null, windows, null);
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.Window get_Item(int i)
        {
            // Item is read as an indexed property rather than invoked as a method, with the index
            // as its only argument; a null result comes back as null.
            object window = windowsType.InvokeMember("Item",
                    System.Reflection.BindingFlags.GetProperty,
                        null, windows, new object[] { i });
            if (window != null)
            {
                return new Window(window);
            }
            return null;
        }
        #region IEnumerable<CyraRen.ExcelInteropLayerInterfaces.Window> Members

        IEnumerator<CyraRen.ExcelInteropLayerInterfaces.Window> IEnumerable<CyraRen.ExcelInteropLayerInterfaces.Window>.GetEnumerator()
        {
            int count = this.Count;
            // The loop starts at 1 because the collection is indexed from one; with Count 2 it
            // yields get_Item(1) and get_Item(2), and null entries are yielded as null.
            for (int i = 1; i <= count; i++)
            {
                yield return this.get_Item(i);
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<CyraRen.ExcelInteropLayerInterfaces.Window>)this).GetEnumerator();
        }

        #endregion
    }
}

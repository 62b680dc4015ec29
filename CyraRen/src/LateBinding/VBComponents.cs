/*
 * Late-bound wrapper over a collection of VBA components that reads Count and fetches members by
 * index through reflection, and lets callers foreach over them. Enumeration reads Count once, then
 * asks for each index in turn, wrapping each result in a VBComponent.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CyraRen.LateBinding
{
    public class VBComponents : CyraRen.ExcelInteropLayerInterfaces.VBComponents, IEnumerable<CyraRen.ExcelInteropLayerInterfaces.VBComponent>, IEnumerable
    {
        private object vbcomponents;
        private Type vbcomponentsType;

        public VBComponents(object vbcomponents)
        {
            this.vbcomponents = vbcomponents;
            vbcomponentsType = vbcomponents.GetType();
        }

        public int Count
        {
            get 
            {
                return (int)vbcomponentsType.InvokeMember("Count",
                    System.Reflection.BindingFlags.GetProperty,
                        null, vbcomponents, null);
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.VBComponent Item(int index)
        {
            // Item is invoked as a method with the index as its only argument; a null result is
            // returned as null, not wrapped.
            object vbcomponent = vbcomponentsType.InvokeMember("Item",
                System.Reflection.BindingFlags.InvokeMethod,
                    null, vbcomponents,new object[] { index });

            if (vbcomponent != null)
            {
                return new VBComponent(vbcomponent);
            }
            return null;
        }

        #region IEnumerable<CyraRen.ExcelInteropLayerInterfaces.VBComponent> Members

        IEnumerator<CyraRen.ExcelInteropLayerInterfaces.VBComponent> IEnumerable<CyraRen.ExcelInteropLayerInterfaces.VBComponent>.GetEnumerator()
        {
            // Count is read once, when iteration starts at the first MoveNext; with Count 3 the
            // loop yields Item(1), Item(2) and Item(3), starting at 1 because the collection is
            // indexed from one.
            int count = this.Count;
            for (int i = 1; i <= count; i++)
            {
                yield return this.Item(i);
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<CyraRen.ExcelInteropLayerInterfaces.VBComponent>)this).GetEnumerator();
        }

        #endregion
    }
}

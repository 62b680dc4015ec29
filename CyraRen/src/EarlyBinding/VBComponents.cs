/*
 * Wraps an early-bound VBE components collection, giving its count, 1-based lookup and
 * enumeration, with each interop component wrapped in this layer's VBComponent as it is fetched.
 * Enumeration takes the count once at the start and then calls Item for each index in turn, so
 * components added or removed mid-loop are not accounted for.
 */
using System.Collections.Generic;
using Microsoft.Vbe.Interop;
using CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class VBComponents : ExcelInteropLayerInterfaces.VBComponents, IEnumerable<ExcelInteropLayerInterfaces.VBComponent>
    {
        Microsoft.Vbe.Interop.VBComponents vbcomponents;

        public VBComponents(Microsoft.Vbe.Interop.VBComponents vbcomponents)
        {
            this.vbcomponents = vbcomponents;
        }

        public int Count
        {
            get 
            {
                return vbcomponents.Count;
            }
        }

        public ExcelInteropLayerInterfaces.VBComponent Item(int index)
        {
            // The int index is passed unchanged to the VBE collection.
            Microsoft.Vbe.Interop.VBComponent vbcomponent = vbcomponents.Item(index);
            // A null component from VBE stays null rather than being wrapped.
            return (vbcomponent == null) ? null : new VBComponent(vbcomponent);
        }

        #region IEnumerable<VBComponent> Members

        IEnumerator<ExcelInteropLayerInterfaces.VBComponent> IEnumerable<ExcelInteropLayerInterfaces.VBComponent>.GetEnumerator()
        {
            // Captured once so the loop bound stays fixed for the whole iteration.
            int count = this.Count;
            // Indexes run from 1 to count inclusive; a project with 4 components yields items 1 to
            // 4.
            for (int i = 1; i <= count; i++)
            {
                ExcelInteropLayerInterfaces.VBComponent vbcomponent = this.Item(i);
                yield return vbcomponent;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator delegates to the generic one, so both paths wrap items
            // the same way.
            return ((IEnumerable<ExcelInteropLayerInterfaces.VBComponent>)this).GetEnumerator();
        }

        #endregion
    }
}

/*
 * Wraps a late-bound collection of ranges. It reads Count and Item by name through reflection and
 * wraps each item returned in a late-bound Range. The explicit get_Item sends its call to the
 * indexer, so both ways of getting an item share one lookup.
 */
using System;
using CyraRen.ExcelInteropLayerInterfaces;
using System.Reflection;

namespace CyraRen.LateBinding
{
    public class Areas : ExcelInteropLayerInterfaces.Areas
    {
        object areas;
        Type areasType;

        public Areas(object areas)
        {
            this.areas = areas;
            areasType = areas.GetType();
        }

        public int Count
        {
            get 
            {
                object obj = areasType.InvokeMember("Count", BindingFlags.GetProperty, null, areas, null);
                return (int)obj;
            }
        }

        public ExcelInteropLayerInterfaces.Range this[int i]
        {
            get 
            {
                // The index is passed through unchanged, so its base and valid range are decided
                // by the wrapped collection.
                object obj = areasType.InvokeMember("Item", BindingFlags.GetProperty, null, areas, new object[] { i });
                return (obj == null) ? null : new Range(obj);
            }
        }

        /// <summary>
        /// Satisfies the interface's method form by calling the indexer, so its null handling is
        /// the same.
        /// </summary>
        ExcelInteropLayerInterfaces.Range ExcelInteropLayerInterfaces.Areas.get_Item(int i)
        {
            return this[i];
        }
    }
}

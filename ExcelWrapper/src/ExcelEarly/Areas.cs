using System;
using System.Reflection;

namespace ExcelEarly
{
    /// <summary>
    /// Wraps an Excel Areas object.
    /// </summary>
    /// 
    /// Represents a collection-multiple-area selection.
    public class Areas : ExcelWrapperInterfaces.Areas
    {
        object areas;
        Type areasType;

        public Areas(object areas)
        {
            this.areas = areas;
            areasType = areas.GetType();
        }

        /// <summary>
        /// Returns a count of the number of objects in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                object cnt = areasType.InvokeMember("Count", BindingFlags.GetProperty, null, areas, null);
                return (int)cnt;
            }
        }

        public ExcelWrapperInterfaces.Range get_Item(int i)
        {
            object rng = areasType.InvokeMember("Item", BindingFlags.GetProperty, null, areas, new object[] { i });

            if (rng != null)
            {
                return new Range(rng);
            }

            return null;
        }
    }
}

/*
 * Wraps the fill of an Excel object, forwarding ColorIndex and Color reads and writes by name
 * through reflection on a type cached at construction.
 */
using System;
using System.Reflection;

namespace ExcelEarly
{
    /// <summary>
    /// Wraps an Excel Interior object.
    /// </summary>
    /// 
    /// Represents the interior of an object, formatting characteristics such as color.
    public class Interior : ExcelWrapperInterfaces.Interior
    {
        private object interior;
        private Type interiorType;

        public Interior(object interior)
        {
            this.interior = interior;
            // Cached once, so a null interior throws here rather than at first use.
            interiorType = interior.GetType();
        }

        /// <summary>
        /// Typed as object, so values pass both ways unconverted and callers must cast what they
        /// read.
        /// </summary>
        public object ColorIndex
        {
            get
            {
                return interiorType.InvokeMember("ColorIndex", BindingFlags.GetProperty, null, interior, null);
            }
            set
            {
                interiorType.InvokeMember("ColorIndex", BindingFlags.SetProperty, null, interior, new object[] { value });
            }
        }

        /// <summary>
        /// Same unconverted pass-through as ColorIndex, applied to the Color property.
        /// </summary>
        public object Color
        {
            get
            {
                return interiorType.InvokeMember("Color", BindingFlags.GetProperty, null, interior, null);
            }
            set
            {
                interiorType.InvokeMember("Color", BindingFlags.SetProperty, null, interior, new object[] { value });
            }
        }
    }
}

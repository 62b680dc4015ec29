/*
 * Wraps a late-bound Excel character range, reading and writing its text, reading its font and its
 * length by name through reflection on the object's runtime type.
 */
using System;
using CyraRen.ExcelInteropLayerInterfaces;
using System.Reflection;

namespace CyraRen.LateBinding
{
    public class Characters : ExcelInteropLayerInterfaces.Characters
    {
        object characters;
        Type charactersType;

        public Characters(object characters)
        {
            this.characters = characters;
            // The runtime type is cached once here and reused by every member call below.
            charactersType = characters.GetType();
        }

        public string Text
        {
            get
            {
                object obj = charactersType.InvokeMember("Text", BindingFlags.GetProperty, null, characters, null);
                // The returned object is cast to string, so a value of another type would throw
                // InvalidCastException.
                return (string)obj;
            }
            set
            {
                charactersType.InvokeMember("Text", BindingFlags.SetProperty, null, characters, new object[] { value });
            }
        }

        public ExcelInteropLayerInterfaces.Font Font
        {
            get 
            {
                object obj = charactersType.InvokeMember("Font", BindingFlags.GetProperty, null, characters, null);
                // The font is returned as a raw object and wrapped in this layer's late-bound
                // Font; null stays null.
                return (obj == null) ? null : new Font(obj);
            }
        }

        public int Count
        {
            get 
            {
                // The boxed result is unboxed straight to int, which throws unless the value is a
                // boxed int.
                return (int)charactersType.InvokeMember("Count", BindingFlags.GetProperty, null, characters, null);
            }
        }
    }
}

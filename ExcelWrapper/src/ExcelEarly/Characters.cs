/*
 * Adapts an Excel character-range object to the wrapper interface by reading and writing its Text,
 * Font and Count members by name through reflection, with the runtime type cached once at
 * construction.
 */
using System;
using System.Reflection;

namespace ExcelEarly
{
    public class Characters : ExcelWrapperInterfaces.Characters
    {
        object characters;
        Type charactersType;

        public Characters(object characters)
        {
            this.characters = characters;
            // Caching the type spares each access a GetType call; a null argument throws here
            // rather than at first use.
            charactersType = characters.GetType();
        }

        public string Text
        {
            get
            {
                object txt = charactersType.InvokeMember("Text", BindingFlags.GetProperty, null, characters, null);
                // A direct cast: null passes through, but a non-string result throws
                // InvalidCastException.
                return (string)txt;
            }
            set
            {
                charactersType.InvokeMember("Text", BindingFlags.SetProperty, null, characters, new object[] {value});
            }
        }

        public ExcelWrapperInterfaces.Font Font
        {
            get
            {
                object font = charactersType.InvokeMember("Font", BindingFlags.GetProperty, null, characters, null);

                // A null font yields null instead of a wrapper around nothing.
                if (font != null)
                {
                    return new ExcelEarly.Font(font);
                }

                return null;
            }
        }

        public int Count
        {
            get
            {
                // Unboxing needs a boxed int exactly; any other numeric type throws.
                return (int)charactersType.InvokeMember("Count", BindingFlags.GetProperty, null, characters, null);
            }
        }
    }
}

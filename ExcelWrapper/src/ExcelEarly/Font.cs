using System;
using System.Reflection;

namespace ExcelEarly
{
    /// <summary>
    /// Wraps an Excel Font object.
    /// </summary>
    public class Font : ExcelWrapperInterfaces.Font
    {
        object font;
        Type fontType;

        public Font(object font)
        {
            this.font = font;
            fontType = font.GetType();
        }

        /// <summary>
        /// Sets text weight as bold
        /// </summary>
        public bool Bold
        {
            set
            {
                fontType.InvokeMember("Bold", BindingFlags.SetProperty, null, font, new object[] { value });
            }
        }

        /// <summary>
        /// Sets the font name.
        /// </summary>
        public string Name
        {
            set
            {
                fontType.InvokeMember("Name", BindingFlags.SetProperty, null, font, new object[] { value });
            }
        }

        /// <summary>
        /// Sets font size as a number of points.
        /// </summary>
        public int Size
        {
            set
            {
                fontType.InvokeMember("Size", BindingFlags.SetProperty, null, font, new object[] { value });
            }
        }

        /// <summary>
        /// Gets or sets the color value of an Excel.Font object.
        /// </summary>
        public object Color
        {
            get
            {
                return fontType.InvokeMember("Color", BindingFlags.GetProperty, null, font, null);
            }
            set
            {
                fontType.InvokeMember("Color", BindingFlags.SetProperty, null, font, new object[] { value });
            }
        }

        /// <summary>
        /// Sets the indexed color index value of an Excel.Font object.
        /// </summary>
        public object ColorIndex
        {
            get
            {
                return fontType.InvokeMember("ColorIndex", BindingFlags.GetProperty, null, font, null);
            }
            set
            {
                fontType.InvokeMember("ColorIndex", BindingFlags.SetProperty, null, font, new object[] { value });
            }
        }
    }
}

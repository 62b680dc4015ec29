/*
 * Wraps an Excel Characters object, which is a run of text within a cell or shape. Text and Count
 * are forwarded directly. The Font getter wraps Excel's font in a new Font wrapper on each read,
 * or returns null when Excel returns none.
 */
using Excel = Microsoft.Office.Interop.Excel;
using IFace = CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Characters : IFace.Characters
    {
        private Excel.Characters characters = null;

        public Characters(Excel.Characters characters)
        {
            this.characters = characters;
        }

        #region Characters Members

        public string Text
        {
            get
            {
                return this.characters.Text;
            }
            set
            {
                this.characters.Text = value;
            }
        }

        public IFace.Font Font
        {
            get
            {
                // Null from Excel leads to a null result rather than a wrapper around null.
                Excel.Font font = this.characters.Font;
                Font frameworkObject = null;
                if (font != null)
                {
                    frameworkObject = new Font(font);
                }
                return frameworkObject;
            }
        }

        public int Count
        {
            get
            {
                return this.characters.Count;
            }
        }

        #endregion Characters Members
    }
}

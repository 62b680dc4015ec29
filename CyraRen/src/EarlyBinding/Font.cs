/*
 * Forwards font settings to an Excel interop Font. Bold, Name and Size can only be set, while
 * Color and ColorIndex can be read and written. The colour values travel as untyped objects, so
 * the caller must supply whatever Excel accepts for them.
 */
using Excel = Microsoft.Office.Interop.Excel;
using IFace = CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Font : IFace.Font
    {
        private Excel.Font font;

        public Font(Excel.Font font)
        {
            this.font = font;
        }

        #region Font Members

        public bool Bold
        {
            set
            {
                this.font.Bold = value;
            }
        }

        public object Color
        {
            get
            {
                return this.font.Color;
            }
            set
            {
                this.font.Color = value;
            }
        }

        public object ColorIndex
        {
            get
            {
                return this.font.ColorIndex;
            }
            set
            {
                this.font.ColorIndex = value;
            }
        }

        public string Name
        {
            set
            {
                this.font.Name = value;
            }
        }

        public int Size
        {
            set
            {
                // The int is boxed into Excel's untyped Size property, so fractional point sizes
                // cannot be set through this wrapper.
                this.font.Size = value;
            }
        }

        #endregion Font Members
    }
}

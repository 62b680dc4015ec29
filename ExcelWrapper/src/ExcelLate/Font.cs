/*
 * Wraps an interop Font. Bold, name and size are write-only here, while color and color index are
 * read and written as untyped objects passed straight through.
 */
using ExcelWrapperInterfaces;

namespace ExcelLate
{
	public class Font : ExcelWrapperInterfaces.Font
	{
		private Microsoft.Office.Interop.Excel.Font font;
		
		public Font(Microsoft.Office.Interop.Excel.Font font)
		{
			this.font = font;
		}

		public bool Bold
		{
			set
			{
				font.Bold = value;
			}
		}

		public string Name
		{
			set
			{
				font.Name = value;
			}
		}

		public int Size
		{
			set 
			{
				font.Size = value;
			}
		}

		public object Color
		{
			get
			{
				return font.Color;
			}
			set
			{
				font.Color = value;
			}
		}

		public object ColorIndex
		{
			get
			{
				return font.ColorIndex;
			}
			set
			{
				font.ColorIndex = value;
			}
		}
	}
}

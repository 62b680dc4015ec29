/*
 * Wraps an interop Characters span, forwarding its text and count. Its font is wrapped in Font,
 * and null is passed through when no font is returned.
 */
using ExcelWrapperInterfaces;

namespace ExcelLate
{
	public class Characters : ExcelWrapperInterfaces.Characters
	{
		private Microsoft.Office.Interop.Excel.Characters characters;

		public Characters(Microsoft.Office.Interop.Excel.Characters characters)
		{
			this.characters = characters;
		}

		public string Text
		{
			get
			{
				return characters.Text;
			}
			set
			{
				characters.Text = value;
			}
		}

		public ExcelWrapperInterfaces.Font Font
		{
			get
			{
				Microsoft.Office.Interop.Excel.Font f = characters.Font;
				if(f != null)
				{
					return new Font(f);
				}
				return null;
			}
		}

		public int Count
		{
			get
			{
				return characters.Count;
			}
		}
	}
}

/*
 * Wraps an interop cell comment, forwarding visibility, text and deletion directly to it.
 */
using System;

namespace ExcelLate
{
	public class Comment : ExcelWrapperInterfaces.Comment
	{
		private Microsoft.Office.Interop.Excel.Comment comment;

		public Comment(Microsoft.Office.Interop.Excel.Comment comment)
		{
			this.comment = comment;
		}

		public bool Visible 
		{
			get
			{
				return comment.Visible;
			}
			set
			{
				comment.Visible = value;
			}
		}

		public string Text(object text, object start, object overwrite)
		{
			return comment.Text(text, start, overwrite);
		}

		public void Delete()
		{
			comment.Delete();
		}

		public object Parent
		{
			get
			{
				object par = comment.Parent;
				if(par != null)
				{
					// The parent is cast to an interop Range, so a parent of another type throws
					// InvalidCastException. The wrapper is returned typed as object.
					return new Range((Microsoft.Office.Interop.Excel.Range) par);
				}
				return null;
			}
		}
	}
}

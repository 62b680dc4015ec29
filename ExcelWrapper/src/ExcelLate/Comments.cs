/*
 * Wraps an interop comment collection and makes it enumerable. A nested enumerator walks indices 1
 * through Count, wrapping each item in Comment when it is accessed.
 */
using System;
using System.Collections;

namespace ExcelLate
{
	public class Comments : ExcelWrapperInterfaces.Comments, IEnumerable
	{
		private Microsoft.Office.Interop.Excel.Comments comments;

		public Comments(Microsoft.Office.Interop.Excel.Comments comments)
		{
			this.comments = comments;
		}

		public int Count
		{
			get
			{
				return comments.Count;
			}
		}

		public ExcelWrapperInterfaces.Comment Item(int i)
		{
			Microsoft.Office.Interop.Excel.Comment c = comments.Item(i);
			if(c != null)
			{
				return new Comment(c);
			}
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			return new CommentsLateEnumerator(this);
		}

		private class CommentsLateEnumerator : IEnumerator
		{
			private Comments parent;
			private int index;

			public CommentsLateEnumerator(Comments parent)
			{
				this.parent = parent;
				index = 0;
			}

			public bool MoveNext()
			{
				// The index is advanced before the check, so the first call moves to 1, and Count
				// is read again on each call. With Count 2 the calls return true, true, false.
				index++;
				if(index > parent.Count)
				{
					return false;
				}else{
					return true;
				}
			}

			public void Reset()
			{
				index = 0;
			}
			public object Current
			{
				get
				{
					return parent.Item(index);
				}
			}
		}
	}
}

/*
 * Wraps a late-bound comment collection and reaches its Count property and Item method by name
 * through reflection, using the type captured at construction. Enumeration reads Count once, then
 * calls Item for positions 1 through Count. Each non-null result is wrapped in Comment, and a null
 * result comes back as null.
 */
namespace CyraRen.LateBinding {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;

	public class Comments: CyraRen.ExcelInteropLayerInterfaces.Comments, IEnumerable<CyraRen.ExcelInteropLayerInterfaces.Comment> {

		private object comments;
		private Type commentsType;

		public Comments(object comments) {
			this.comments	= comments;
			// GetType is called on the argument, so a null collection throws here.
			commentsType	= comments.GetType();
		}

        public int Count {
			get	{
				int count = (int)commentsType.InvokeMember("Count", BindingFlags.GetProperty, null, comments, null);
				return count;
			}
		}

		public ExcelInteropLayerInterfaces.Comment Item(int index) {

			object retObj = commentsType.InvokeMember("Item", BindingFlags.InvokeMethod, null, comments, new object[]{index});

			if (retObj != null) {
				return new Comment(retObj);
			}

			return null;
		}

		#region IEnumerable<CyraRen.ExcelInteropLayerInterfaces.Comment> Members

		IEnumerator<CyraRen.ExcelInteropLayerInterfaces.Comment> IEnumerable<CyraRen.ExcelInteropLayerInterfaces.Comment>.GetEnumerator() {

			int count = this.Count;

			// Positions start at 1, so with a Count of 3 the loop requests items 1, 2 and 3.
			for (int i = 1; i <= count; i++) {
				CyraRen.ExcelInteropLayerInterfaces.Comment cmt = this.Item(i);
				yield return cmt;
			}
		}
		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator() {
			return ((IEnumerable<CyraRen.ExcelInteropLayerInterfaces.Comment>)this).GetEnumerator();
		}

		#endregion
	}
}

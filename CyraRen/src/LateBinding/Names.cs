/*
 * Wraps a late-bound name collection, reaching Count and a three-argument Item method through
 * reflection, and wraps each non-null item in Name. Enumeration reads Count once and walks
 * positions 1 through Count.
 */
namespace CyraRen.LateBinding {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;

	public class Names: ExcelInteropLayerInterfaces.Names, IEnumerable<ExcelInteropLayerInterfaces.Name> {

		private object names;
		private Type namesType;

		public Names(object names) {
			this.names		= names;
			this.namesType	= names.GetType();
		}

		public int Count {
			get	{
				int count = (int)namesType.InvokeMember("Count", BindingFlags.GetProperty, null, names, null);
				return count;
			}
		}

		public ExcelInteropLayerInterfaces.Name Item(object index, object indexLocal, object refersTo) {

			// All three arguments are forwarded exactly as given, so callers pass Missing.Value
			// for any they omit.
			object retObj = namesType.InvokeMember("Item", BindingFlags.InvokeMethod, null, names, new object[]{index, indexLocal, refersTo});

			if (retObj != null) {
				return new Name(retObj);
			}

			return null;
		}

		#region IEnumerable<CyraRen.ExcelInteropLayerInterfaces.Name> Members

		IEnumerator<CyraRen.ExcelInteropLayerInterfaces.Name> IEnumerable<CyraRen.ExcelInteropLayerInterfaces.Name>.GetEnumerator() {

			int count = this.Count;

			for (int i = 1; i <= count; i++) {
				// Missing.Value marks indexLocal and refersTo as omitted, so only the position
				// selects the item. With a Count of 2, the loop asks for items 1 and 2.
				object missing = System.Reflection.Missing.Value;
				CyraRen.ExcelInteropLayerInterfaces.Name name = this.Item(i, missing, missing);
				yield return name;
			}
		}
		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator() {
			return ((IEnumerable<CyraRen.ExcelInteropLayerInterfaces.Name>)this).GetEnumerator();
		}

		#endregion
	}
}

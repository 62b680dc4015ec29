/*
 * Holds a late-bound hyperlink object and its runtime type, and no members read or change them.
 */
namespace CyraRen.LateBinding {
	using System;

	public class Hyperlink: CyraRen.ExcelInteropLayerInterfaces.Hyperlink {

		private object hyperlink;
		private Type hyperlinkType;

		public Hyperlink(object hyperlink) {
			this.hyperlink		= hyperlink;
			this.hyperlinkType	= hyperlink.GetType();
		}
		
	}
}

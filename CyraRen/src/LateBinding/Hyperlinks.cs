/*
 * Adds hyperlinks through a reflective call to the collection's Add method. The result is wrapped
 * in Hyperlink, or null is returned when the call returns null.
 */
namespace CyraRen.LateBinding {
	using System;
	using System.Reflection;

	public class Hyperlinks: ExcelInteropLayerInterfaces.Hyperlinks {

		private object hyperlinks;
		private Type hyperlinksType;

		public Hyperlinks(object hyperlinks) {
			this.hyperlinks		= hyperlinks;
			this.hyperlinksType	= hyperlinks.GetType();
		}

		public object Add(object anchor, string address, object subAddress, object screenTip, object textToDisplay) {

			Object actualAnchor = anchor;
			// Layer wrappers are swapped for their underlying object, so the late-bound call gets
			// the native anchor and not the wrapper.
			if (anchor is ExcelInteropLayerInterfaces.IExcelInteropLayerOptional) {
				ExcelInteropLayerInterfaces.IExcelInteropLayerOptional excelLayerObj = (ExcelInteropLayerInterfaces.IExcelInteropLayerOptional)anchor;
				actualAnchor = excelLayerObj.GetUnderlyingObject();
			}

			object retObj = null;
			try {
				retObj = hyperlinksType.InvokeMember("Add", BindingFlags.InvokeMethod, null, hyperlinks, new object[]{actualAnchor, address, subAddress, screenTip, textToDisplay});
			} catch (TargetInvocationException e) {
				// Rethrows the innermost exception, so callers see the target's own error instead
				// of the reflection wrapper.
				throw e.GetBaseException();
			}
			if (retObj != null) {
				return new Hyperlink(retObj);
			}
			
			return null;
		}
		
	}
}

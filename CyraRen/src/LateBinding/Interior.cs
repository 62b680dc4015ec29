/*
 * Forwards reads and writes of Color and ColorIndex to a late-bound object by name through
 * reflection. Values are passed as object, without conversion or checks.
 */
namespace CyraRen.LateBinding {
	using System;
	using System.Drawing;
	using System.Reflection;

	public class Interior: ExcelInteropLayerInterfaces.Interior {

		private object	interior;
		private Type	interiorType;

		public Interior(object interior) {
			this.interior		= interior;
			// The type is captured once for all property calls, and a null argument throws here.
			this.interiorType	= interior.GetType();
		}

		public object Color {
			get {
				object color = interiorType.InvokeMember("Color", BindingFlags.GetProperty, null, interior, null);
				return color;
			}
			set {
				interiorType.InvokeMember("Color", BindingFlags.SetProperty, null, interior, new object[]{value});
			}
		}

		public object ColorIndex {
			get {
				object colorIndex = interiorType.InvokeMember("ColorIndex", BindingFlags.GetProperty, null, interior, null);
				return colorIndex;
			}
			set {
				interiorType.InvokeMember("ColorIndex", BindingFlags.SetProperty, null, interior, new object[]{value});
			}
		}
	}
}

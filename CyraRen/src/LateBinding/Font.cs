/*
 * Forwards font property reads and writes to a late-bound object by name through reflection. Bold,
 * Name and Size can only be set. Color and ColorIndex pass values through as object in both
 * directions, without conversion.
 */
namespace CyraRen.LateBinding {
	using System;
	using System.Drawing;
	using System.Reflection;

	public class Font: CyraRen.ExcelInteropLayerInterfaces.Font {
		
		private object	font		= null;
		private Type	fontType	= null;

		public Font(object font) {
			this.font		= font;
			// The runtime type is captured once here and reused by every property, and a null font
			// throws at this call.
			this.fontType	= font.GetType();
		}

		public bool Bold {
			set {
				fontType.InvokeMember("Bold", BindingFlags.SetProperty, null, font, new object[]{value});
			}
		}

		public object Color {
			get {
				object color = fontType.InvokeMember("Color", BindingFlags.GetProperty, null, font, null);
				return color;
			}
			set {
				fontType.InvokeMember("Color", BindingFlags.SetProperty, null, font, new object[]{value});
			}
		}

		public object ColorIndex {
			get {
				object colorIndex = fontType.InvokeMember("ColorIndex", BindingFlags.GetProperty, null, font, null);
				return colorIndex;
			}
			set {
				fontType.InvokeMember("ColorIndex", BindingFlags.SetProperty, null, font, new object[]{value});
			}
		}

		public string Name {
			set {
				fontType.InvokeMember("Name", BindingFlags.SetProperty, null, font, new object[]{value});
			}
		}

		public int Size {
			set {
				fontType.InvokeMember("Size", BindingFlags.SetProperty, null, font, new object[]{value});
			}
		}
	}
}

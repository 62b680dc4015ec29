/*
 * Sets page layout properties on a late-bound object by name through reflection. Every property
 * here is write-only, and nothing is read back.
 */
namespace CyraRen.LateBinding {
	using System;
	using System.Reflection;

	public class PageSetup: ExcelInteropLayerInterfaces.PageSetup {

		private object pageSetup;
		private Type pageSetupType;

		public PageSetup(object pageSetup) {
			this.pageSetup		= pageSetup;
			// A null argument throws here at GetType.
			this.pageSetupType	= pageSetup.GetType();
		}

		public object FitToPagesTall {
			set {
				pageSetupType.InvokeMember("FitToPagesTall", BindingFlags.SetProperty, null, pageSetup, new object[]{value});
			}
		}

		public object FitToPagesWide {
			set {
				pageSetupType.InvokeMember("FitToPagesWide", BindingFlags.SetProperty, null, pageSetup, new object[]{value});
			}
		}

		public ExcelInteropLayerInterfaces.XlPageOrientation Orientation {
			set {
				// Orientation is the only typed setter here, while the others take object and pass
				// any value through unchanged.
				pageSetupType.InvokeMember("Orientation", BindingFlags.SetProperty, null, pageSetup, new object[]{value});
			}
		}

		public object Zoom {
			set {
				pageSetupType.InvokeMember("Zoom", BindingFlags.SetProperty, null, pageSetup, new object[]{value});
			}
		}
	}
}

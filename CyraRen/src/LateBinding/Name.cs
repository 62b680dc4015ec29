/*
 * Reads Name and RefersToR1C1 from a late-bound object through reflection. The name is exposed
 * through a get_Name method rather than a property.
 */
namespace CyraRen.LateBinding {
	using System;
	using System.Reflection;

	public class Name: ExcelInteropLayerInterfaces.Name {

		private object nameObj;
		private Type nameType;

		public Name(object name) {
			this.nameObj	= name;
			this.nameType	= name.GetType();
		}

		public string get_Name() {
			// The cast throws if the property returns anything other than a string or null.
			string name = (string)nameType.InvokeMember("Name", BindingFlags.GetProperty, null, nameObj, null);
			return name;
		}

		public object RefersToR1C1 {
			get {
				object referToR1C1Object = nameType.InvokeMember("RefersToR1C1", BindingFlags.GetProperty, null, nameObj, null);
				return referToR1C1Object;
			}
		}
		
	}
}

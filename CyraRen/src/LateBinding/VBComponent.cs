/*
 * Wraps a late-bound VBA component object and reaches its CodeModule, Name and Type through
 * reflection on the object's runtime type, so no compile-time interop reference is needed. Each
 * property call goes to the underlying object when it is read or written, and only the runtime
 * Type is kept.
 */
using System;

namespace CyraRen.LateBinding
{
    public class VBComponent : CyraRen.ExcelInteropLayerInterfaces.VBComponent
    {
        private object vbcomponent;
        private Type vbcomponentType;

        public VBComponent(object vbcomponent)
        {
            this.vbcomponent = vbcomponent;
            // Captured once so every InvokeMember call below reuses it; a null argument throws
            // here.
            vbcomponentType = vbcomponent.GetType();
        }

        public CyraRen.ExcelInteropLayerInterfaces.CodeModule CodeModule
        {
            get
            {
                object codeModule = vbcomponentType.InvokeMember("CodeModule",
                    System.Reflection.BindingFlags.GetProperty,
                        null, vbcomponent, null);
                // A null result stays null rather than being wrapped.
                if (codeModule != null)
                {
                    return new LateBinding.CodeModule(codeModule);
                }
                return null;
            }
        }

        public string Name
        {
            get
            {
                return (string)vbcomponentType.InvokeMember("Name",
                    System.Reflection.BindingFlags.GetProperty,
                        null, vbcomponent, null);
            }
            set
            {
                vbcomponentType.InvokeMember("Name",
                    System.Reflection.BindingFlags.SetProperty,
                        null, vbcomponent, new object[] { value });
            }
        }

        public CyraRen.ExcelInteropLayerInterfaces.vbext_ComponentType Type
        {
            get 
            {
                object type = vbcomponentType.InvokeMember("Type",
                    System.Reflection.BindingFlags.GetProperty,
                        null, vbcomponent, null);
                // The boxed result is unboxed straight to the enum, so it must be a value of the
                // enum's underlying type or an InvalidCastException follows.
                return (CyraRen.ExcelInteropLayerInterfaces.vbext_ComponentType)type;
            }
        }
    }
}

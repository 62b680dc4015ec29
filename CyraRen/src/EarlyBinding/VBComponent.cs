/*
 * Wraps an early-bound VBE component, exposing its code module, its name for reading and renaming,
 * and its component type converted into the layer's own enum.
 */
using System;
using Microsoft.Vbe.Interop;
using CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class VBComponent : ExcelInteropLayerInterfaces.VBComponent
    {
        Microsoft.Vbe.Interop.VBComponent vbcomponent;
        public VBComponent(Microsoft.Vbe.Interop.VBComponent vbcomponent)
        {
            this.vbcomponent = vbcomponent;
        }

        public ExcelInteropLayerInterfaces.CodeModule CodeModule
        {
            get 
            {
                Microsoft.Vbe.Interop.CodeModule codeModule = vbcomponent.CodeModule;
                // A component with no code module gives null instead of a wrapper.
                return (codeModule == null) ? null : new CodeModule(codeModule);
            }
        }

        public string Name
        {
            get
            {
                return vbcomponent.Name;
            }
            set
            {
                // The new name is written straight to the VBE component.
                vbcomponent.Name = value;
            }
        }

        public ExcelInteropLayerInterfaces.vbext_ComponentType Type
        {
            // The cast keeps the numeric value, so the layer's enum must use the same numbers as
            // the VBE enum for each component type.
            get { return (ExcelInteropLayerInterfaces.vbext_ComponentType)vbcomponent.Type; }
        }      
    }
}

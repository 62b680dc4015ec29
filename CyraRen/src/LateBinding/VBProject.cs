/*
 * Late-bound wrapper around a VBA project that hands out its component collection as a
 * VBComponents wrapper, found by reflection on the project's runtime type.
 */
using System;
using System.Reflection;

namespace CyraRen.LateBinding
{
    public class VBProject : CyraRen.ExcelInteropLayerInterfaces.VBProject
    {
        private object vbproject;
        private Type vbprojectType;

        public VBProject(object vbproject)
        {
            this.vbproject = vbproject;
            vbprojectType = vbproject.GetType();
        }

        public CyraRen.ExcelInteropLayerInterfaces.VBComponents VBComponents
        {
            get
            {
                    try
                    {
                        object vbcomponents = vbprojectType.InvokeMember("VBComponents",
                            System.Reflection.BindingFlags.GetProperty,
                                null, vbproject, null);
                        return (vbcomponents == null)
                            ? null : new VBComponents(vbcomponents);
                    }
                    catch (TargetInvocationException)
                    {
                        // A failure raised inside the VBComponents getter arrives wrapped in
                        // TargetInvocationException and is reported as null, the same as an absent
                        // collection, so callers must test for null.
                        return null;
                    }
            }
        }
    }
}

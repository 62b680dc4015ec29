/*
 * Wraps an early-bound VBE project and exposes its components, turning any COM failure while
 * reading them into a null result.
 */
using Microsoft.Vbe.Interop;
using CyraRen.ExcelInteropLayerInterfaces;
using System.Runtime.InteropServices;

namespace CyraRen.EarlyBinding
{
    public class VBProject : ExcelInteropLayerInterfaces.VBProject
    {
        Microsoft.Vbe.Interop.VBProject vbproject;

        public VBProject(Microsoft.Vbe.Interop.VBProject vbproject)
        {
            this.vbproject = vbproject;
        }

        public ExcelInteropLayerInterfaces.VBComponents VBComponents
        {
            get 
            {
                try
                {
                    // Reading VBComponents can raise COMException, which is caught below so
                    // callers only ever see a wrapper or null.
                    Microsoft.Vbe.Interop.VBComponents vbcomponents = vbproject.VBComponents;
                    return (vbcomponents == null) ? null : new VBComponents(vbcomponents);
                }
                catch (COMException)
                {
                    // Callers cannot distinguish a refused read from a missing collection; both
                    // arrive as null.
                    return null;
                }
            }
        }     
    }
}

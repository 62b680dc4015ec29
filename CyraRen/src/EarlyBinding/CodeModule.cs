/*
 * Wraps an early-bound VBE code module behind the layer's CodeModule interface, forwarding the
 * line count and text reads straight to the COM object without caching.
 */
using Microsoft.Vbe.Interop;
using CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class CodeModule : ExcelInteropLayerInterfaces.CodeModule
    {
        Microsoft.Vbe.Interop.CodeModule codeModule;

        public CodeModule(Microsoft.Vbe.Interop.CodeModule codeModule)
        {
            this.codeModule = codeModule;
        }

        public int CountOfLines
        {
            get
            {
                return codeModule.CountOfLines;
            }
        }

        public string Lines(int startLine, int count)
        {
            // get_Lines is the indexed Lines property; count lines are joined into one string
            // starting at startLine, which VBE numbers from 1.
            return codeModule.get_Lines(startLine, count);
        }
    }    
}

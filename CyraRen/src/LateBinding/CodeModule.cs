/*
 * Wraps a late-bound VBE code module, reading its line count and a block of lines by name through
 * reflection.
 */
using System;
using CyraRen.ExcelInteropLayerInterfaces;
using System.Reflection;

namespace CyraRen.LateBinding
{
    public class CodeModule : ExcelInteropLayerInterfaces.CodeModule
    {
        object codeModule;
        Type codeModuleType;

        public CodeModule(object codeModule)
        {
            this.codeModule = codeModule;
            // The runtime type is looked up once here and reused by both members.
            codeModuleType = codeModule.GetType();
        }

        public int CountOfLines
        {
            get
            {
                return (int)codeModuleType.InvokeMember("CountOfLines", BindingFlags.GetProperty, null, codeModule, null);
            }
        }

        public string Lines(int startLine, int count)
        {
            // Lines is a parameterized property, so it is read with GetProperty and the start line
            // and count as index arguments; both are 1-based VBE values.
            return (string)codeModuleType.InvokeMember("Lines", BindingFlags.GetProperty, null, codeModule, new object[] { startLine, count });
        }
    }
}

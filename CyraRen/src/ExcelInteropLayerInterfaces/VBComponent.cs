/*
 * Describes a code component by three members: a name that can be changed, a read-only kind taken
 * from the local enum declared below, and its code module.
 */
using System;
using Microsoft.Office.Interop.Excel;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface VBComponent
    {
        string Name { get; set; }
        vbext_ComponentType Type { get;}
        CodeModule CodeModule { get; }
    }

    public enum vbext_ComponentType
    {
        vbext_ct_StdModule = 1,
        vbext_ct_ClassModule = 2,
        vbext_ct_MSForm = 3,
        vbext_ct_ActiveXDesigner = 11,
        vbext_ct_Document = 100
    }
}

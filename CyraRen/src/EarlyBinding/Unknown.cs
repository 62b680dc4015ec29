/*
 * Holds an arbitrary object, kept in a private field, under the Unknown interface.
 */
using Excel = Microsoft.Office.Interop.Excel;
using IFace = CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Unknown : IFace.Unknown
    {
        private object obj;

        public Unknown(object obj)
        {
            this.obj = obj;
        }
    }
}

/*
 * Adds hyperlinks to an early-bound Excel Hyperlinks collection, first unwrapping an anchor that
 * belongs to this layer so Excel receives the raw interop object it expects, then wrapping the
 * result.
 */
using Microsoft.Office.Interop.Excel;
using CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Hyperlinks : ExcelInteropLayerInterfaces.Hyperlinks
    {
        Microsoft.Office.Interop.Excel.Hyperlinks hyperlinks;

        public Hyperlinks(Microsoft.Office.Interop.Excel.Hyperlinks hyperlinks)
        {
            this.hyperlinks = hyperlinks;
        }

        public object Add(object anchor, string address, object subAddress, object screenTip, object textToDisplay)
        {
            object obj;
            IExcelInteropLayerOptional optionalObject;
            // An anchor wrapped by this layer must be unwrapped, since Excel cannot accept the
            // wrapper; any other anchor is passed as it came.
            if (anchor is IExcelInteropLayerOptional)
            {
                optionalObject = (IExcelInteropLayerOptional)anchor;
                obj = optionalObject.GetUnderlyingObject();
            }
            else
            {
                obj = anchor;
            }
            object hyperlink = hyperlinks.Add(obj, address, subAddress, screenTip, textToDisplay);
            // Add returns object, so the result is cast to the interop Hyperlink before wrapping;
            // null passes through as null.
            return (hyperlink == null) ? null : new Hyperlink((Microsoft.Office.Interop.Excel.Hyperlink)hyperlink);
        }
    }
}

/*
 * Adds a hyperlink, with an anchor, address and optional display arguments.
 */
namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Hyperlinks
    {
        object Add(object anchor, string address, object subAddress, object screenTip, object textToDisplay);
    }
}

/*
 * Gives a cell comment's parent and text, using Excel-style optional arguments.
 */
namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Comment
    {
        object Parent { get; }
        string Text(object text, object start, object overwrite);
    }
}

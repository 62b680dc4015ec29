/*
 * Font settings; only Color and ColorIndex can be read back.
 */
namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Font
    {
        bool Bold { set; }
        object Color { get; set; }
        object ColorIndex { get; set; }
        string Name { set; }
        int Size { set; }
    }
}

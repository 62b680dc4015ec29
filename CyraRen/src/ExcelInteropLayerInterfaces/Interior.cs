/*
 * Interior colour and colour index, both passed as untyped values.
 */
namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Interior
    {
        object Color { get; set; }
        object ColorIndex { get; set; }
    }
}

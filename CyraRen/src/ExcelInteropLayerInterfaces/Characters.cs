/*
 * Text run with its character count, font and editable text.
 */
namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Characters
    {
        int Count { get; }
        Font Font { get; }
        string Text { get; set; }
    }
}

/*
 * Gives the line count and text of a code module by line span.
 */
namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface CodeModule
    {
        int CountOfLines { get; }
        string Lines(int startLine, int count);
    }
}

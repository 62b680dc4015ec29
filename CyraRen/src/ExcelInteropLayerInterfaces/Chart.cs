/*
 * Read-only chart name, protection flag and sheet visibility.
 */
namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Chart
    {
        string Name { get; }
        bool ProtectContents { get; }
        XlSheetVisibility Visible { get; }
    }
}

/*
 * Write-only page setup: page fitting, orientation and zoom.
 */
namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface PageSetup
    {
        object FitToPagesTall { set; }
        object FitToPagesWide { set; }
        XlPageOrientation Orientation { set; }
        object Zoom { set; }
    }
}

namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Hyperlink
    {
    }
}

/*
 * Horizontal alignment values that mirror Excel's numeric alignment constants.
 */
namespace CyraRen.ExcelInteropLayerInterfaces
{
    public enum Constants
    {
        xlLeft = -4131,
        xlRight = -4152,
        xlJustify = -4130,
    }
}

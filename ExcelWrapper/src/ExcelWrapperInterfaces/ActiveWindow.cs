/*
 * Wrapper view of Excel's active window, exposing only a write-only gridline display switch.
 */
namespace ExcelWrapperInterfaces
{
    public interface ActiveWindow
    {
        bool DisplayGridlines
        {
            set;

        }
    }

}

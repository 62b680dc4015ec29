/*
 * Page orientations for PageSetup.Orientation: portrait is 1 and landscape is 2.
 */
namespace ExcelWrapperInterfaces
{
    public enum XlPageOrientation
    {
        xlLandscape = 2,
        xlPortrait = 1
    }

}

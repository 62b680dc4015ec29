namespace Microsoft.Office.Interop.Excel
{
    public enum XlPageOrientation
    {
        xlLandscape = 2,
        xlPortrait = 1
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public interface Chart
    {
        string Name { get; }
        bool ProtectContents { get; }
        XlSheetVisibility Visible { get; }
    }
}

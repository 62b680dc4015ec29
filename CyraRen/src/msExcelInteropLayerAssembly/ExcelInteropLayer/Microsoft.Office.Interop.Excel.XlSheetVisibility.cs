namespace Microsoft.Office.Interop.Excel
{
    public enum XlSheetVisibility
    {
        xlSheetHidden = 0,
        xlSheetVeryHidden = 2,
        xlSheetVisible = -1
    }
}

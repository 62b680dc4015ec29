namespace Microsoft.Office.Interop.Excel
{
    public interface _Worksheet
    {
        Application Application { get; }
        bool AutoFilterMode { get; }
        Range Cells { get; }
        Range Columns { get; }
        Comments Comments { get; }
        bool FilterMode { get; }
        Hyperlinks Hyperlinks { get; }
        string Name { get; set; }
        Names Names { get; }
        PageSetup PageSetup { get; }
        bool ProtectContents { get; }
        Range Rows { get; }
        double StandardHeight { get; }
        XlSheetVisibility Visible { get; set; }
        void Activate();
        void ClearArrows();
        void Delete();
        Range get_Range(object Cell1, object Cell2);
        void ShowAllData();
        void Unprotect(object Password);
    }
}

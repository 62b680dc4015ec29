namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        Window ActiveWindow { get; }
        Workbook ActiveWorkbook { get; }
        bool AskToUpdateLinks { get; set; }
        XlCalculation Calculation { get; set; }
        bool DisplayAlerts { get; set; }
        bool EnableEvents { get; set; }
        XlReferenceStyle ReferenceStyle { get; set; }
        bool ScreenUpdating { get; set; }
        bool UserControl { get; set; }
        string Version { get; }
        bool Visible { get; set; }
        Windows Windows { get; }
        Workbooks Workbooks { get; }
        void Quit();
    }
}

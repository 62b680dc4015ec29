namespace Microsoft.Office.Interop.Excel
{
    public interface _Workbook
    {
        Application Application { get; }
        bool Excel8CompatibilityMode { get; }
        string Name { get; }
        Names Names { get; }
        bool Saved { set; }
        Sheets Sheets { get; }
        Microsoft.Vbe.Interop.VBProject VBProject { get; }
        Sheets Worksheets { get; }
        void Activate();
        void Close(object SaveChanges, object Filename, object RouteWorkbook);
        void set_Colors(object Index, object RHS);
    }
}

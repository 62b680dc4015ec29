namespace Microsoft.Office.Interop.Excel
{
    public interface Workbooks
    {
        int Count { get; }
        Workbook this[object Index] { get; }
        Workbook Add(object Template);
    }
}

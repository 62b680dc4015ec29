namespace Microsoft.Office.Interop.Excel
{
    public interface Workbook : _Workbook
    {
    }
}

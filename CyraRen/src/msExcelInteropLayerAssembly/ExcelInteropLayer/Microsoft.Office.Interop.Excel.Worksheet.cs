namespace Microsoft.Office.Interop.Excel
{
    public interface Worksheet : _Worksheet
    {
    }
}

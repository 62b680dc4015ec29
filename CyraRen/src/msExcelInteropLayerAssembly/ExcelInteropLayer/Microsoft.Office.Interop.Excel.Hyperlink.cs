namespace Microsoft.Office.Interop.Excel
{
    public interface Hyperlink
    {
    }
}

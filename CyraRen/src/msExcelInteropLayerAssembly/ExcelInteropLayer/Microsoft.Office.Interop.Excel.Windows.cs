namespace Microsoft.Office.Interop.Excel
{
    public interface Windows
    {
        int Count { get; }
        Window this[object Index] { get; }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public interface Sheets
    {
        int Count { get; }
        object this[object Index] { get; }
        object Add(object Before, object After, object Count, object Type);
    }
}

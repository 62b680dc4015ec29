namespace Microsoft.Office.Interop.Excel
{
    public interface Window
    {
        bool DisplayGridlines { set; }
        bool Visible { get; set; }
    }
}

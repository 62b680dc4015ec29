namespace Microsoft.Vbe.Interop
{
    public interface CodeModule
    {
        int CountOfLines { get; }
        string get_Lines(int StartLine, int Count);
    }
}

namespace Microsoft.Vbe.Interop
{
    public interface VBComponents
    {
        int Count { get; }
        VBComponent Item(object index);
    }
}

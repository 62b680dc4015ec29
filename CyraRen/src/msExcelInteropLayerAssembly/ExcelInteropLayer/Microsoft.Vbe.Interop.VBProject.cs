namespace Microsoft.Vbe.Interop
{
    public interface VBProject
    {
        VBComponents VBComponents { get; }
    }
}

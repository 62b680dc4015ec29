namespace Microsoft.Vbe.Interop
{
    public interface VBComponent
    {
        CodeModule CodeModule { get; }
        string Name { get; set; }
        vbext_ComponentType Type { get; }
    }
}

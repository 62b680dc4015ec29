namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Unknown
    {
    }
}

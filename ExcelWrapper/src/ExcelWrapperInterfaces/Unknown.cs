namespace ExcelWrapperInterfaces
{
    public interface Unknown
    {
    }
}

/*
 * Defined name, giving its name text and its R1C1 reference.
 */
namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface Name
    {
        string get_Name();
        object RefersToR1C1 { get; }
    }
}

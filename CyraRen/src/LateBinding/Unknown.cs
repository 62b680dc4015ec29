/*
 * Holds an arbitrary late-bound object behind the Unknown interface without exposing any members.
 */
namespace CyraRen.LateBinding
{
    public class Unknown : CyraRen.ExcelInteropLayerInterfaces.Unknown
    {
        private object unknown;

        public Unknown(object unknown)
        {
            this.unknown = unknown;
        }

    }
}

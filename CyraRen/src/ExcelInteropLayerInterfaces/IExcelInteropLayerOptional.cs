namespace CyraRen.ExcelInteropLayerInterfaces
{
    public interface IExcelInteropLayerOptional
    {
        /// <summary>
        /// Gets the underlying "native" object.
        /// </summary>
        object GetUnderlyingObject();
    }
}

namespace CyraRen
{
    using CyraRen.ExcelInteropLayerInterfaces;

    public class Factory
    {
        private Factory()
        { }

        public static Application GetApplicationInstance(object xl)
        {
            Application applicationInstance;
            int version = Utility.GetExcelMajorVersion(xl);
            if (version < 9)
            {
                throw new ExcelInteropLayerException("Versions before 2000 are not supported.");
            }
            if (version == 15)
            {
                applicationInstance = new EarlyBinding.Application(xl);
            }
            else
            {
                applicationInstance = new LateBinding.Application(xl);
            }
            return applicationInstance;
        }
    }
}

/*
 * Chooses the Application implementation for a live Excel object from its major version, which it
 * reads through Utility. Versions below the 2000 constant are rejected with an
 * ExcelInteropLayerException. Only an exact match with the 2013 constant gets the early-bound
 * wrapper, and every other accepted version gets the late-bound one.
 */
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
            // A Version value that is not a string yields -1 here, and the result is compared as
            // it stands against the version constants.
            int version = Utility.GetExcelMajorVersion(xl);
            if (version < Constants.EXCEL_2000_MAJOR_VERSION)
            {
                throw new ExcelInteropLayerException("Versions before 2000 are not supported.");
            }
            // An exact equality test, so any version after the 2013 constant also falls through to
            // late binding.
            if (version == Constants.EXCEL_2013_MAJOR_VERSION)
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

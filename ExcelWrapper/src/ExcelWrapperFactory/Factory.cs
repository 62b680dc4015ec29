/*
 * Chooses which wrapper implementation drives a running Excel instance, based on the major version
 * read from it through late binding.
 */
namespace ExcelWrapperFactory
{
    using System;
    using ExcelLate;
    using ExcelWrapperInterfaces;
    using ExcelWrapper;
    public class Factory
    {
        private Factory()
        {
        }
        public static ExcelWrapperInterfaces.Application GetApplicationInstance(Object xl)
        {
            ExcelWrapperInterfaces.Application app = null;
            int excelMajorVersion = Utility.GetExcelMajorVersion(xl);
            // A result of -1, returned when Version isn't a string, is below 8, so it throws here
            // too.
            if (excelMajorVersion < ExcelWrapper.Constants.EXCEL_97_MAJOR_VERSION)
            {
                throw new ExcelWrapperInterfaces.ExcelWrapperException("Versions of Excel prior to 97 are not supported.");
            }
            // Only major version 11 gets the ExcelLate wrapper; 8, 9, 10 and anything above 11
            // fall to ExcelEarly, so "12.0" gives 12 and an ExcelEarly.Application.
            if (excelMajorVersion == ExcelWrapper.Constants.EXCEL_2003_MAJOR_VERSION)
            {
                app = new ExcelLate.Application(xl);
            }
            else
            {
                app = new ExcelEarly.Application(xl);
            }

            return app;
        }

    }

}

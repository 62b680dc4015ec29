/*
 * Holds the Excel major version numbers that the factory compares against; the private constructor
 * stops anyone making an instance.
 */
namespace ExcelWrapper
{
    public class Constants
    {
        private Constants()
        {
        }

        public const int EXCEL_2003_MAJOR_VERSION = 11;
        public const int EXCEL_2002_MAJOR_VERSION = 10;
        public const int EXCEL_2000_MAJOR_VERSION = 9;
        public const int EXCEL_97_MAJOR_VERSION = 8;
    }
}

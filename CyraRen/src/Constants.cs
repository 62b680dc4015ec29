namespace CyraRen
{
    public class Constants
    {
        public const int EXCEL_2013_MAJOR_VERSION = 15;
        public const int EXCEL_2010_MAJOR_VERSION = 14;
        public const int EXCEL_2007_MAJOR_VERSION = 12;
        public const int EXCEL_2003_MAJOR_VERSION = 11;
        public const int EXCEL_2002_MAJOR_VERSION = 10;
        public const int EXCEL_2000_MAJOR_VERSION = 9;
        
        /// <summary>
        /// Gets the legacy file extension.
        /// </summary>
        /// <value>.xls</value>
        public const string LEGACY_WORKBOOK_FILE_EXTENSION = ".xls";

        /// <summary>
        /// Gets the 2007 file extension.
        /// </summary>
        /// <value>.xlsx</value>
        public const string WORKBOOK_FILE_EXTENSION = ".xlsx";

        /// <summary>
        /// Gets the macro enabled workbook file extension.
        /// </summary>
        /// <value>.xlsm</value>
        public const string MACRO_ENABLED_WORKBOOK_FILE_EXTENSION = ".xlsm";

        /// <summary>
        /// Gets the binary workbook file extension.
        /// </summary>
        /// <value>.xlsb</value>
        public const string BINARY_WORKBOOK_FILE_EXTENSION = ".xlsb"; 

        /// <summary>
        /// Gets the error setting range value.
        /// </summary>
        /// <value>Error: Bad characters.</value>
        public const string ERROR_SETTING_RANGE_VALUE = "Error: Bad characters.";

        private Constants()
        {

        }        
    }
}

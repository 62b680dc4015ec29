// ExcelWrapper example: opens the workbook named on the command line through the Excel stand-in and prints each sheet's used cells.
using System;
using System.IO;
using System.Reflection;
using ExcelWrapperInterfaces;

namespace ExcelWrapperExample
{
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: ExcelWrapperExample <workbook>");
                return 2;
            }
            Application app = ExcelWrapperFactory.Factory.GetApplicationInstance(new ExcelStandIn.Application());
            Workbook book;
            try
            {
                book = app.Workbooks.Add(Path.GetFullPath(args[0]));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.GetBaseException().Message);
                return 1;
            }
            foreach (object item in book.Worksheets)
            {
                Worksheet sheet = item as Worksheet;
                if (sheet == null)
                {
                    continue;
                }
                Console.WriteLine(sheet.Name);
                Range last = sheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell, Missing.Value);
                Range used = sheet.get_Range("A1", last.get_Address(false, false, XlReferenceStyle.xlA1, Missing.Value, Missing.Value));
                for (int row = 1; row <= used.Rows.Count; row++)
                {
                    for (int column = 1; column <= used.Columns.Count; column++)
                    {
                        Range cell = (Range)used.get_Item(row, column);
                        object value = cell.get_Value(Missing.Value);
                        if (value != null)
                        {
                            string address = cell.get_Address(false, false, XlReferenceStyle.xlA1, Missing.Value, Missing.Value);
                            Console.WriteLine("  " + address + "\t" + value);
                        }
                    }
                }
            }
            book.Close(false, Missing.Value, Missing.Value);
            app.Quit();
            return 0;
        }
    }
}

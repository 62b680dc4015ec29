using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ClosedXML.Excel;
using CyraRen.ExcelInteropLayerInterfaces;
using Xunit;
using Wrapper = ExcelWrapperInterfaces;

namespace PelsaRix.Tests
{
    // The wrappers (CyraRen, ExcelWrapper) on the Excel stand-in; its version picks the binding. Tests of one class run one at a time.
    public class ExcelStandInTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ExcelStandInTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        // A1 and A2 as given, A3 = A1*3.
        private string WriteBook(string name, object a1, object a2)
        {
            string path = Path.Combine(folder, name);
            using (XLWorkbook book = new XLWorkbook())
            {
                IXLWorksheet sheet = book.AddWorksheet("Data");
                sheet.Cell("A1").Value = a1;
                sheet.Cell("A2").Value = a2;
                sheet.Cell("A3").FormulaA1 = "A1*3";
                book.SaveAs(path);
            }
            return path;
        }

        // A path whose folder is a plain file: no workbook can be saved there
        private string Unwritable()
        {
            string file = Path.Combine(folder, "plain.txt");
            File.WriteAllText(file, "");
            return Path.Combine(file, "saved.xlsx");
        }

        private static object NewExcel(string version)
        {
            string old = Environment.GetEnvironmentVariable("EXCEL_STANDIN_VERSION");
            Environment.SetEnvironmentVariable("EXCEL_STANDIN_VERSION", version);
            try
            {
                return new ExcelStandIn.Application();
            }
            finally
            {
                Environment.SetEnvironmentVariable("EXCEL_STANDIN_VERSION", old);
            }
        }

        [Theory]
        [InlineData("15.0", typeof(CyraRen.EarlyBinding.Application))]
        [InlineData("16.0", typeof(CyraRen.LateBinding.Application))]
        public void CyraRenComparesTwoWorkbooksIntoAColouredReport(string version, Type binding)
        {
            Application excel = CyraRen.Factory.GetApplicationInstance(NewExcel(version));
            Assert.IsType(binding, excel);
            Worksheet first = (Worksheet)excel.Workbooks.Add(WriteBook("first.xlsx", 1.5, "same")).Worksheets.get_Item(1);
            Worksheet second = (Worksheet)excel.Workbooks.Add(WriteBook("second.xlsx", 2.5, "same")).Worksheets.get_Item(1);

            object[,] left = (object[,])first.get_Range("A1:A3", Missing.Value).get_Value(Missing.Value);
            object[,] right = (object[,])second.get_Range("A1", "A3").get_Value(Missing.Value);
            Assert.Equal(new object[] { 1.5, "same", 4.5 }, new[] { left[1, 1], left[2, 1], left[3, 1] });
            Assert.Equal("=A1*3", second.get_Range("A3", Missing.Value).Formula);
            Assert.Equal("=R[-2]C*3", second.get_Range("A3", Missing.Value).FormulaR1C1);
            List<string> differences = new List<string>();
            for (int row = 1; row <= 3; row++)
            {
                if (!Equals(left[row, 1], right[row, 1]))
                {
                    differences.Add("A" + row + ": " + left[row, 1] + " vs " + right[row, 1]);
                }
            }

            Workbook report = excel.Workbooks.Add(XlSheetType.xlWorksheet);
            Range cell = ((Worksheet)report.Worksheets.get_Item(1)).get_Range("B2", Missing.Value);
            cell.Value2 = string.Join("; ", differences);
            cell.Interior.Color = 255;
            string path = Path.Combine(folder, "report.xlsx");
            report.SaveAsRespectingFileExtension(path);
            Assert.ThrowsAny<IOException>(() => report.SaveAs(Unwritable()));
            Assert.ThrowsAny<IOException>(() => report.SaveAsRespectingFileExtension(Unwritable()));
            excel.Quit();

            using (XLWorkbook saved = new XLWorkbook(path))
            {
                IXLCell written = saved.Worksheet(1).Cell("B2");
                Assert.Equal("A1: 1.5 vs 2.5; A3: 4.5 vs 7.5", written.GetString());
                Assert.Equal(XLColor.FromArgb(255, 0, 0), written.Style.Fill.BackgroundColor);
            }
        }

        [Theory]
        [InlineData("11.0")]
        [InlineData("16.0")]
        public void ExcelWrapperReadsTheUsedCells(string version)
        {
            Wrapper.Application excel = ExcelWrapperFactory.Factory.GetApplicationInstance(NewExcel(version));
            Wrapper.Workbook book = excel.Workbooks.Add(WriteBook("book.xlsx", 2, "text"));
            Wrapper.Worksheet sheet = (Wrapper.Worksheet)book.Worksheets.get_Item(1);

            Wrapper.Range last = sheet.Cells.SpecialCells(Wrapper.XlCellType.xlCellTypeLastCell, Missing.Value);
            string address = last.get_Address(false, false, Wrapper.XlReferenceStyle.xlA1, Missing.Value, Missing.Value);
            object[,] values = (object[,])sheet.get_Range("A1", address).get_Value(Missing.Value);

            Assert.Equal("A3", address);
            Assert.Equal(new object[] { 2.0, "text", 6.0 }, new[] { values[1, 1], values[2, 1], values[3, 1] });
            Assert.ThrowsAny<IOException>(() => book.SaveAs(Unwritable()));
            excel.Quit();
        }
    }
}

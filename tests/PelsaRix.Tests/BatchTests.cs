using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;
using Xunit;

namespace PelsaRix.Tests
{
    // PelsaRix.exe /inbook1 /inbook2 /report on the Excel stand-in, each run a fresh install.
    public class BatchTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public BatchTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        // A workbook with the given sheets; each cell text is a value, or a formula when it starts with "=".
        public static string WriteBook(string path, params KeyValuePair<string, string[,]>[] sheets)
        {
            using (XLWorkbook book = new XLWorkbook())
            {
                foreach (KeyValuePair<string, string[,]> sheet in sheets)
                {
                    IXLWorksheet worksheet = book.AddWorksheet(sheet.Key);
                    for (int row = 0; row < sheet.Value.GetLength(0); row++)
                    {
                        for (int column = 0; column < sheet.Value.GetLength(1); column++)
                        {
                            string text = sheet.Value[row, column];
                            double number;
                            if (text.Length == 0)
                                continue;
                            if (text.StartsWith("="))
                                worksheet.Cell(row + 1, column + 1).FormulaA1 = text.Substring(1);
                            else if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                                worksheet.Cell(row + 1, column + 1).Value = number;
                            else
                                worksheet.Cell(row + 1, column + 1).Value = text;
                        }
                    }
                }
                book.SaveAs(path);
            }
            return path;
        }

        public static KeyValuePair<string, string[,]> Sheet(string name, string[,] cells)
        {
            return new KeyValuePair<string, string[,]>(name, cells);
        }

        // Each used cell of a report sheet as "A1=text" (formulas with their "=")
        public static List<string> ReadSheet(string path, string sheet)
        {
            List<string> cells = new List<string>();
            using (XLWorkbook book = new XLWorkbook(path))
            {
                foreach (IXLCell cell in book.Worksheet(sheet).CellsUsed())
                {
                    cells.Add(cell.Address + "=" + (cell.HasFormula ? "=" + cell.FormulaA1 : cell.GetString()));
                }
            }
            return cells;
        }

        private int Compare(string first, string second, string options)
        {
            return TestPrograms.RunPelsaRix("/inbook1:\"" + first + "\" /inbook2:\"" + second + "\" /report:\"" +
                Path.Combine(folder, "report.xlsx") + "\" " + options, folder);
        }

        [Fact]
        public void ComparesTwoWorkbooksAndSavesTheReport()
        {
            string first = WriteBook(Path.Combine(folder, "first.xlsx"),
                Sheet("Data", new[,] { { "Name", "Qty" }, { "apple", "3" }, { "pear", "5" }, { "", "=SUM(B2:B3)" } }),
                Sheet("Extra", new[,] { { "only here" } }));
            string second = WriteBook(Path.Combine(folder, "second.xlsx"),
                Sheet("Data", new[,] { { "Name", "Qty" }, { "apple", "4" }, { "pear", "5" }, { "", "=B2+B3" } }));

            Assert.Equal(-4, Compare(first, second, ""));  // WorkbookComparer: a sheet is only in one workbook

            List<string> summary = ReadSheet(Path.Combine(folder, "report.xlsx"), "Summary");
            Assert.Contains("A5=Extra", summary);
            Assert.Contains("A7=Data", summary);
            Assert.Contains("C7=2", summary);  // two differing cells on the pair of "Data" sheets
            List<string> pair = ReadSheet(Path.Combine(folder, "report.xlsx"), "Data");
            Assert.Contains("A14=$B$2", pair);
            Assert.Contains("B14=3", pair);
            Assert.Contains("C14=4", pair);
            Assert.Contains("A15=$B$4", pair);
            Assert.Contains("B15==SUM(B2:B3)", pair);
            Assert.Contains("C15==B2+B3", pair);

            // a report that cannot be saved (its folder is a file) ends the run with the error code
            Assert.Equal(-1, TestPrograms.RunPelsaRix("/inbook1:\"" + first + "\" /inbook2:\"" + second + "\" /report:\"" +
                Path.Combine(first, "report.xlsx") + "\"", folder));
        }

        [Fact]
        public void KeyColumnAlignmentInsertsTheNewRowAndToleranceHidesSmallChanges()
        {
            string first = WriteBook(Path.Combine(folder, "first.xlsx"),
                Sheet("Data", new[,] { { "apple", "3" }, { "pear", "5" }, { "plum", "7" } }));
            string second = WriteBook(Path.Combine(folder, "second.xlsx"),
                Sheet("Data", new[,] { { "apple", "3" }, { "kiwi", "9" }, { "pear", "5.1" }, { "plum", "7" } }));

            // aligned on column A: the kiwi row is new (two cells) and pear changed; nothing else moved
            Assert.Equal(3, Compare(first, second, "/alignrows:A"));
            List<string> pair = ReadSheet(Path.Combine(folder, "report.xlsx"), "Data");
            Assert.Contains("C16=kiwi", pair);
            Assert.Contains("D16=N/A", pair);
            Assert.Contains("C18=5.1", pair);

            Assert.Equal(2, Compare(first, second, "/alignrows:A /compareminimumdifference:0.5"));
            Assert.DoesNotContain("C18=5.1", ReadSheet(Path.Combine(folder, "report.xlsx"), "Data"));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PelsaRix.Tests
{
    // The folder window (CompareForm) opened from the main window, its Compare button run in this process on the Excel stand-in.
    [Collection("Registry")]
    public class FolderTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string left, right;

        public FolderTests()
        {
            left = Directory.CreateDirectory(Path.Combine(folder, "left")).FullName;
            right = Directory.CreateDirectory(Path.Combine(folder, "right")).FullName;
            Environment.SetEnvironmentVariable("PELSARIX_EXCEL_TYPE", "ExcelStandIn.Application, ExcelStandIn");
            TrialRulesTests.ClearRegistry();
        }

        public void Dispose()
        {
            TrialRulesTests.ClearRegistry();
            Directory.Delete(folder, true);
        }

        private static void Book(string path, string value)
        {
            BatchTests.WriteBook(path, BatchTests.Sheet("Data", new[,] { { "a", value } }));
        }

        // Types the folders and key columns into the window and presses Compare; returns the list's lines and the messages shown
        private static List<string> CompareFolders(string first, string second, string keyColumns, List<string> shown)
        {
            using (ComparisonForm main = new ComparisonForm())
            using (CompareForm form = new CompareForm(new List<string>(), new List<string>(), new ComparisonForm.SummaryFlags(), main))
            using (DialogCloser closer = new DialogCloser(dialog => DialogResult.OK))
            {
                GC.KeepAlive(main.Handle);  // both windows exist, as when the user opened them
                GC.KeepAlive(form.Handle);
                ((TextBox)MainWindowTests.Field(form, "txtLeftFolder")).Text = first;
                ((TextBox)MainWindowTests.Field(form, "txtRightFolder")).Text = second;
                ((TextBox)MainWindowTests.Field(form, "txtKeyColumns")).Text = keyColumns;
                MainWindowTests.Call(form, "CompareFolders", null, EventArgs.Empty);
                Application.DoEvents();
                shown.AddRange(closer.Texts);
                return ((ListView)MainWindowTests.Field(form, "lvList")).Items.Cast<ListViewItem>().Select(item => item.Text).ToList();
            }
        }

        [Fact]
        public void PairsTheWorkbooksByNameComparesEachAndWritesTheLog()
        {
            Book(Path.Combine(left, "same.xlsx"), "1");
            Book(Path.Combine(right, "same.xlsx"), "1");
            Book(Path.Combine(left, "changed.xlsx"), "1");
            Book(Path.Combine(right, "changed.xlsx"), "2");
            Book(Path.Combine(left, "alone.xlsx"), "1");
            // a sheet only in the first workbook (-4): compared, and counted with the differences
            BatchTests.WriteBook(Path.Combine(left, "extra.xlsx"), BatchTests.Sheet("Data", new[,] { { "a", "1" } }), BatchTests.Sheet("More", new[,] { { "b" } }));
            Book(Path.Combine(right, "extra.xlsx"), "2");

            List<string> shown = new List<string>();
            List<string> lines = CompareFolders(left, right, "", shown);

            Assert.Empty(shown);
            Assert.Equal(new[] { "", "alone.xlsx: only in " + left, "changed.xlsx: 1 differences",
                "extra.xlsx: " + ResourceStrings.GetString(36889), "same.xlsx: No differences",
                "3 of 3 workbook pairs compared, 2 with differences, 0 could not be compared." }, lines);
            Assert.Equal(lines, File.ReadAllLines(AppHelpers.BuildDataFolderPath() + ResourceStrings.GetString(40444)).Skip(4));
        }

        [Fact]
        public void KeyColumnsThatAreNotNextToEachOtherAreRefused()
        {
            List<string> shown = new List<string>();
            Assert.Empty(CompareFolders(left, right, "A;C", shown));
            Assert.Equal(ResourceStrings.GetString(38195), shown.Single().Split('\n')[1]);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DragAndDropFileControlLibrary;
using Xunit;

namespace PelsaRix.Tests
{
    // The main window (ComparisonForm) in this process on the Excel stand-in, driven through its own handlers; a fresh trial.
    [Collection("Registry")]
    public class MainWindowTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public MainWindowTests()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("PELSARIX_EXCEL_TYPE", "ExcelStandIn.Application, ExcelStandIn");
            Environment.SetEnvironmentVariable("EXCEL_STANDIN_DISPLAY_DIR", Path.Combine(folder, "display"));
            TrialRulesTests.ClearRegistry();
        }

        public void Dispose()
        {
            TrialRulesTests.ClearRegistry();
            Directory.Delete(folder, true);
        }

        public static object Call(object target, string method, params object[] arguments)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, arguments);
        }

        public static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        [Fact]
        public void DroppedWorkbooksLoadAndCompareAlignedOnTheKeyColumnEndsWithTheReportShownInExcel()
        {
            string first = BatchTests.WriteBook(Path.Combine(folder, "first.xlsx"),
                BatchTests.Sheet("Data", new[,] { { "apple", "3" }, { "pear", "5" } }));
            string second = BatchTests.WriteBook(Path.Combine(folder, "second.xlsx"),
                BatchTests.Sheet("Data", new[,] { { "apple", "3" }, { "kiwi", "9" }, { "pear", "5" } }));
            using (ComparisonForm form = new ComparisonForm())
            using (DialogCloser closer = new DialogCloser(dialog =>
            {
                if (dialog is RightMapDialog)  // the key columns: A
                {
                    ((ListBox)Field(dialog, "selectableListBox")).SetSelected(0, true);
                    Call(dialog, "OnAddClick", null, EventArgs.Empty);
                }
                return DialogResult.OK;
            }))
            {
                Call(form, "OnFileDropped", null, new FileDroppedEventArgs(new[] { first, second }));
                Assert.Equal(new object[] { "Data" }, ((ListBox)Field(form, "listFrom")).Items.Cast<object>());
                Assert.Equal(new object[] { "Data" }, ((ListBox)Field(form, "listTo")).Items.Cast<object>());

                ((ListBox)Field(form, "listFrom")).SetSelected(0, true);  // the selected-sheets mode: the user picks the pair
                ((ListBox)Field(form, "listTo")).SetSelected(0, true);
                ((CheckBox)Field(form, "checkExcludeB")).Checked = true;
                Call(form, "OnCompareClick", null, EventArgs.Empty);

                Assert.Single(closer.Texts);  // the key columns dialog; no status to report
                Assert.Empty(((ListBox)Field(form, "listFrom")).Items);  // the window is ready for the next pair
            }
            // Excel shows the report and, aligned, the two workbooks
            string[] shown = Directory.GetFiles(Path.Combine(folder, "display"));
            Assert.Equal(3, shown.Length);
            List<string> pair = BatchTests.ReadSheet(shown.Single(path => !Path.GetFileName(path).StartsWith("first") &&
                !Path.GetFileName(path).StartsWith("second")), "Data");
            Assert.Contains("C16=kiwi", pair);  // the new row's two cells are the only differences: pear was aligned with pear
            Assert.Contains("C17=9", pair);
            Assert.DoesNotContain(pair, cell => cell.StartsWith("A18="));
        }

        [Fact]
        public void HelpMenuOpensTheHelpAddressInTheBrowser()
        {
            string log = Path.Combine(folder, "xdg-open.log");
            Environment.SetEnvironmentVariable("XDG_OPEN_LOG", log);
            Environment.SetEnvironmentVariable("PATH", TestPrograms.Stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            using (ComparisonForm form = new ComparisonForm())
            using (DialogCloser closer = new DialogCloser(dialog => DialogResult.OK))
            {
                Call(form, "OnHelpClick", null, EventArgs.Empty);
                Assert.Empty(closer.Texts);
            }
            for (int waited = 0; waited < 100 && !File.Exists(log); waited++)
            {
                System.Threading.Thread.Sleep(100);
            }
            Assert.Equal(new[] { "http://www.pelsarix.example/modules.php?name=pelsarix-how-to" }, File.ReadAllLines(log));
        }

        [Fact]
        public void OptionsDialogOkIsStoredAndReadByTheNextSession()
        {
            bool before = UserSettings.IgnoreCase;
            using (ComparisonForm form = new ComparisonForm())
            using (new DialogCloser(dialog =>
            {
                ((CheckBox)Field(dialog, "showSheetNamesCheckBox")).Checked = !before;
                return DialogResult.OK;
            }))
            {
                Call(form, "ShowOptions");
            }

            Assert.Equal(!before, UserSettings.IgnoreCase);
            using (ComparisonForm next = new ComparisonForm())
            {
                WorkbookSession session = (WorkbookSession)next.GetType().GetProperty("CurrentSession", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(next);
                Assert.Equal(!before, session.IgnoreCase);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using ClosedXML.Excel;
using OpenMcdf;
using Xunit;

namespace PelsaRix.Tests
{
    // VBA module comparison from the command line (/comparevisualbasic) on .xlsm files whose xl/vbaProject.bin the test writes.
    public class VbaTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public VbaTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ChangedAndAddedModulesAreCountedAndTheChangedOneGetsAnHtmlReport()
        {
            string first = WriteMacroBook("first.xlsm", new Dictionary<string, string> {
                { "Module1", "Sub Total()\r\n    total = 1\r\nEnd Sub\r\n" } });
            string second = WriteMacroBook("second.xlsm", new Dictionary<string, string> {
                { "Module1", "Sub Total()\r\n    total = 2\r\nEnd Sub\r\n" },
                { "Module2", "Sub Added()\r\nEnd Sub\r\n" } });
            string reports = Directory.CreateDirectory(Path.Combine(folder, "vba")).FullName;

            int exitCode = TestPrograms.RunPelsaRix("/inbook1:\"" + first + "\" /inbook2:\"" + second + "\" /report:\"" +
                Path.Combine(folder, "report.xlsx") + "\" /comparevisualbasic:\"" + reports + "\"", folder);

            Assert.Equal(-101, exitCode);  // the cells are the same; the modules differ
            Assert.Equal(new[] { "Module1" }, Array.ConvertAll(Directory.GetDirectories(reports), Path.GetFileName));
            string original = File.ReadAllText(Path.Combine(reports, "Module1", "TEMPORARYoriginal.html"));
            string modified = File.ReadAllText(Path.Combine(reports, "Module1", "TEMPORARYmodified.html"));
            // the changed word, struck out on the original side and underlined on the modified side
            Assert.Contains("text-decoration: line-through\">1 </span>", original);
            Assert.DoesNotContain(">2 </span>", original);
            Assert.Contains("text-decoration: underline\">2 </span>", modified);
            Assert.DoesNotContain(">1 </span>", modified);
        }

        // A workbook with one sheet and the given standard modules in xl/vbaProject.bin (MS-OVBA: PROJECT, VBA/dir, a stream per module).
        private string WriteMacroBook(string name, Dictionary<string, string> modules)
        {
            string path = Path.Combine(folder, name);
            using (XLWorkbook book = new XLWorkbook())
            {
                book.AddWorksheet("Data").Cell("A1").Value = "same";
                book.SaveAs(path);
            }
            MemoryStream bin = new MemoryStream();
            using (RootStorage root = RootStorage.Create(bin, OpenMcdf.Version.V3, StorageModeFlags.LeaveOpen))
            {
                StringBuilder project = new StringBuilder();
                MemoryStream dir = new MemoryStream();
                Storage vba = root.CreateStorage("VBA");
                foreach (KeyValuePair<string, string> module in modules)
                {
                    project.Append("Module=" + module.Key + "\r\n");
                    byte[] moduleName = Encoding.ASCII.GetBytes(module.Key);
                    WriteRecord(dir, 0x0019, moduleName);
                    WriteRecord(dir, 0x001A, moduleName);
                    WriteRecord(dir, 0x0031, BitConverter.GetBytes(0));
                    WriteRecord(dir, 0x0021, new byte[0]);
                    WriteRecord(dir, 0x002B, new byte[0]);
                    WriteStream(vba, module.Key, Compress(Encoding.ASCII.GetBytes(module.Value)));
                }
                WriteStream(vba, "dir", Compress(dir.ToArray()));
                WriteStream(root, "PROJECT", Encoding.ASCII.GetBytes(project.ToString()));
            }
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Update))
            using (Stream entry = zip.CreateEntry("xl/vbaProject.bin").Open())
            {
                bin.WriteTo(entry);
            }
            return path;
        }

        private static void WriteRecord(MemoryStream dir, int id, byte[] data)
        {
            dir.Write(BitConverter.GetBytes((ushort)id), 0, 2);
            dir.Write(BitConverter.GetBytes(data.Length), 0, 4);
            dir.Write(data, 0, data.Length);
        }

        private static void WriteStream(Storage storage, string name, byte[] data)
        {
            using (CfbStream stream = storage.CreateStream(name))
            {
                stream.Write(data, 0, data.Length);
            }
        }

        // An MS-OVBA container of compressed chunks that hold only literal tokens (a zero flag byte before every 8 bytes).
        private static byte[] Compress(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            output.WriteByte(1);
            for (int start = 0; start < data.Length; start += 4096)
            {
                MemoryStream chunk = new MemoryStream();
                for (int i = start; i < Math.Min(data.Length, start + 4096); i++)
                {
                    if ((i - start) % 8 == 0)
                    {
                        chunk.WriteByte(0);
                    }
                    chunk.WriteByte(data[i]);
                }
                output.Write(BitConverter.GetBytes((ushort)(0xB000 | (chunk.Length + 2 - 3))), 0, 2);
                chunk.WriteTo(output);
            }
            return output.ToArray();
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace PelsaRix.Tests
{
    // The second case shows the updater's error window in this process, so it runs with the other window tests.
    [Collection("Registry")]
    public class UpdaterTests
    {
        [Fact]
        public void UninstallsTheProductThenInstallsThePackage()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string package = Path.Combine(folder, "PelsaRix Setup.msi");
            File.WriteAllText(package, "");
            string log = Path.Combine(folder, "msiexec.log");

            int exitCode = TestPrograms.Run(TestPrograms.Exe("PelsaRixUpdater", "PelsaRixUpdater.exe"), "\"" + package + "\"",
                new Dictionary<string, string> { { "MSIEXEC_LOG", log } });

            Assert.Equal(0, exitCode);
            Assert.Equal(new[] { "/x {AAD5EC2E-CCB5-4CAA-8AC8-FF3451612243}", "/i " + package }, File.ReadAllLines(log));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void WithoutThePackageNothingIsUninstalled()
        {
            string log = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Environment.SetEnvironmentVariable("MSIEXEC_LOG", log);
            Environment.SetEnvironmentVariable("PATH", TestPrograms.Stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            using (DialogCloser closer = new DialogCloser(dialog => DialogResult.OK))
            {
                Type.GetType("PelsaRixUpdater.Program, PelsaRixUpdater").GetMethod("Main").Invoke(null, new object[] { new string[0] });

                Assert.Contains("Updater called without msi path and filename.", Assert.Single(closer.Texts));
            }
            Assert.False(File.Exists(log));
        }
    }
}

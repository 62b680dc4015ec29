using System.Collections.Generic;
using System.IO;
using Xunit;

namespace PelsaRix.Tests
{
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

            int exitCode = TestPrograms.Run(TestPrograms.Exe("004_WixUpdaterApplication", "PelsaRixUpdater.exe"), "\"" + package + "\"",
                new Dictionary<string, string> { { "MSIEXEC_LOG", log } });

            Assert.Equal(0, exitCode);
            Assert.Equal(new[] { "/x {AAD5EC2E-CCB5-4CAA-8AC8-FF3451612243}", "/i " + package }, File.ReadAllLines(log));
            Directory.Delete(folder, true);
        }
    }
}

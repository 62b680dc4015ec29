using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PelsaRix.Tests
{
    // The update: the package downloaded from stubs/update-server under the progress window, then the updater (PelsaRixUpdater) started by RunRepair.
    // Its windows must not meet another test's: the tests that open windows run one at a time (one collection).
    [Collection("Registry")]
    public class UpdateTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string package = UpdateDownloadTask.EnsureBaseDirectory() + ResourceStrings.GetString(65293);
        private readonly Process server;
        private readonly string address;

        public UpdateTests()
        {
            Directory.CreateDirectory(folder);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = Process.Start(new ProcessStartInfo(Path.Combine(TestPrograms.Stubs, "update-server"), "\"" + folder + "\" " + port) { UseShellExecute = false });
            address = "http://127.0.0.1:" + port + "/";
            for (int tries = 0; tries < 50; tries++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            server.Kill();
            File.Delete(package);
            Directory.Delete(folder, true);
        }

        // The download as the "Deregister Excel COM" menu runs it: SessionRunner under the progress window
        private BackgroundTask.TaskSnapshot Download(string url)
        {
            using (ProgressForm progress = new ProgressForm())
            {
                SessionRunner runner = new SessionRunner(progress, url, "", "", "", "", "", "", "");
                progress.CompletedCallback = new MethodInvoker(runner.Start);
                progress.ShowDialog();
                Assert.True(runner.IsDone);
                return runner.Result;
            }
        }

        [Fact]
        public void DownloadsThePackageByteForByteOrSaysItFailed()
        {
            byte[] bytes = new byte[100000];
            new Random(7).NextBytes(bytes);
            File.WriteAllBytes(Path.Combine(folder, "exceldiff.msi"), bytes);

            BackgroundTask.TaskSnapshot snapshot = Download(address + "exceldiff.msi");
            Assert.False(snapshot.Faulted, snapshot.ErrorMessage);
            Assert.Equal(bytes, File.ReadAllBytes(package));

            snapshot = Download(address + "missing.msi");
            Assert.True(snapshot.Faulted);
            Assert.Equal(ResourceStrings.GetString(65265), snapshot.ErrorMessage);
        }

        [Fact]
        public void RunRepairStartsTheUpdaterWithTheDownloadedPackage()
        {
            File.WriteAllText(package, "");
            string log = Path.Combine(folder, "msiexec.log");
            Environment.SetEnvironmentVariable("MSIEXEC_LOG", log);
            Environment.SetEnvironmentVariable("PATH", TestPrograms.Stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            using (ComparisonForm form = new ComparisonForm())
            using (DialogCloser closer = new DialogCloser(dialog => DialogResult.OK))
            {
                MainWindowTests.Call(form, "RunRepair");
                Assert.Single(closer.Texts);  // the repair notice
            }

            for (int waited = 0; waited < 300 && (!File.Exists(log) || File.ReadAllLines(log).Length < 2); waited++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(new[] { "/x {AAD5EC2E-CCB5-4CAA-8AC8-FF3451612243}", "/i " + package }, File.ReadAllLines(log));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace PelsaRix.Tests
{
    // Finds the built programs from the test output folder (tests/PelsaRix.Tests/bin/<Configuration>/net48) and starts them under Mono.
    static class TestPrograms
    {
        private static readonly DirectoryInfo OutputFolder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));

        public static string RepoRoot
        {
            get
            {
                DirectoryInfo folder = OutputFolder;
                while (!File.Exists(Path.Combine(folder.FullName, "PelsaRix.sln")))
                {
                    folder = folder.Parent;
                }
                return folder.FullName;
            }
        }

        public static string Stubs
        {
            get { return Path.Combine(RepoRoot, "stubs"); }
        }

        public static string Exe(string part, string exeName)
        {
            return Path.Combine(RepoRoot, part, "bin", OutputFolder.Parent.Name, OutputFolder.Name, exeName);
        }

        // Runs "mono <exe> <arguments>" with stubs/ first on PATH and the given variables; fails the test after the timeout.
        public static int Run(string exe, string arguments, IDictionary<string, string> environment = null, int timeoutMs = 60000)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments);
            info.UseShellExecute = false;
            info.EnvironmentVariables["PATH"] = Stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            if (environment != null)
            {
                foreach (KeyValuePair<string, string> pair in environment)
                {
                    info.EnvironmentVariables[pair.Key] = pair.Value;
                }
            }
            using (Process process = Process.Start(info))
            {
                if (!process.WaitForExit(timeoutMs))
                {
                    process.Kill();
                    Assert.Fail(Path.GetFileName(exe) + " did not end within " + timeoutMs + " ms");
                }
                return process.ExitCode;
            }
        }

        // Runs PelsaRix.exe on the Excel stand-in as a fresh install: its own HOME and machine registry under folder.
        // A Unix exit code is one byte: read back as signed, it gives the small counts and negative codes of the tests.
        public static int RunPelsaRix(string arguments, string folder, IDictionary<string, string> environment = null)
        {
            Dictionary<string, string> variables = new Dictionary<string, string>
            {
                { "PELSARIX_EXCEL_TYPE", "ExcelStandIn.Application, " + Exe("stubs/ExcelStandIn", "ExcelStandIn.dll") },
                { "HOME", Path.Combine(folder, "home") },
                { "MONO_REGISTRY_PATH", Path.Combine(folder, "registry") },
            };
            if (environment != null)
            {
                foreach (KeyValuePair<string, string> pair in environment)
                {
                    variables[pair.Key] = pair.Value;
                }
            }
            return (sbyte)Run(Exe("PelsaRix", "PelsaRix.exe"), arguments, variables, 120000);
        }
    }
}

using System;
using Microsoft.Win32;
using Xunit;

namespace PelsaRix.Tests
{
    public class RegistrationHelperTests : IDisposable
    {
        private const string TestRoot = @"SOFTWARE\PelsaRixTest";
        private readonly string key = TestRoot + @"\" + Guid.NewGuid().ToString("N");
        private readonly string exe = TestPrograms.Exe("PelsaRixRegistration", "PelsaRixRegistration.exe");

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(TestRoot, false);
        }

        [Fact]
        public void ThreeArgumentsWriteTheLocalMachineValue()
        {
            TestPrograms.Run(exe, "\"" + key + "\" \"RegCode\" \"ABC 123\"");

            using (RegistryKey written = Registry.LocalMachine.OpenSubKey(key))
            {
                Assert.NotNull(written);
                Assert.Equal("ABC 123", written.GetValue("RegCode"));
            }
        }

        [Fact]
        public void TwoArgumentsWriteNothing()
        {
            TestPrograms.Run(exe, "\"" + key + "\" \"RegCode\"");

            Assert.Null(Registry.LocalMachine.OpenSubKey(key));
        }
    }
}

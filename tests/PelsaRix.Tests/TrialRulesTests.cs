using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JaldaRel;
using Microsoft.Win32;
using Xunit;

namespace PelsaRix.Tests
{
    // The trial and the run counter live in HKLM and HKCU under the product's key: these tests start from a fresh install.
    [Collection("Registry")]
    public class TrialRulesTests : IDisposable
    {
        public TrialRulesTests() { Dispose(); }

        public void Dispose()
        {
            ClearRegistry();
        }

        // A fresh install: the product's key (trial, run count, licence key, settings) gone from HKCU and HKLM
        public static void ClearRegistry()
        {
            Registry.CurrentUser.DeleteSubKeyTree(AppHelpers.GetUserAgent(), false);
            Registry.LocalMachine.DeleteSubKeyTree(AppHelpers.GetUserAgent(), false);
        }

        [Fact]
        public void FreshInstallRunsUntilTheRunLimit()
        {
            Assert.False(TrialManager.IsTrialValid());
            Assert.False(TrialTracker.IsTrialExpired());
            Assert.False(UsageCounter.IsLimitReached());
            for (int runs = 0; runs < 1000 && UsageCounter.GetRemainingUsage() > 0; runs++)
            {
                UsageCounter.IncrementUsage();
            }
            Assert.True(UsageCounter.HasReachedRunLimit());
            Assert.True(UsageCounter.IsLimitReached());
            Assert.Equal(-1, StartBatch());

            // RunState's marks last for the process: a fresh application domain reads the counter as a new start would
            AppDomain fresh = AppDomain.CreateDomain("fresh start", null, AppDomain.CurrentDomain.SetupInformation);
            fresh.DoCallBack(MarkTrialAndRuns);
            Assert.True((bool)fresh.GetData("ShouldRun"));  // true: the engine does not compare
            AppDomain.Unload(fresh);
        }

        private static void MarkTrialAndRuns()
        {
            TrialManager.IsTrialValid();
            UsageCounter.IsLimitReached();
            AppDomain.CurrentDomain.SetData("ShouldRun", RunState.ShouldRun());
        }

        // A batch start as the command line makes it; the windows it shows are closed and their texts kept
        private static int StartBatch(List<string> shown = null, params string[] arguments)
        {
            using (DialogCloser closer = new DialogCloser(dialog => DialogResult.OK))
            {
                int exitCode = ComparisonForm.Main(arguments.Length > 0 ? arguments : new[] { "/inbook1:first.xlsx", "/inbook2:second.xlsx" });
                shown?.AddRange(closer.Texts);
                return exitCode;
            }
        }

        [Fact]
        public void ABadSwitchIsShownAndHelpShowsTheSwitches()
        {
            List<string> shown = new List<string>();
            Assert.Equal(-1, StartBatch(shown, "/inbook1:first.xlsx", "/colour:3"));
            Assert.Contains("Unknown command line option: /colour:3", shown.Single());

            shown.Clear();
            StartBatch(shown, "/help");
            Assert.Contains("/inbook1", shown.Single());
        }

        [Theory]
        [InlineData("W3100999123")]  // the online key format (LicenseRegistry.ValidateKey)
        [InlineData("1234567")]      // the machine key format (LicenseChecker.ValidateKey)
        public void AWrongKeyIsRefusedAndNothingIsStored(string key)
        {
            using (AboutForm form = new AboutForm())
            using (DialogCloser closer = new DialogCloser(dialog => DialogResult.OK))
            {
                ((TextBox)MainWindowTests.Field(form, "keyTextBox")).Text = key;
                MainWindowTests.Call(form, "RegisterButton_Click", null, EventArgs.Empty);
                Assert.Contains(closer.Texts, text => text.Contains(ResourceStrings.GetString(31728)));
            }
            Assert.False(LicenseChecker.IsLicensed());
            Assert.Null(Registry.CurrentUser.OpenSubKey(AppHelpers.GetAppIdentity())?.GetValue(AppConstants.GetPlaceholderText()));
        }

        [Fact]
        public void TrialStampOlderThanThirtyDaysEndsTheTrial()
        {
            string stamp = LicenseCodec.DecodeBlockAlt(DateTime.UtcNow.AddDays(-31).ToString("MMddyyyy"));
            foreach (RegistryKey root in new[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                using (RegistryKey key = root.CreateSubKey(AppHelpers.GetUserAgent()))
                {
                    key.SetValue(ResourceStrings.GetString(28984), stamp);
                }
            }
            Assert.True(TrialManager.IsTrialValid());
            Assert.True(TrialTracker.IsTrialExpired());
            Assert.Equal(-1, StartBatch());
        }
    }
}

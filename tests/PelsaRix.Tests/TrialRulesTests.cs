using System;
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
        }

        [Fact]
        public void UserSettingsKeepTheirDefaultsUntilStoredThenRoundTrip()
        {
            Registry.CurrentUser.DeleteSubKeyTree(AppUtilities.GetAppTitle(), false);
            Assert.True(UserSettings.dvj);
            Assert.Equal(10079487, UserSettings.dua);
            Assert.Equal(WorkbookSession.ImportKind.KeepAllRows, UserSettings.AlignmentModeSetting);
            UserSettings.dvj = false;
            UserSettings.dua = 255;
            UserSettings.AlignmentModeSetting = WorkbookSession.ImportKind.HideChangedRows;
            UserSettings.DefaultFolderOne = "0.5";
            Assert.False(UserSettings.dvj);
            Assert.Equal(255, UserSettings.dua);
            Assert.Equal(WorkbookSession.ImportKind.HideChangedRows, UserSettings.AlignmentModeSetting);
            Assert.Equal("0.5", UserSettings.DefaultFolderOne);
            Registry.CurrentUser.DeleteSubKeyTree(AppUtilities.GetAppTitle(), false);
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
        }
    }
}

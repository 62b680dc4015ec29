/*
 * Updates an installed application by running msiexec twice: first it removes the product by its
 * fixed product code, then it installs the package whose path is the single command-line argument.
 * Main installs only if removal succeeded or the product was not installed. Each msiexec run
 * blocks until it exits. On a failing exit code or an exception, the user is asked whether to
 * retry, and the step loops until it succeeds or the user declines. Any exception that reaches
 * Main is shown in an error message box.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

namespace PelsaRixUpdater
{
    static class Program
    {
        /// <summary>
        /// Raised for bad arguments; its Message becomes the text of Main's error box.
        /// </summary>
        private class PelsaRixUpdateException : ApplicationException
        {
            public PelsaRixUpdateException(string message)
                : base(message)
            {
            }
        }

        // keep in synch with product code in the main WiX installer project's Product.wxs
        private const string INSTALLER_PRODUCT_CODE = "{AAD5EC2E-CCB5-4CAA-8AC8-FF3451612243}";

        // msiexec exit codes that are no failure: the product was not installed, or a restart completes the change
        private const int ERROR_UNKNOWN_PRODUCT = 1605;
        private const int ERROR_SUCCESS_REBOOT_INITIATED = 1641;
        private const int ERROR_SUCCESS_REBOOT_REQUIRED = 3010;

        [STAThread]
        public static void Main(string[] args)
        {
            try
            {
                // Exactly one argument is required, so an unquoted path containing spaces, which
                // Windows splits into several arguments, is rejected here.
                if (args == null || args.Length != 1)
                {
                    throw new PelsaRixUpdateException("Updater called without msi path and filename.");
                }

                // A false result means the uninstall failed and the user declined to retry;
                // installation is then skipped and no error box is shown.
                if (UninstallPelsaRix())
                {
                    InstallPelsaRix(args);
                }
            }
            catch (Exception e)
            {
                // Only the exception's message is shown, after which Main returns normally.
                MessageBox.Show("There has been an error updating PelsaRix:\n\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Counts Win32NT with a major version above 5 as Vista or later, so XP (5.1) gives false
        /// and Vista (6.0) gives true; any exception leaves the result false.
        /// </summary>
        private static bool IsRunningOnVistaOrLater()
        {
            bool isVistaOrLater = false;
            try
            {
                OperatingSystem OS = Environment.OSVersion;
                PlatformID pid = OS.Platform;
                int majorVersion = OS.Version.Major;
                if (pid == PlatformID.Win32NT)
                {
                    if (majorVersion > 5)
                    {
                        isVistaOrLater = true;
                    }
                }
            }
            catch
            {
            }
            return isVistaOrLater;
        }

        /// <summary>
        /// Any failure to read the current identity yields false, so callers treat the user as
        /// limited.
        /// </summary>
        private static bool IsAdmin()
        {
            bool isAdmin = false;
            try
            {
                using (System.Security.Principal.WindowsIdentity user = System.Security.Principal.WindowsIdentity.GetCurrent())
                {
                    WindowsPrincipal principal = new WindowsPrincipal(user);
                    isAdmin = principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
                }
            }
            catch
            {
            }
            return isAdmin;
        }

        /// <summary>
        /// Sets the "runas" verb only when both checks hold: the system is pre-Vista and the user
        /// is not an administrator; otherwise the start info is left unchanged.
        /// </summary>
        private static void SetVerbToRunAsIfBeforeVistaAndLimitedUser(Process process)
        {
            if (!IsRunningOnVistaOrLater() && !IsAdmin()) // XP and 2003 can't use UAC, so we should just run without as limited if possible as it's more likely to work.
            {
                process.StartInfo.Verb = "runas";
            }
        }

        /// <summary>
        /// Builds a message naming the step that failed and returns true only when the user answers
        /// Yes.
        /// </summary>
        private static bool TryAgain(bool wasUninstalling)
        {
            StringBuilder builder = new StringBuilder();
            if (wasUninstalling)
            {
                builder.Append("Uninstallation failed.\n\n");
            }
            else
            {
                builder.Append("Installation failed.\n\n");
            }
            builder.Append("If prompted, you must use administrative log-ins (not limited or standard user ones) and make sure no options are selected preventing machine wide changes.\n\n");
            builder.Append("\"Protect my computer and data from unauthorized program activity\" must be unchecked.\n\n");
            builder.Append("Do you want to try again?");
            DialogResult result = MessageBox.Show(builder.ToString(), "Try Again?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exit codes 0, 1605, 1641 and 3010 count as success. Any other code, or an exception such
        /// as msiexec failing to start, marks failure and offers a retry. The value returned
        /// reflects only the last attempt.
        /// </summary>
        private static bool UninstallPelsaRix()
        {
            bool repeat = false;
            bool success = true;
            do
            {
                // Reset on each pass so that a retry which succeeds returns true even though an
                // earlier attempt failed.
                success = true;
                repeat = false;

                using (Process uninstallMsi = new Process())
                {
                    try
                    {
                        // PelsaRix has to be removed so that new files can be installed... obviously.
                        uninstallMsi.StartInfo.FileName = "msiexec";
                        uninstallMsi.StartInfo.Arguments = "/x " + INSTALLER_PRODUCT_CODE;
                        uninstallMsi.StartInfo.CreateNoWindow = true;
                        SetVerbToRunAsIfBeforeVistaAndLimitedUser(uninstallMsi);
                        uninstallMsi.Start();
                        uninstallMsi.WaitForExit();
                        uninstallMsi.Refresh();
                        int exitCode = uninstallMsi.ExitCode;
                        if (exitCode != 0 && exitCode != ERROR_UNKNOWN_PRODUCT && exitCode != ERROR_SUCCESS_REBOOT_INITIATED && exitCode != ERROR_SUCCESS_REBOOT_REQUIRED)
                        {
                            success = false;
                            if (TryAgain(true))
                            {
                                repeat = true;
                            }
                        }
                    }
                    catch
                    {
                        success = false;
                        if (TryAgain(true))
                        {
                            repeat = true;
                        }
                    }
                }
            } while (repeat);

            return success;
        }

        /// <summary>
        /// Checks the arguments again and throws the same exception as Main. It returns nothing, so
        /// a failed install the user declines to retry ends silently.
        /// </summary>
        private static void InstallPelsaRix(string[] args)
        {
            string msiPath = null;
            if (args != null && args.Length == 1)
            {
                msiPath = args[0];
            }
            else
            {
                throw new PelsaRixUpdateException("Updater called without msi path and filename.");
            }

            // Quoting keeps a path with spaces as a single msiexec argument, e.g. C:\My
            // Files\a.msi becomes "C:\My Files\a.msi".
            msiPath = AddDoubleQuotesIfMissing(msiPath);

            bool repeat;

            do
            {
                repeat = false;

                using (Process installMsi = new Process())
                {
                    try
                    {
                        installMsi.StartInfo.FileName = "msiexec";
                        installMsi.StartInfo.Arguments = "/i " + msiPath;
                        installMsi.StartInfo.CreateNoWindow = true;
                        SetVerbToRunAsIfBeforeVistaAndLimitedUser(installMsi);
                        installMsi.Start();
                        installMsi.WaitForExit();
                        installMsi.Refresh();
                        int exitCode = installMsi.ExitCode;
                        // Unlike the uninstall step, 1605 is treated as a failure here; because &&
                        // short-circuits, TryAgain is asked only when the exit code is a failing
                        // one.
                        if (exitCode != 0 && exitCode != ERROR_SUCCESS_REBOOT_INITIATED && exitCode != ERROR_SUCCESS_REBOOT_REQUIRED && TryAgain(false))
                        {
                            repeat = true;
                        }
                    }
                    catch
                    {
                        if (TryAgain(false))
                        {
                            repeat = true;
                        }
                    }
                }
            } while (repeat);
        }

        /// <summary>
        /// Trims the string, then wraps it in quotes unless its first and last characters are both
        /// already quotes. A string shorter than two characters is always wrapped, so an empty
        /// string becomes two quotes. A string quoted on one side only, such as "a.msi with a
        /// leading quote, gets wrapped too, giving two leading quotes.
        /// </summary>
        private static string AddDoubleQuotesIfMissing(string s)
        {
            s = s.Trim();
            int len = s.Length;
            if (len >= 2)
            {
                if ((s[0] != '"') || (s[len - 1] != '"'))
                {
                    s = "\"" + s + "\"";
                }
            }
            else
            {
                s = "\"" + s + "\"";
            }

            return s;
        }

    }
}

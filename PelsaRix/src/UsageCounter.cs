/*
 * Keeps a usage count in the registry under the key path returned by AppHelpers.GetUserAgent.
 * Writes go to HKEY_LOCAL_MACHINE first and fall back to HKEY_CURRENT_USER if that fails. Reads
 * check both hives and use the higher count. The stored value is encoded and decoded by
 * LicenseCodec. The allowed total comes from a resource string put through digit-string divide,
 * multiply and subtract steps. The public methods catch most exceptions and return defaults
 * instead of failing.
 */
using Microsoft.Win32;
using JaldaRel;

internal class UsageCounter
{
    /// <summary>
    /// This threshold is used only by HasReachedRunLimit and does not depend on the limit from
    /// ComputeLimit.
    /// </summary>
    private const int MaxUnlockCount = 30;

    private UsageCounter() { }


    /// <summary>
    /// The first use writes 1. Later uses write the higher of the two stored counts plus one, and
    /// any failure is ignored.
    /// </summary>
    public static void IncrementUsage()
    {
        try
        {
            if (HasCounter() == false)
            {
                WriteCount(1);
            }
            else
            {
                int count = ReadHighestCount();
                WriteCount(count + 1);
            }
        }
        catch
        {

        }
    }

    /// <summary>
    /// When no counter exists, this getter has a side effect: it writes 0 and returns 0.
    /// </summary>
    public static int GetUsageCount()
    {
        int v = 0;
        try
        {
            if (HasCounter() == false)
            {
                WriteCount(0);
            }
            else
            {
                v = ReadHighestCount();
            }
        }
        catch
        {
        }

        return v;
    }

    /// <summary>
    /// The first ComputeLimit call runs outside the try, so an error there reaches the caller. If
    /// only the usage lookup fails, the full limit is returned. For example, a limit of 20 with 5
    /// uses returns 15.
    /// </summary>
    public static int GetRemainingUsage()
    {
        int v = ComputeLimit(ResourceStrings.GetString(28965));
        try
        {
            int used = GetUsageCount();
            v = ComputeLimit(ResourceStrings.GetString(28965)) - used;
        }
        catch
        {

        }
        return v;
    }

    /// <summary>
    /// The result is true only when remaining uses are zero or below. Otherwise, and also when
    /// GetRemainingUsage throws, RunState.MarkUv is called and false is returned.
    /// </summary>
    public static bool IsLimitReached()
    {
        bool v = false;
        try
        {
            if (GetRemainingUsage() <= 0)
            {
                v = true;
            }
            else
            {
                RunState.MarkUv();
            }
        }
        catch
        {
            RunState.MarkUv();
        }
        return v;
    }

    public static bool HasReachedRunLimit()
    {
        bool v = false;
        try
        {
            if (GetUsageCount() >= MaxUnlockCount)
            {
                v = true;
            }
        }
        catch
        {

        }
        return v;
    }


    /// <summary>
    /// HKEY_LOCAL_MACHINE is checked first, and HKEY_CURRENT_USER only when it has no counter.
    /// </summary>
    private static bool HasCounter()
    {
        bool v = false;
        if (CounterExists(true) == true)
        {
            v = true;
        }
        else
        {
            v = CounterExists(false);
        }
        return v;
    }

    /// <summary>
    /// The counter exists only if the value is a non-empty string. A missing key, a non-string
    /// value or any exception gives false. The key is closed in finally.
    /// </summary>
    private static bool CounterExists(bool inLocalMachine)
    {
        bool v = false;
        RegistryKey rk = null;
        try
        {
            string keylocation = AppHelpers.GetUserAgent();

            if (inLocalMachine)
            {
                // load from hkey_local_machine
                rk = Registry.LocalMachine.OpenSubKey(keylocation);
            }
            else
            {
                // load from hkey_current_user
                rk = Registry.CurrentUser.OpenSubKey(keylocation);
            }

            if (rk != null)
            {
                object value = rk.GetValue(ResourceStrings.GetString(28960));
                if (value is string)
                {
                    string str = (string)value;
                    if (str != string.Empty)
                    {
                        v = true;
                    }
                }
            }
        }
        catch
        {

        }
        finally
        {
            if (rk != null)
            {
                rk.Close();
            }
        }

        return v;
    }

    /// <summary>
    /// The resource value is divided by resource string 28973, and the remainder is dropped. The
    /// quotient is then multiplied twice and reduced twice, all as digit strings. int.Parse throws
    /// if the result is not a number or does not fit in an int.
    /// </summary>
    private static int ComputeLimit(string inValue)
    {
        string remainder;
        string str = DigitDivider.DivideDigitStrings(inValue, ResourceStrings.GetString(28973), out remainder);
        str = DigitStringMultiplier.MultiplyDigitStrings(
            DigitStringMultiplier.MultiplyDigitStrings(str, ResourceStrings.GetString(28968)),
            ResourceStrings.GetString(29014));
        str = DigitStringSubtractor.SubtractDigitStrings(
            DigitStringSubtractor.SubtractDigitStrings(str, ResourceStrings.GetString(29014)),
            ResourceStrings.GetString(29014));
        int ic = int.Parse(str);
        return ic;
    }


    /// <summary>
    /// An unreadable hive reports -1, and a negative maximum is raised to 0. Worked example:
    /// HKEY_LOCAL_MACHINE -1 and HKEY_CURRENT_USER 7 give 7, and both -1 give 0.
    /// </summary>
    private static int ReadHighestCount()
    {
        int v = ReadCount(true);
        int v2 = ReadCount(false);

        int v3 = v > v2 ? v : v2;

        if (v3 < 0)
        {
            v3 = 0;
        }

        return v3;
    }

    /// <summary>
    /// A missing key or value leaves -1. A non-string value makes the cast throw, which is caught,
    /// so the result is also -1.
    /// </summary>
    private static int ReadCount(bool inLocalMachine)
    {
        int v = -1;

        RegistryKey rk = null;
        try
        {
            string keylocation = AppHelpers.GetUserAgent();

            if (inLocalMachine)
            {
                // load from hkey_local_machine
                rk = Registry.LocalMachine.OpenSubKey(keylocation);
            }
            else
            {
                // load from hkey_current_user
                rk = Registry.CurrentUser.OpenSubKey(keylocation);
            }

            if (rk != null)
            {
                string str = (string)rk.GetValue(ResourceStrings.GetString(29012));
                if (str != null)
                {
                    v = LicenseCodec.ParseCents(str);
                }
            }
        }
        catch
        {

        }
        finally
        {
            if (rk != null)
            {
                rk.Close();
            }
        }

        return v;
    }


    /// <summary>
    /// HKEY_CURRENT_USER is written only when the HKEY_LOCAL_MACHINE write does not succeed, for
    /// example when CreateSubKey throws for lack of access.
    /// </summary>
    private static void WriteCount(int inno)
    {
        if (WriteCount(inno, true) == false)
        {
            WriteCount(inno, false);
        }
    }

    /// <summary>
    /// The result is true only after SetValue completes. Any exception leaves it false, and the key
    /// is closed in finally.
    /// </summary>
    private static bool WriteCount(int inno, bool inToLocalMachine)
    {
        bool v = false;

        RegistryKey rk = null;
        try
        {
            string str = LicenseCodec.FormatCents(inno);

            string keylocation = AppHelpers.GetUserAgent();

            if (inToLocalMachine)
            {
                rk = Registry.LocalMachine.CreateSubKey(keylocation);
            }
            else
            {
                rk = Registry.CurrentUser.CreateSubKey(keylocation);
            }


            if (rk != null)
            {
                rk.SetValue(ResourceStrings.GetString(29009), str);
                v = true;
            }


        }
        catch
        {

        }
        finally
        {
            if (rk != null)
            {
                rk.Close();
            }
        }

        return v;
    }

}

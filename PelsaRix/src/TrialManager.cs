/*
 * Tracks a trial period from a date stamp kept under the registry path from
 * AppHelpers.GetUserAgent, in HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER. The first time
 * IsTrialValid finds no stamp it writes today's UTC stamp, and it reports its verdict through its
 * return value and RunState.MarkUu. The expiry methods call it first so that a stamp exists before
 * they read one. When both hives hold a stamp the earlier date is used, and errors turn into
 * defaults.
 */
using System;
using Microsoft.Win32;
using JaldaRel;

internal class TrialManager
{
    public const int ReservedSlot = 8;

    /// <summary>
    /// Length of the trial in days, added to the earliest stamp by GetTrialExpiry.
    /// </summary>
    public const int TrialDays = 30;

    private TrialManager() { }


    /// <summary>
    /// Returns the earliest stamp plus TrialDays, or the current UTC time when no stamp can be read
    /// or parsed.
    /// </summary>
    public static DateTime GetTrialExpiry()
    {
        DateTime v = DateTime.UtcNow;
        try
        {
            // Called for its side effect: on first use it writes a stamp, so the lookup below
            // finds one. Its result is ignored.
            IsTrialValid();

            if (HasTrialStamp() == true)
            {
                string str = GetEarliestStamp();
                if (str != null)
                {
                    DateTime inDateTime = ParseStamp(str);
                    v = inDateTime.AddDays(TrialDays);
                }
            }
        }
        catch
        {

        }

        return v;
    }



    /// <summary>
    /// Formats the expiry with the pattern from resource 28938, or returns resource 28929 when no
    /// stamp is readable. It adds 29 days, so the shown date is the day before the one
    /// GetTrialExpiry returns.
    /// </summary>
    public static string GetTrialExpiryText()
    {
        string v = ResourceStrings.GetString(28929);
        try
        {

            IsTrialValid();

            if (HasTrialStamp() == true)
            {

                string str = GetEarliestStamp();
                if (str != null)
                {

                    DateTime inDateTime = ParseStamp(str);

                    v = inDateTime.AddDays(29).ToString(ResourceStrings.GetString(28938));

                }
            }

        }
        catch
        {

        }


        return v;
    }


    /// <summary>
    /// Returns false and calls RunState.MarkUu when no stamp existed (after saving one) or when
    /// AppHelpers.IsRecentDate accepts the stamp's date. It returns true otherwise, including when
    /// the stamp cannot be read or parsed.
    /// </summary>
    public static bool IsTrialValid()
    {

        bool v = true;

        try
        {
            if (HasTrialStamp() == false)
            {
                SaveTrialStamp();
                v = false;
                RunState.MarkUu();
            }
            else
            {
                string str = GetEarliestStamp();
                if (str != null)
                {
                    DateTime inDateTime = ParseStamp(str);

                    if (AppHelpers.IsRecentDate(inDateTime))
                    {
                        v = false;
                        RunState.MarkUu();
                    }
                }
            }

        }
        catch
        {

        }

        return v;
    }

    /// <summary>
    /// Builds the eight-digit stamp MMddyyyy from today's UTC date, zero-padding month and day to
    /// two digits and the year to four, so day 5 becomes "05".
    /// </summary>
    private static string BuildTodayStamp()
    {


        DateTime utcDate = DateTime.UtcNow;

        int day = utcDate.Day;
        int month = utcDate.Month;
        int year = utcDate.Year;
        string dayString = day.ToString().PadLeft(2, '0');
        string monthString = month.ToString().PadLeft(2, '0');
        string yearString = year.ToString().PadLeft(4, '0');
        string result = monthString + dayString + yearString;

        return result;
    }

    /// <summary>
    /// Reads month, day and year from fixed positions 0, 2 and 4. Short strings, non-digits or an
    /// impossible date throw, and callers catch that.
    /// </summary>
    private static DateTime ParseStamp(string inString)
    {
        int month = int.Parse(inString.Substring(0, 2));
        int day = int.Parse(inString.Substring(2, 2));
        int year = int.Parse(inString.Substring(4, 4));
        DateTime result = new DateTime(year, month, day);
        return result;
    }

    /// <summary>
    /// Returns whichever hive has a non-empty stamp; when both do, it returns the one with the
    /// earlier date, and a tie returns the HKEY_CURRENT_USER stamp. Parse errors here pass to the
    /// caller.
    /// </summary>
    private static string GetEarliestStamp()
    {
        string v = ReadStamp(true);
        string v2 = ReadStamp(false);

        //  if trial key exists in both hklm and hkcu, 
        //  we need to check which is earlier
        bool boolFlag1 = v != null && v != string.Empty;
        bool boolFlag2 = v2 != null && v2 != string.Empty;

        if (boolFlag1 == false)
        {
            return v2;
        }

        if (boolFlag2 == false)
        {
            return v;
        }

        DateTime dt = ParseStamp(v);
        DateTime dt2 = ParseStamp(v2);
        if (dt < dt2)
        {
            return v;
        }
        else
        {
            return v2;
        }

    }

    /// <summary>
    /// Reads the value named by resource 28990 and runs non-empty results through
    /// LicenseCodec.NormalizeLength8; any error yields null.
    /// </summary>
    private static string ReadStamp(bool inLocalMachine)
    {
        string result = null;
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
                result = (string)rk.GetValue(ResourceStrings.GetString(28990));
                if (result != null && result != string.Empty)
                {
                    result = LicenseCodec.NormalizeLength8(result);
                }

            }


        }
        catch
        {
            result = null;
        }
        finally
        {
            if (rk != null)
            {
                rk.Close();
            }
        }


        return result;
    }


    /// <summary>
    /// True when either hive holds a non-empty string under the value named by resource 28987;
    /// HKEY_LOCAL_MACHINE is checked first.
    /// </summary>
    private static bool HasTrialStamp()
    {
        bool v = false;
        if (TrialStampExists(true) == true)
        {
            v = true;
        }
        else
        {
            v = TrialStampExists(false);
        }
        return v;
    }

    private static bool TrialStampExists(bool inLocalMachine)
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
                object value = rk.GetValue(ResourceStrings.GetString(28987));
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
    /// Writes to HKEY_CURRENT_USER only when the HKEY_LOCAL_MACHINE write fails.
    /// </summary>
    private static void SaveTrialStamp()
    {
        if (WriteTrialStamp(true) == false)
        {
            WriteTrialStamp(false);
        }
    }



    /// <summary>
    /// Passes today's stamp through LicenseCodec.DecodeBlockAlt and stores it under the value named
    /// by resource 28984, creating the key path if needed. Returns false on any exception.
    /// </summary>
    private static bool WriteTrialStamp(bool inLocalMachine)
    {
        bool v = false;
        RegistryKey rk = null;
        try
        {
            string stamp = BuildTodayStamp();
            stamp = LicenseCodec.DecodeBlockAlt(stamp);

            string keylocation = AppHelpers.GetUserAgent();
            if (inLocalMachine)
            {
                rk = Registry.LocalMachine.CreateSubKey(keylocation);
            }
            else
            {
                rk = Registry.CurrentUser.CreateSubKey(keylocation);
            }
            if (rk != null)
            {
                rk.SetValue(ResourceStrings.GetString(28984), stamp);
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

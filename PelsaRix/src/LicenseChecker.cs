/*
 * Decides whether the application holds a valid activation key, and stores, reads and builds the
 * strings used for activation. Keys live as one string value under the registry path from
 * AppHelpers.GetAppIdentity, in both HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER. TryGetActiveKey
 * reads both, runs each through ValidateKey and picks one, caching the first accepted key that is
 * not flagged max. ValidateKey decodes a key with LicenseCodec.ComputeCode7 and matches parts of
 * the result against short codes built from the user name, machine name and network adapters.
 * BuildIdentityBase also combines these codes into the identity used for activation requests.
 * Errors are swallowed throughout, so most methods report false or null instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Management;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Win32;
using JaldaRel;


internal class LicenseChecker
{
    /// <summary>
    /// Minimum length a key is left-padded to with '0' before SaveKey or SaveMachineKey writes it.
    /// For example "AB12" is stored as "000AB12", and keys of seven or more characters are left
    /// unchanged.
    /// </summary>
    public const int PrimaryCode = 7;
    public const int SecondaryCode = 7;
    public const int TertiaryCode = 7;

    /// <summary>
    /// Name of the registry value that holds the key under the application's identity path; every
    /// read, write and existence check in both hives uses it.
    /// </summary>
    private static string keyValueName = AppConstants.GetPlaceholderText();
    /// <summary>
    /// Process-wide cache that TryGetActiveKey fills only when it accepts a key that is not max.
    /// Nothing in this class clears it, so later calls return the cached key without touching the
    /// registry.
    /// </summary>
    private static bool cachedIsLicensed = false;
    private static string cachedKey = null;


    /// <summary>
    /// Static-only helper; the private constructor stops instances from being created.
    /// </summary>
    private LicenseChecker() { }


    /// <summary>
    /// Trims the input and tests whether it begins with the marker held in resource string 31531;
    /// StripLicenseAttributes uses this to decide whether to remove wrapping characters.
    /// </summary>
    public static bool IsPrefixed(string inString)
    {
        inString = inString.Trim();
        if ((inString.StartsWith(ResourceStrings.GetString(31531))))
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Removes one character from each end of a trimmed key that carries the marker, so a
    /// 10-character marked key yields the 8 characters at indexes 1 through 8. A marked key of two
    /// characters or fewer becomes empty, and an unmarked key is returned only trimmed.
    /// </summary>
    private static string StripLicenseAttributes(string inString)
    {
        inString = inString.Trim();
        string val = inString;
        if ((IsPrefixed(inString)))
        {
            int len = inString.Length;
            if (len > 2)
            {
                val = inString.Substring(1, len - 2);
            }
            else
            {
                val = "";
            }
        }
        return val;
    }


    /// <summary>
    /// Decodes a key and accepts it if its decoded form matches this user, machine or network
    /// adapters. Fields are cut from the end of the decoded string; with length 10 they sit at
    /// indexes 3-4, 5-6, 7 and 8-9. The single character at len-3 selects the rule. Keys accepted
    /// through KeyValidator report inIsMax true with an expiry, while identity-matched keys keep
    /// inIsMax false and inExpiry at DateTime.MinValue. A null key, or a decoded string shorter
    /// than seven characters, throws inside the try and yields false.
    /// </summary>
    public static bool ValidateKey(string inString, out bool inIsMax, out DateTime inExpiry)
    {
        bool v = false;
        inIsMax = false;
        inExpiry = DateTime.MinValue;

        try
        {
            inString = inString.Trim();

            inString = StripLicenseAttributes(inString);

            // Every position check below works on this decoded string, not on the key as entered.
            string userAndMachineComponent = LicenseCodec.ComputeCode7(inString);

            int len = userAndMachineComponent.Length;

            int third = len - 2;
            int second = len - 3;
            int first = len - 5;
            int firstFirst = len - 7;

            string thirdComponent = userAndMachineComponent.Substring(third, 2);
            string secondComponent = userAndMachineComponent.Substring(second, 1);
            string firstComponent = userAndMachineComponent.Substring(first, 2);
            string firstFirstComponent = userAndMachineComponent.Substring(firstFirst, 2);

            // Rule from resource 31529: the decoded string must also end with resource 31575, and
            // the key is then accepted only if KeyValidator.TryValidateKey succeeds, which also
            // sets inExpiry.
            if (secondComponent == ResourceStrings.GetString(31529))
            {
                if (userAndMachineComponent.EndsWith(ResourceStrings.GetString(31575)) == false)
                {
                    return v;
                }

                if (KeyValidator.TryValidateKey(userAndMachineComponent, out inExpiry) == true)
                {
                    inIsMax = true;

                    RunState.MarkCut();
                    return true;
                }
                else
                {
                    return v;
                }
            }
            else if (secondComponent == ResourceStrings.GetString(31572))
            {
                // These are the last two characters of the decoded string, the same positions
                // thirdComponent covers.
                string spec2 = userAndMachineComponent.Substring(len - 2, 1);
                string spec1 = userAndMachineComponent.Substring(len - 1, 1);

                // The key is rejected here only when neither the user initial nor the machine
                // letter matches; one matching character is enough to move on to KeyValidator.
                if (spec2 != GetUserInitial() && spec1 != GetMachineLetter())
                {
                    return v;
                }

                if (KeyValidator.TryValidateKey(userAndMachineComponent, out inExpiry) == true)
                {
                    inIsMax = true;
                    RunState.MarkCut();
                    return true;
                }
                else
                {
                    return v;
                }
            }
            else if (secondComponent != ResourceStrings.GetString(31570))
            {
                return v;
            }


            // The three identity checks are tried in order and the first match accepts the key.
            // They compare the two-character user code with indexes len-7 to len-6, then the
            // machine code with len-5 to len-4, then look for any adapter address ending in the
            // last two characters.
            string userComponent = GetUserCode();

            if (userComponent == firstFirstComponent)
            {
                RunState.MarkCut();
                return true;
            }

            string machineComponent = GetMachineCode();

            if (machineComponent == firstComponent)
            {
                RunState.MarkCut();
                return true;
            }

            if (HasAdapterEndingWith(thirdComponent) == true)
            {
                RunState.MarkCut();
                return true;
            }


        }
        catch
        {

        }

        return v;
    }

    /// <summary>
    /// Returns only the success flag of TryGetActiveKey, so it shares that method's caching and
    /// hive order.
    /// </summary>
    public static bool IsLicensed()
    {
        string licenseString;
        bool resultIsMax;
        DateTime resultExpiry;

        return TryGetActiveKey(out licenseString, out resultIsMax, out resultExpiry);
    }


    /// <summary>
    /// Finds the key the application should use. After the first cached success it returns the
    /// cached key with inIsMax false and inExpiry at DateTime.MinValue. Otherwise it validates the
    /// HKEY_LOCAL_MACHINE value (the personal variables) and the HKEY_CURRENT_USER value (the
    /// machine variables). It picks, in order: a valid non-max HKLM key, a valid non-max HKCU key,
    /// the later-expiring of two valid max keys, then whichever single max key is valid.
    /// </summary>
    public static bool TryGetActiveKey(out string inString, out bool inIsMax, out DateTime inExpiry)
    {
        inString = null;
        inIsMax = false;
        inExpiry = DateTime.MinValue;

        if (cachedIsLicensed == true)
        {
            inString = cachedKey;
            inIsMax = false;
            return true;
        }

        bool v = false;

        try
        {
            // Without a non-empty string value in either hive, nothing is read and the method
            // returns false.
            if (HasStoredKey() == true)
            {
                string personalString = ReadStoredKey(true);
                string machineString = ReadStoredKey(false);

                bool personalIsMax = false;
                DateTime personalExpiry = DateTime.MinValue;

                bool personalIsValidFormat = false;
                if (personalString != null)
                {
                    personalIsValidFormat = ValidateKey(personalString, out personalIsMax, out personalExpiry);
                }

                bool machineIsMax = false;
                DateTime machineExpiry = DateTime.MinValue;

                bool machineIsValidFormat = false;
                if (machineString != null)
                {
                    machineIsValidFormat = ValidateKey(machineString, out machineIsMax, out machineExpiry);
                }


                // Only non-max keys are cached, so a max key and its expiry are validated again on
                // every call.
                if (personalIsValidFormat == true && personalIsMax == false)
                {
                    inString = personalString;
                    inIsMax = false;
                    cachedIsLicensed = true;
                    cachedKey = personalString;
                    v = true;
                }
                else
                if (machineIsValidFormat == true && machineIsMax == false)
                {
                    inString = machineString;
                    inIsMax = false;
                    cachedIsLicensed = true;
                    cachedKey = machineString;
                    v = true;
                }
                else
                if (personalIsValidFormat == true && personalIsMax == true &&
                    machineIsValidFormat != false && machineIsMax != false)
                {
                    // The comparison is strict, so equal expiry dates pick the HKCU key.
                    if (personalExpiry > machineExpiry)
                    {
                        inString = personalString;
                        inExpiry = personalExpiry;
                    }
                    else
                    {
                        inString = machineString;
                        inExpiry = machineExpiry;
                    }
                    inIsMax = true;
                    v = true;
                }
                else if (personalIsValidFormat == true)
                {
                    inString = personalString;
                    inExpiry = personalExpiry;
                    inIsMax = true;
                    v = true;
                }
                else if (machineIsValidFormat == true)
                {
                    inString = machineString;
                    inExpiry = machineExpiry;
                    inIsMax = true;
                    v = true;
                }
            }


        }
        catch
        {

        }

        return v;
    }


    /// <summary>
    /// Shows the modal ConfirmPromptForm and returns its result. The form is disposed in finally
    /// even if ShowDialog throws, and that exception still reaches the caller.
    /// </summary>
    public static DialogResult ShowActivationDialog()
    {
        DialogResult inResult = DialogResult.Cancel;

        ConfirmPromptForm confirmPromptForm = null;
        try
        {
            confirmPromptForm = new ConfirmPromptForm();
            System.Windows.Forms.DialogResult res = confirmPromptForm.ShowDialog();
            inResult = res;
        }
        finally
        {
            if (confirmPromptForm != null)
            {
                confirmPromptForm.Dispose();
            }
        }

        return inResult;
    }


    /// <summary>
    /// Writes a registry value through a separate helper executable in the assembly's folder. It is
    /// launched through the shell with the verb from resource 31604, and its argument line joins
    /// key path, value name and value with resource strings. The method blocks until the helper
    /// exits and swallows any start failure, so callers must read the value back to learn whether
    /// it was written.
    /// </summary>
    private static void RunRegistryHelper(string inKeyLocation, string inValueName, string inValue)
    {
        Process registryProcess = new Process();

        try
        {
            string appFolder = AppHelpers.GetAssemblyDirectory();

            string helperPath = appFolder + ResourceStrings.GetString(31568);

            registryProcess.StartInfo.FileName = helperPath;
            registryProcess.StartInfo.UseShellExecute = true;
            registryProcess.StartInfo.Verb = ResourceStrings.GetString(31604);

            registryProcess.StartInfo.Arguments = inKeyLocation +
                ResourceStrings.GetString(31614) + inValueName +
                ResourceStrings.GetString(31612) + inValue +
                ResourceStrings.GetString(31609);

            registryProcess.Start();

            registryProcess.WaitForExit();
        }
        catch
        {

        }
        finally
        {
            registryProcess.Close();
        }

    }

    /// <summary>
    /// Writes the padded key straight into HKEY_LOCAL_MACHINE from this process, creating the key
    /// path if needed. Any exception, such as missing write access to that hive, makes it return
    /// false.
    /// </summary>
    public static bool SaveMachineKey(string inString)
    {
        bool v = false;
        RegistryKey rk = null;
        try
        {
            inString = inString.Trim();

            inString = inString.PadLeft(PrimaryCode, '0');

            string keylocation = AppHelpers.GetAppIdentity();

            rk = Registry.LocalMachine.CreateSubKey(keylocation);


            if (rk != null)
            {
                rk.SetValue(keyValueName, inString);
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


    /// <summary>
    /// Stores a padded key in one hive. For HKEY_LOCAL_MACHINE it goes through RunRegistryHelper
    /// and counts as saved only if reading the value back gives the padded string. For
    /// HKEY_CURRENT_USER it writes directly and reports success once SetValue returns, without
    /// rereading.
    /// </summary>
    public static bool SaveKey(string inString, bool inToLocalMachine)
    {
        bool v = false;
        RegistryKey rk = null;
        try
        {
            inString = inString.Trim();

            inString = inString.PadLeft(PrimaryCode, '0');

            string keylocation = AppHelpers.GetAppIdentity();


            if (inToLocalMachine == true)
            {
                RunRegistryHelper(keylocation, keyValueName, inString);

                if (KeyExists(true) == true)
                {
                    string v2 = ReadStoredKey(true);
                    if (string.Compare(v2, inString) == 0)
                    {
                        v = true;
                    }
                }
            }
            else
            {
                rk = Registry.CurrentUser.CreateSubKey(keylocation);
                if (rk != null)
                {
                    rk.SetValue(keyValueName, inString);
                    v = true;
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
    /// Returns one of five resource strings picked at random. Next(0, 5) yields 0 through 4, so
    /// every draw hits a case and the initial value serves only as a default.
    /// </summary>
    private static string GetRandomSuffix()
    {
        string v = ResourceStrings.GetString(31591);

        Random r = new Random();

        int no = r.Next(0, 5);
        switch (no)
        {
            case 0:
                v = ResourceStrings.GetString(31591);
                break;
            case 1:
                v = ResourceStrings.GetString(31589);
                break;
            case 2:
                v = ResourceStrings.GetString(31587);
                break;
            case 3:
                v = ResourceStrings.GetString(31585);
                break;
            case 4:
                v = ResourceStrings.GetString(31599);
                break;
        }

        return v;
    }


    /// <summary>
    /// Builds the activation request text: resource 31597, then AppHelpers.ComputeCheckCode of the
    /// identity string, then a random suffix. Resource 31595 is appended unless both
    /// RunState.IsFlagX and RunState.IsFlagY are true. Because of the suffix, two requests from the
    /// same machine can differ.
    /// </summary>
    public static string BuildActivationRequest()
    {
        string identity = BuildIdentityBase();
        string v = ResourceStrings.GetString(31597) + AppHelpers.ComputeCheckCode(identity) + GetRandomSuffix();

        if (RunState.IsFlagX() == false ||
            RunState.IsFlagY() == false)
        {
            v = v + ResourceStrings.GetString(31595);
        }
        return v;
    }

    /// <summary>
    /// Returns the identity string passed through LicenseCodec.NormalizeLength7.
    /// </summary>
    public static string GetHashedSignature()
    {
        string identity = BuildIdentityBase();
        return LicenseCodec.NormalizeLength7(identity);
    }

    /// <summary>
    /// Concatenates user code, machine code, the separator from resource 31593 and the adapter
    /// code; for user name "user7" and machine name "pc-42" the first two parts are "U7" and "P2".
    /// Each part falls back to its resource default when the name or address cannot be used.
    /// </summary>
    public static string BuildIdentityBase()
    {
        string userCode = GetUserCode();
        string machineCode = GetMachineCode();
        string adapterCode = GetAdapterCode();
        return userCode + machineCode + ResourceStrings.GetString(31593) + adapterCode;
    }


    /// <summary>
    /// True when either hive holds a non-empty string key value; HKEY_LOCAL_MACHINE is checked
    /// first, and HKEY_CURRENT_USER only if it has none.
    /// </summary>
    private static bool HasStoredKey()
    {
        bool v = false;
        if (KeyExists(true) == true)
        {
            v = true;
        }
        else
        {
            v = KeyExists(false);
        }
        return v;
    }

    /// <summary>
    /// Opens the identity path read-only in the chosen hive and reports true only for a string
    /// value of length one or more. A missing path, a non-string value or any exception gives
    /// false.
    /// </summary>
    private static bool KeyExists(bool inLocalMachine)
    {
        bool v = false;
        RegistryKey rk = null;
        try
        {
            string keylocation = AppHelpers.GetAppIdentity();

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
                object value = rk.GetValue(keyValueName);
                if (value is string)
                {
                    string str = (string)value;
                    if (str.Length > 0)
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
    /// Prefers the HKEY_LOCAL_MACHINE value and falls back to HKEY_CURRENT_USER only when the first
    /// read gives null, so an empty string in HKLM is returned as is.
    /// </summary>
    public static string GetStoredKey()
    {
        string v = null;
        v = ReadStoredKey(true);
        if (v == null)
        {
            v = ReadStoredKey(false);
        }
        return v;
    }

    /// <summary>
    /// Returns the raw value from the chosen hive. It returns null when the path or value is
    /// missing, or when the value is not a string, because the failing cast is caught.
    /// </summary>
    private static string ReadStoredKey(bool inLocalMachine)
    {
        string v = null;
        RegistryKey rk = null;
        try
        {
            string keylocation = AppHelpers.GetAppIdentity();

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
                v = (string)rk.GetValue(keyValueName);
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
    /// Queries WMI for every instance of the class named by resource 31383 and collects the
    /// property named by resource 31419. When asked, it keeps only instances whose boolean property
    /// from resource 31413 is true. Entries may be null, and the result is null when nothing was
    /// collected or the query fails.
    /// </summary>
    private static string[] GetAdapterAddresses(bool inOnlyEnabled)
    {
        string[] v = null;
        try
        {
            ManagementClass adapterClass = new ManagementClass(ResourceStrings.GetString(31383));
            ArrayList values = new ArrayList();

            foreach (ManagementObject adapter in adapterClass.GetInstances())
            {
                if (inOnlyEnabled)
                {
                    if ((bool)adapter[ResourceStrings.GetString(31413)])
                    {
                        values.Add(adapter[ResourceStrings.GetString(31419)]);
                    }
                }
                else
                {
                    values.Add(adapter[ResourceStrings.GetString(31419)]);
                }
            }

            if (values.Count > 0)
            {
                string[] result = new string[values.Count];
                values.CopyTo(result);
                v = result;
            }
        }
        catch
        {

        }

        return v;
    }

    /// <summary>
    /// Case-insensitive suffix test over all adapters, enabled or not, skipping null entries.
    /// </summary>
    private static bool HasAdapterEndingWith(string inString)
    {
        bool v = false;
        inString = inString.ToUpper();
        string[] addresses = GetAdapterAddresses(false);
        if (addresses != null)
        {
            for (int i = 0; i < addresses.Length; i++)
            {
                string address = addresses[i];
                if (address != null)
                {
                    address = address.ToUpper();
                    if (address.EndsWith(inString))
                    {
                        v = true;
                        break;
                    }
                }
            }
        }
        return v;
    }

    /// <summary>
    /// Takes the last two characters of the first enabled adapter's uppercased address; an address
    /// ending "5e" gives "5E". If either character is not an uppercase letter or digit, such as
    /// ':', or no usable address exists, the resource 31392 default is kept.
    /// </summary>
    private static string GetAdapterCode()
    {
        string v = ResourceStrings.GetString(31392);
        try
        {
            string[] addresses = GetAdapterAddresses(true);
            if (addresses != null && addresses.Length >= 1)
            {
                string address = addresses[0];
                if (address.Length >= 2)
                {
                    address = address.ToUpper();
                    char secondLast = address[address.Length - 2];
                    char last = address[address.Length - 1];
                    if (IsAlphaNumeric(secondLast) && IsAlphaNumeric(last))
                    {
                        v = new string(new char[] { secondLast, last });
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
    /// First character of the user code, which ValidateKey compares with the second-to-last decoded
    /// character.
    /// </summary>
    private static string GetUserInitial()
    {
        return GetUserCode().Substring(0, 1);
    }

    /// <summary>
    /// Uppercases the user name and keeps its first and last characters when both pass
    /// IsAlphaNumeric, so "user7" gives "U7". Names shorter than two characters keep the resource
    /// 31405 default.
    /// </summary>
    private static string GetUserCode()
    {
        string v = ResourceStrings.GetString(31405);
        try
        {
            string userName = Environment.UserName;
            if (userName != null && userName.Length >= 2)
            {
                userName = userName.ToUpper();
                char firstChar = userName[0];
                char lastChar = userName[userName.Length - 1];
                if (IsAlphaNumeric(firstChar) && IsAlphaNumeric(lastChar))
                {
                    v = new string(new char[] { firstChar, lastChar });
                }
            }
        }
        catch
        {

        }
        return v;
    }

    /// <summary>
    /// Second character of the machine code, which is the last character of the machine name when
    /// that name is usable.
    /// </summary>
    private static string GetMachineLetter()
    {
        return GetMachineCode().Substring(1, 1);
    }

    /// <summary>
    /// Same rule as GetUserCode, applied to the machine name: "pc-42" gives "P2", while a name
    /// ending in '-' keeps the resource 31402 default.
    /// </summary>
    private static string GetMachineCode()
    {
        string v = ResourceStrings.GetString(31402);
        try
        {
            string machineName = Environment.MachineName;
            if (machineName != null && machineName.Length >= 2)
            {
                machineName = machineName.ToUpper();
                char firstChar = machineName[0];
                char lastChar = machineName[machineName.Length - 1];
                if (IsAlphaNumeric(firstChar) && IsAlphaNumeric(lastChar))
                {
                    v = new string(new char[] { firstChar, lastChar });
                }
            }
        }
        catch
        {

        }
        return v;
    }

    /// <summary>
    /// Accepts A to Z and any character char.IsDigit treats as a decimal digit. Lowercase letters
    /// fail, so callers uppercase first.
    /// </summary>
    private static bool IsAlphaNumeric(char inChar)
    {
        bool isUpperLetter = inChar >= 'A' && inChar <= 'Z';
        bool isDigit = char.IsDigit(inChar);
        return isUpperLetter || isDigit;
    }

}

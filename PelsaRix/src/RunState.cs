using System;
using System.Globalization;

/// <summary>
/// What this run's licence, trial and usage checks found; the engine compares only when one allows it.
/// </summary>
internal static class RunState
{
    private static bool keyValid;       // a key validated
    private static bool trialRunning;   // the trial is within its days
    private static bool runsLeft;       // the usage count is below its limit
    private static bool flagX;          // online key accepted
    private static bool flagY;          // server answered

    public static void MarkCut() { keyValid = true; }
    public static void MarkUu() { trialRunning = true; }
    public static void MarkUv() { runsLeft = true; }
    public static void MarkFlagX() { flagX = true; }
    public static void MarkFlagY() { flagY = true; }
    public static bool IsFlagX() { return flagX; }
    public static bool IsFlagY() { return flagY; }

    /// <summary>False only when a key validated, or the trial is valid with runs left.</summary>
    public static bool ShouldRun()
    {
        return !(keyValid || (trialRunning && runsLeft));
    }

    /// <summary>The digits of a key's tail in reverse order.</summary>
    public static string TransformDigits(string digits)
    {
        char[] chars = digits.ToCharArray();
        Array.Reverse(chars);
        return new string(chars);
    }
}

/// <summary>
/// The trial as TrialManager keeps it (TrialManager.IsTrialValid() is true when the trial is over).
/// </summary>
internal static class TrialTracker
{
    /// <summary>Records the first use when there is none yet.</summary>
    public static void RecordTrialStart()
    {
        TrialManager.IsTrialValid();
    }

    public static bool IsTrialExpired()
    {
        return TrialManager.IsTrialValid();
    }
}

/// <summary>
/// Time-limited keys: the first four characters of the decoded code are the expiry, in days since 2000-01-01 (base 36).
/// </summary>
internal static class KeyValidator
{
    public static bool TryValidateKey(string decodedCode, out DateTime expiry)
    {
        expiry = DateTime.MinValue;
        try
        {
            int days = int.Parse(BaseConverter.ConvertBase(decodedCode.Substring(0, 4), 36, 10), CultureInfo.InvariantCulture);
            expiry = new DateTime(2000, 1, 1).AddDays(days);
        }
        catch (Exception)
        {
            return false;
        }
        return expiry >= DateTime.Today;
    }
}

using System;
using Microsoft.Win32;

/// <summary>
/// The options of the main and folder windows, kept in HKCU under the application's key as Settings keeps its values;
/// each default is the matching field initialiser of ComparisonForm/CompareForm.
/// </summary>
internal static class UserSettings
{
    public static bool TurnOffScreenUpdating { get { return ReadBool("dtq", false); } set { Write("dtq", value); } }
    public static bool TurnOffEvents { get { return ReadBool("dtr", true); } set { Write("dtr", value); } }
    public static bool TurnOffAutoCalc { get { return ReadBool("dts", true); } set { Write("dts", value); } }
    public static bool TurnOffUpdateLinks { get { return ReadBool("dtt", true); } set { Write("dtt", value); } }
    public static bool UnprotectWorksheets { get { return ReadBool("dtu", false); } set { Write("dtu", value); } }
    public static bool RemoveExistingColor { get { return ReadBool("duf", false); } set { Write("duf", value); } }
    public static bool UnhideSheetsRowsColumns { get { return ReadBool("dug", true); } set { Write("dug", value); } }
    public static bool UnhideWorkbooks { get { return ReadBool("duh", false); } set { Write("duh", value); } }
    public static bool AlignmentPlus { get { return ReadBool("duj", false); } set { Write("duj", value); } }
    public static bool CompareFormulas { get { return ReadBool("duk", true); } set { Write("duk", value); } }
    public static bool IgnoreCase { get { return ReadBool("dul", false); } set { Write("dul", value); } }
    public static bool UseA1Style { get { return ReadBool("dum", true); } set { Write("dum", value); } }
    public static bool CompactChanges { get { return ReadBool("dun", false); } set { Write("dun", value); } }
    public static bool ColorAlternateRows { get { return ReadBool("duo", true); } set { Write("duo", value); } }
    public static bool ColorPreciseOnReport { get { return ReadBool("dup", false); } set { Write("dup", value); } }
    public static bool EnsureWorksInternationally { get { return ReadBool("duq", false); } set { Write("duq", value); } }
    public static bool RoundAwayFromZero { get { return ReadBool("duv", true); } set { Write("duv", value); } }
    public static bool IgnoreSmartCharDiffs { get { return ReadBool("dux", false); } set { Write("dux", value); } }
    public static bool CompareNames { get { return ReadBool("duy", false); } set { Write("duy", value); } }
    public static bool AddHyperlinks { get { return ReadBool("duz", false); } set { Write("duz", value); } }
    public static bool CompareComments { get { return ReadBool("dva", false); } set { Write("dva", value); } }
    public static bool CompareVisualBasic { get { return ReadBool("dvb", false); } set { Write("dvb", value); } }
    public static bool CompareWholeWorkbooks { get { return ReadBool("dvc", false); } set { Write("dvc", value); } }
    public static bool AlignRows { get { return ReadBool("dvd", false); } set { Write("dvd", value); } }
    public static bool AlignColumns { get { return ReadBool("dve", false); } set { Write("dve", value); } }
    public static bool ColorDifferences { get { return ReadBool("dvf", false); } set { Write("dvf", value); } }
    public static bool InterpretModifiedAsAddDelete { get { return ReadBool("dvg", false); } set { Write("dvg", value); } }
    public static bool ColorPreciseOnWorkbooks { get { return ReadBool("dvh", false); } set { Write("dvh", value); } }
    public static bool ShowHelpAtStartup { get { return ReadBool("dvi", false); } set { Write("dvi", value); } }
    public static bool FirstRun { get { return ReadBool("dvj", true); } set { Write("dvj", value); } }
    public static string UnprotectPassword { get { return ReadString("EncodedFolderPath", ""); } set { Write("EncodedFolderPath", value); } }
    public static string LeftFolderPath { get { return ReadString("LeftFolderPath", ""); } set { Write("LeftFolderPath", value); } }
    public static string RightFolderPath { get { return ReadString("RightFolderPath", ""); } set { Write("RightFolderPath", value); } }
    public static string KeyColumns { get { return ReadString("RootTentmost", ""); } set { Write("RootTentmost", value); } }
    public static string KeyRows { get { return ReadString("RootBentmost", ""); } set { Write("RootBentmost", value); } }
    public static string AbsoluteTolerance { get { return ReadString("DefaultFolderOne", "0.001"); } set { Write("DefaultFolderOne", value); } }
    public static string RelativeTolerance { get { return ReadString("DefaultFolderTwo", "1"); } set { Write("DefaultFolderTwo", value); } }
    public static int ModifiedColor { get { return ReadInt("dua", 10079487); } set { Write("dua", value); } }
    public static int DeletedColor { get { return ReadInt("dub", 255); } set { Write("dub", value); } }
    public static int AddedColor { get { return ReadInt("duc", 65280); } set { Write("duc", value); } }
    public static int AlignRowColor { get { return ReadInt("due", 52479); } set { Write("due", value); } }
    public static int AlignColumnColor { get { return ReadInt("dud", 3355443); } set { Write("dud", value); } }
    public static int DecimalPlaces { get { return ReadInt("duu", 15); } set { Write("duu", value); } }
    public static WorkbookSession.ImportKind HideRows { get { return (WorkbookSession.ImportKind)ReadInt("AlignmentModeSetting", (int)WorkbookSession.ImportKind.KeepAllRows); } set { Write("AlignmentModeSetting", (int)value); } }
    public static WorkbookSession.FormatKind NumericMode { get { return (WorkbookSession.FormatKind)ReadInt("ComparisonModeSetting", (int)WorkbookSession.FormatKind.Exact); } set { Write("ComparisonModeSetting", (int)value); } }
    public static WorkbookSession.EncodingKind WhitespaceHandling { get { return (WorkbookSession.EncodingKind)ReadInt("WhitespaceModeSetting", (int)WorkbookSession.EncodingKind.TrimWhitespace); } set { Write("WhitespaceModeSetting", (int)value); } }

    private static bool ReadBool(string name, bool defaultValue)
    {
        return ReadString(name, defaultValue.ToString()) == bool.TrueString;
    }

    private static int ReadInt(string name, int defaultValue)
    {
        int value;
        return int.TryParse(ReadString(name, defaultValue.ToString()), out value) ? value : defaultValue;
    }

    private static string ReadString(string name, string defaultValue)
    {
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AppUtilities.GetAppTitle()))
        {
            object value = key == null ? null : key.GetValue(name);
            return value == null ? defaultValue : value.ToString();
        }
    }

    private static void Write(string name, object value)
    {
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AppUtilities.GetAppTitle()))
        {
            key.SetValue(name, value == null ? "" : value.ToString());
        }
    }
}

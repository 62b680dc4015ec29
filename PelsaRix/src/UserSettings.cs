using System;
using Microsoft.Win32;

/// <summary>
/// The options of the main and folder windows, kept in HKCU under the application's key as Settings keeps its values;
/// each default is the matching field initialiser of ComparisonForm/CompareForm.
/// </summary>
internal static class UserSettings
{
    public static bool dtq { get { return ReadBool("dtq", false); } set { Write("dtq", value); } }
    public static bool dtr { get { return ReadBool("dtr", true); } set { Write("dtr", value); } }
    public static bool dts { get { return ReadBool("dts", true); } set { Write("dts", value); } }
    public static bool dtt { get { return ReadBool("dtt", true); } set { Write("dtt", value); } }
    public static bool dtu { get { return ReadBool("dtu", false); } set { Write("dtu", value); } }
    public static bool duf { get { return ReadBool("duf", false); } set { Write("duf", value); } }
    public static bool dug { get { return ReadBool("dug", true); } set { Write("dug", value); } }
    public static bool duh { get { return ReadBool("duh", false); } set { Write("duh", value); } }
    public static bool duj { get { return ReadBool("duj", false); } set { Write("duj", value); } }
    public static bool duk { get { return ReadBool("duk", true); } set { Write("duk", value); } }
    public static bool dul { get { return ReadBool("dul", false); } set { Write("dul", value); } }
    public static bool dum { get { return ReadBool("dum", true); } set { Write("dum", value); } }
    public static bool dun { get { return ReadBool("dun", false); } set { Write("dun", value); } }
    public static bool duo { get { return ReadBool("duo", true); } set { Write("duo", value); } }
    public static bool dup { get { return ReadBool("dup", false); } set { Write("dup", value); } }
    public static bool duq { get { return ReadBool("duq", false); } set { Write("duq", value); } }
    public static bool duv { get { return ReadBool("duv", true); } set { Write("duv", value); } }
    public static bool dux { get { return ReadBool("dux", false); } set { Write("dux", value); } }
    public static bool duy { get { return ReadBool("duy", false); } set { Write("duy", value); } }
    public static bool duz { get { return ReadBool("duz", false); } set { Write("duz", value); } }
    public static bool dva { get { return ReadBool("dva", false); } set { Write("dva", value); } }
    public static bool dvb { get { return ReadBool("dvb", false); } set { Write("dvb", value); } }
    public static bool dvc { get { return ReadBool("dvc", false); } set { Write("dvc", value); } }
    public static bool dvd { get { return ReadBool("dvd", false); } set { Write("dvd", value); } }
    public static bool dve { get { return ReadBool("dve", false); } set { Write("dve", value); } }
    public static bool dvf { get { return ReadBool("dvf", false); } set { Write("dvf", value); } }
    public static bool dvg { get { return ReadBool("dvg", false); } set { Write("dvg", value); } }
    public static bool dvh { get { return ReadBool("dvh", false); } set { Write("dvh", value); } }
    public static bool dvi { get { return ReadBool("dvi", false); } set { Write("dvi", value); } }
    public static bool dvj { get { return ReadBool("dvj", true); } set { Write("dvj", value); } }
    public static string EncodedFolderPath { get { return ReadString("EncodedFolderPath", ""); } set { Write("EncodedFolderPath", value); } }
    public static string LeftFolderPath { get { return ReadString("LeftFolderPath", ""); } set { Write("LeftFolderPath", value); } }
    public static string RightFolderPath { get { return ReadString("RightFolderPath", ""); } set { Write("RightFolderPath", value); } }
    public static string RootTentmost { get { return ReadString("RootTentmost", ""); } set { Write("RootTentmost", value); } }
    public static string RootBentmost { get { return ReadString("RootBentmost", ""); } set { Write("RootBentmost", value); } }
    public static string DefaultFolderOne { get { return ReadString("DefaultFolderOne", "0.001"); } set { Write("DefaultFolderOne", value); } }
    public static string DefaultFolderTwo { get { return ReadString("DefaultFolderTwo", "1"); } set { Write("DefaultFolderTwo", value); } }
    public static int dua { get { return ReadInt("dua", 10079487); } set { Write("dua", value); } }
    public static int dub { get { return ReadInt("dub", 255); } set { Write("dub", value); } }
    public static int duc { get { return ReadInt("duc", 65280); } set { Write("duc", value); } }
    public static int due { get { return ReadInt("due", 52479); } set { Write("due", value); } }
    public static int dud { get { return ReadInt("dud", 3355443); } set { Write("dud", value); } }
    public static int duu { get { return ReadInt("duu", 15); } set { Write("duu", value); } }
    public static WorkbookSession.ImportKind AlignmentModeSetting { get { return (WorkbookSession.ImportKind)ReadInt("AlignmentModeSetting", (int)WorkbookSession.ImportKind.KeepAllRows); } set { Write("AlignmentModeSetting", (int)value); } }
    public static WorkbookSession.FormatKind ComparisonModeSetting { get { return (WorkbookSession.FormatKind)ReadInt("ComparisonModeSetting", (int)WorkbookSession.FormatKind.Exact); } set { Write("ComparisonModeSetting", (int)value); } }
    public static WorkbookSession.EncodingKind WhitespaceModeSetting { get { return (WorkbookSession.EncodingKind)ReadInt("WhitespaceModeSetting", (int)WorkbookSession.EncodingKind.TrimWhitespace); } set { Write("WhitespaceModeSetting", (int)value); } }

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

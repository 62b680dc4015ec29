/*
 * Saves user options as named values under a current-user registry subkey named by
 * AppUtilities.GetAppTitle(). Each public static property has a getter that calls ReadString,
 * ReadInt or ReadBool with a fallback value, and a setter that calls the matching writer. Value
 * names come from ResourceStrings.GetString by number. Readers fall back to the supplied default
 * when the subkey or value is missing, or when any exception occurs. Writers create the subkey if
 * needed and discard any exception. Every access opens and disposes the key again, so nothing is
 * cached between calls.
 */
using System.Text;
using System.IO;
using Microsoft.Win32;

internal class Settings
  {
  #region Fields
  #region Registry Keys
  private const string keyShowDiffsTogether = "ShowDiffsTogether";
  private const string keyShowIdenticalParagraphs = "ShowIdenticalParagraphs";
  private const string keyAlgorithmLevel = "AlgorithmLevel";
  private const string keyLookForMoves = "LookForMoves";
  private const string keyMinLenForMove = "MinAdjacentMatchesForMove";
  private const string keyOutputSpacing = "OutputSpacing";
  private const string keyLineNumbering = "LineNumbering";
  private const string keyIgnoreCase = "IgnoreCase";
  private const string keyNumberLinesOfContext = "NumberLinesOfContext";
  private const string keyUseVerticalFrames = "UseVerticalFrames";
  private const string keyDeleteTempOnExit = "DeleteTempFilesOnExit";
  private const string keyLastTempDelRequestDate = "LastTempDelRequestDate";
  private const string keyUseStrikeThru = "UseStrikeThru";
  private const string keyUseLineUnder = "UseLineUnder";
  private const string keyColorDeleted = "DeletedColor";
  private const string keyColorAdded = "AddedColor";
  private const string keyColorMovedUp = "MovedUpColor";
  private const string keyColorMovedDown = "MovedDownColor";
  private const string keyColorNotMoved = "NotChangedColor";
  private const string keyColorReorder1 = "LocalReorderColor1";
  private const string keyColorReorder2 = "LocalReorderColor2";
  private const string keyColorLineNumbers = "LineNumberColor";
  private const string keyIncludeSubDir = "IncludeSubDir";
  private const string keyDirCompareShow = "CompareDirShow";
  private const string keyDir1 = "Directory1";
  private const string keyDir2 = "Directory2";
  #endregion
  #region Defaults
  private const bool defaultShowDiffsTogether = true;
  private const int defaultAlgorithmLevel = 0;
  private const int defaultLookForMoves = 1;
  private const bool defaultShowIdenticalParagraphs = true;
  private const int defaultMinLenForMove = 5;
  private const int defaultOutputSpacing = 2;
  private const int defaultLineNumbering = 2;
  private const bool defaultNumberLinesOfContext = false;
  private const int defaultLinesOfContext = 4;
  private const bool defaultUseVerticalFrames = true;
  private const bool defaultDeleteTempOnExit = true;
  private const bool defaultUseStrikeThru = true;
  private const bool defaultUseLineUnder = true;
  private const int defaultDeletedColor = 0x000080;
  private const int defaultAddedColor = 0x408000;
  private const int defaultMovedToColor = 0x804000;
  private const int defaultMovedFromColor = 0x808080;
  private const int defaultNotMovedColor = 0x000000;
  private const int defaultReorder1Color = 0xdcf8ff;
  private const int defaultReorder2Color = 0xfff8f0;
  private const int defaultLineNumberColor = 0xcdfaff;
  private const bool defaultAddIncludeSubDir = true;
  private const string defaultDir1 = "";
  private const string defaultDir2 = "";
  #endregion
  #endregion
  /// <summary>
  /// Private, so no instance can be made; callers only use the static properties.
  /// </summary>
  private Settings()
    {
    }
  #region Application Settings
  /// <summary>
  /// Kept as the text of a bool; a missing or unparsable value reads back as true.
  /// </summary>
  public static bool ShowDiffsTogetherOption
    {
    get { return ReadBool(ResourceStrings.GetString(9806), true); }
    set { WriteBool(ResourceStrings.GetString(9840), value); }
    }
  public static bool ShowIdenticalParagraphsOption
    {
    get { return ReadBool(ResourceStrings.GetString(9826), true); }
    set { WriteBool(ResourceStrings.GetString(9621), value); }
    }
  /// <summary>
  /// Reads 128 when the value is absent or was not stored as an integer.
  /// </summary>
  public static int MaxLineWidth
    {
    get { return ReadInt(ResourceStrings.GetString(9624), 128); }
    set { WriteInt(ResourceStrings.GetString(9611), value); }
    }
  #endregion
  #region Rendered Colors
  /// <summary>
  /// Colors are stored as plain ints; the getter's second argument is returned when nothing usable
  /// is stored.
  /// </summary>
  public static int AddedColorValue
    {
    get { return ReadInt(ResourceStrings.GetString(9662), 4227072); }
    set { WriteInt(ResourceStrings.GetString(9635), value); }
    }
  public static int MovedUpColorValue
    {
    get { return ReadInt(ResourceStrings.GetString(9640), 8404992); }
    set { WriteInt(ResourceStrings.GetString(9691), value); }
    }
  public static int MovedDownColorValue
    {
    get { return ReadInt(ResourceStrings.GetString(9678), 8421504); }
    set { WriteInt(ResourceStrings.GetString(9727), value); }
    }
  public static int LineNumberColorValue
    {
    get { return ReadInt(ResourceStrings.GetString(9696), 0); }
    set { WriteInt(ResourceStrings.GetString(9488), value); }
    }
  public static int NotChangedColorValue
    {
    get { return ReadInt(ResourceStrings.GetString(9472), 14481663); }
    set { WriteInt(ResourceStrings.GetString(9533), value); }
    }
  public static int LocalReorderColor1Value
    {
    get { return ReadInt(ResourceStrings.GetString(9514), 16775408); }
    set { WriteInt(ResourceStrings.GetString(9543), value); }
    }
  public static int LocalReorderColor2Value
    {
    get { return ReadInt(ResourceStrings.GetString(9588), 13499135); }
    set { WriteInt(ResourceStrings.GetString(9572), value); }
    }
  #endregion
  #region Viewing Options
  /// <summary>
  /// An empty stored string is treated like a missing one, so both read back as the empty default.
  /// </summary>
  public static string LastOpenedFile
    {
    get { return ReadString(ResourceStrings.GetString(9364), ""); }
    set { WriteString(ResourceStrings.GetString(9357), value); }
    }
  public static bool VerticalFramesOption
    {
    get { return ReadBool(ResourceStrings.GetString(9382), true); }
    set { WriteBool(ResourceStrings.GetString(9428), value); }
    }
  /// <summary>
  /// The stored int is cast to ComparisonMode without a range check, so any stored number comes
  /// back as that enum value; absent means 0.
  /// </summary>
  public static ComparisonMode DisplayMode
    {
    get { return (ComparisonMode)ReadInt(ResourceStrings.GetString(9410), 0); }
    set { WriteInt(ResourceStrings.GetString(9466), (int)value); }
    }
  #endregion
  #region Temporary Files
  /// <summary>
  /// Reads true unless the stored text parses as false.
  /// </summary>
  public static bool DeleteTempFilesOption
    {
    get { return ReadBool(ResourceStrings.GetString(9234), true); }
    set { WriteBool(ResourceStrings.GetString(9221), value); }
    }
  #endregion
  #region Algorithm Settings
  /// <summary>
  /// Falls back to 5 when unset or stored as something other than a DWORD.
  /// </summary>
  public static int MinAdjacentMatchesCount
    {
    get { return ReadInt(ResourceStrings.GetString(9224), 5); }
    set { WriteInt(ResourceStrings.GetString(9262), value); }
    }
  /// <summary>
  /// Cast unchecked from the stored int; reads as (AlgorithmLevel)2 when nothing usable is stored.
  /// </summary>
  public static AlgorithmLevel Algorithm
    {
    get { return (AlgorithmLevel)ReadInt(ResourceStrings.GetString(9284), 2); }
    set { WriteInt(ResourceStrings.GetString(9334), (int)value); }
    }
  /// <summary>
  /// Same unchecked cast as the other enum settings, with 2 as the fallback number.
  /// </summary>
  public static DisplayMode LineNumberingMode
    {
    get { return (DisplayMode)ReadInt(ResourceStrings.GetString(9336), 2); }
    set { WriteInt(ResourceStrings.GetString(9322), (int)value); }
    }
  /// <summary>
  /// Falls back to 4 when unset.
  /// </summary>
  public static int ContextLines
    {
    get { return ReadInt(ResourceStrings.GetString(15260), 4); }
    set { WriteInt(ResourceStrings.GetString(15287), value); }
    }
  public static bool LookForMovesOption
    {
    get { return ReadBool(ResourceStrings.GetString(15266), true); }
    set { WriteBool(ResourceStrings.GetString(15312), value); }
    }
  /// <summary>
  /// Unlike the other bool options in this class, this one falls back to false, so case is
  /// respected until a user turns the option on.
  /// </summary>
  public static bool IgnoreCaseOption
    {
    get { return ReadBool(ResourceStrings.GetString(15310), false); }
    set { WriteBool(ResourceStrings.GetString(15347), value); }
    }
  public static bool UseStrikeThruOption
    {
    get { return ReadBool(ResourceStrings.GetString(15352), true); }
    set { WriteBool(ResourceStrings.GetString(15122), value); }
    }
  /// <summary>
  /// Stored as an int and cast to DiffMode; the fallback number is 1.
  /// </summary>
  public static DiffMode UnderlineStyle
    {
    get { return (DiffMode)ReadInt(ResourceStrings.GetString(15116), 1); }
    set { WriteInt(ResourceStrings.GetString(15165), (int)value); }
    }
  #endregion
  #region Directory Comparisons
  /// <summary>
  /// Falls back to true when the text is missing or unparsable.
  /// </summary>
  public static bool IncludeSubDirOption
    {
    get { return ReadBool(ResourceStrings.GetString(15150), true); }
    set { WriteBool(ResourceStrings.GetString(15184), value); }
    }
  /// <summary>
  /// An empty stored string reads back as the empty default, the same as an absent value.
  /// </summary>
  public static string Directory1Value
    {
    get { return ReadString(ResourceStrings.GetString(15170), ""); }
    set { WriteString(ResourceStrings.GetString(15223), value); }
    }
  public static string Directory2Value
    {
    get { return ReadString(ResourceStrings.GetString(15228), ""); }
    set { WriteString(ResourceStrings.GetString(15201), value); }
    }
  #endregion
  #region Private Method
  /// <summary>
  /// Returns defaultVal when the subkey is missing, the value is not a string (for example a
  /// DWORD), the stored string is empty, or any registry call throws.
  /// </summary>
  static string ReadString(string name, string defaultVal)
    {
    string val = defaultVal;
    try
      {
      string keyName = AppUtilities.GetAppTitle();
      // OpenSubKey opens the key read-only and returns null for a missing subkey instead of
      // creating it, so reading never adds registry entries.
      using (RegistryKey regKeyAppRoot = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyName))
        {
        if (regKeyAppRoot != null)
          {
          // Passing defaultVal means an absent value comes back as the default itself.
          object keyVal = regKeyAppRoot.GetValue(name, defaultVal);
          if (keyVal is string)
            {
            val = (string)keyVal;
            if (val == string.Empty)
              {
              val = defaultVal;
              }
            }
          }
        }
      }
    catch
      {
      }
    // Still holds defaultVal if any step above failed.
    return val;
    }
  /// <summary>
  /// A failed write is silent, so the next read returns the earlier stored value or the default.
  /// </summary>
  private static void WriteString(string name, string val)
    {
    try
      {
      string keyName = AppUtilities.GetAppTitle();
      // CreateSubKey opens the subkey for writing and creates it first if it is absent.
      using (RegistryKey regKeyAppRoot = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(keyName))
        {
        if (regKeyAppRoot != null)
          {
          regKeyAppRoot.SetValue(name, val);
          }
        }
      }
    catch
      {
      }
    }
  /// <summary>
  /// Returns defaultVal when the subkey is missing or the stored value cannot be unboxed as an int.
  /// </summary>
  static int ReadInt(string name, int defaultVal)
    {
    int val = defaultVal;
    try
      {
      string keyName = AppUtilities.GetAppTitle();
      using (RegistryKey regKeyAppRoot = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyName))
        {
        if (regKeyAppRoot != null)
          {
          // The unboxing cast only works for a value stored as a 32-bit DWORD. A string or other
          // kind of value throws, the exception is caught, and val keeps defaultVal.
          val = (int)regKeyAppRoot.GetValue(name, defaultVal);
          }
        }
      }
    catch
      {
      }
    return val;
    }
  /// <summary>
  /// Passing an int to SetValue stores a DWORD, which is the form ReadInt can unbox.
  /// </summary>
  private static void WriteInt(string name, int val)
    {
    try
      {
      string keyName = AppUtilities.GetAppTitle();
      using (RegistryKey regKeyAppRoot = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(keyName))
        {
        if (regKeyAppRoot != null)
          {
          regKeyAppRoot.SetValue(name, val);
          }
        }
      }
    catch
      {
      }
    }
  /// <summary>
  /// Booleans round-trip as text: WriteBool stores val.ToString(), that is "True" or "False", and
  /// bool.Parse reads it back.
  /// </summary>
  static bool ReadBool(string name, bool defaultVal)
    {
    bool val = defaultVal;
    try
      {
      string keyName = AppUtilities.GetAppTitle();
      using (RegistryKey regKeyAppRoot = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyName))
        {
        if (regKeyAppRoot != null)
          {
          // The default is passed as text, so an absent value parses back to defaultVal. A DWORD
          // value makes this string cast throw, and text other than true or false makes Parse
          // throw. Both cases leave defaultVal.
          string strRet = (string)regKeyAppRoot.GetValue(name, defaultVal.ToString());
          val = bool.Parse(strRet);
          }
        }
      }
    catch
      {
      }
    return val;
    }
  /// <summary>
  /// Writes the bool as text rather than a number, so ReadBool's string cast succeeds.
  /// </summary>
  private static void WriteBool(string name, bool val)
    {
    try
      {
      string keyName = AppUtilities.GetAppTitle();
      using (RegistryKey regKeyAppRoot = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(keyName))
        {
        if (regKeyAppRoot != null)
          {
          // ToString gives "True" or "False", which bool.Parse accepts back in any letter case.
          string strVal = val.ToString();
          regKeyAppRoot.SetValue(name, strVal);
          }
        }
      }
    catch
      {
      }
    }
  #endregion
  }

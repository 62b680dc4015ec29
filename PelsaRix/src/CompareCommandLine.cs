using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// The command line of a batch comparison: tokens /name:value, names not case sensitive
/// (the options that CompareHelpForm lists).
/// </summary>
class CompareCommandLine
{
  private static readonly string[] BoolOptions = {
    "colordifferences", "removeexistingcolor", "unhidesheetsrowscols", "compactchanges", "coloralternaterows",
    "colorpreciseondiffreport", "colorpreciseonworkbooks", "ensureworksinternationally", "stylea1", "caseinsensitive",
    "compareformulae", "roundawayfromzero", "interpretmodasadddel", "show", "ignoresmartchardiffs", "alignmentplus",
    "compareexcelnames", "addhyperlinks", "comparecomments", "unhideworkbooks", "unprotectworksheets",
    "turnoffscreenupdating", "turnoffevents", "turnoffautocalc", "turnoffupdatelinks" };
  private static readonly string[] TextOptions = {
    "inbook1", "inbook2", "report", "outbook1", "outbook2", "comparevisualbasic", "unprotectworksheetspassword",
    "sheets", "alignrows", "aligncolumns" };
  private static readonly string[] ColorOptions = {
    "modifiedcolor", "deletedcolor", "addedcolor", "alignrowcolor", "aligncolcolor" };
  private static readonly string[] HelpOptions = { "help", "?", "h" };

  // /hiderows:n and /whitespacehandling:n
  private static readonly WorkbookSession.ImportKind[] HideRowsKinds = {
    WorkbookSession.ImportKind.KeepAllRows, WorkbookSession.ImportKind.HideUnchangedRows,
    WorkbookSession.ImportKind.HideUnchangedRowsWithMargin, WorkbookSession.ImportKind.HideChangedRows,
    WorkbookSession.ImportKind.HideChangedRowsWithMargin };
  private static readonly WorkbookSession.EncodingKind[] WhitespaceKinds = {
    WorkbookSession.EncodingKind.TrimWhitespace, WorkbookSession.EncodingKind.KeepWhitespace,
    WorkbookSession.EncodingKind.RemoveWhitespace };

  private string[] args;
  private Dictionary<string, string> options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
  private bool helpRequested;
  private List<string> sheets;
  private int[] keyColumns;
  private int[] keyRows;


  public CompareCommandLine
    (string[] args)
  {
    this.args = (args != null) ? args : new string[0];
  }


  public bool ArgumentsPresent
  {
    get { return args.Length > 0; }
  }


  public bool HelpRequested
  {
    get { return helpRequested; }
  }


  // /ensureworksinternationally: start Excel with the English culture
  public bool EnsureWorksInternationally
  {
    get { return GetFlag("ensureworksinternationally", false); }
  }


  // /unprotectworksheets
  public bool UnprotectWorksheets
  {
    get { return GetFlag("unprotectworksheets", false); }
  }


  // /unprotectworksheetspassword
  public string UnprotectPassword
  {
    get { return GetText("unprotectworksheetspassword", ""); }
  }


  // /turnoffevents
  public bool TurnOffEvents
  {
    get { return GetFlag("turnoffevents", true); }
  }


  public void ParseArguments
    ()
  {
    foreach (string arg in args)
    {
      string token = arg.Trim();
      if (token.Length < 2 || token[0] != '/')
      {
        throw new InvalidOptionException("Unrecognized command line token: " + arg + "\nThe tokens are /name:value.");
      }

      int colon = token.IndexOf(':');
      string name = (colon < 0 ? token.Substring(1) : token.Substring(1, colon - 1)).ToLowerInvariant();
      string value = (colon < 0 ? null : token.Substring(colon + 1).Trim().Trim('"'));

      if (Array.IndexOf(HelpOptions, name) >= 0 && value == null)
      {
        helpRequested = true;
        continue;
      }

      bool isBool = Array.IndexOf(BoolOptions, name) >= 0;
      bool isColor = Array.IndexOf(ColorOptions, name) >= 0;
      bool isNumber = name == "hiderows" || name == "whitespacehandling" || name == "comparemaxdecimalplaces" ||
                      name == "compareminimumdifference" || name == "compareminpercentdifference";
      if (!isBool && !isColor && !isNumber && Array.IndexOf(TextOptions, name) < 0)
      {
        throw new InvalidOptionException("Unknown command line option: " + arg);
      }
      if (value == null || (value.Length == 0 && name != "unprotectworksheetspassword"))
      {
        throw new InvalidOptionException("Missing value of command line option: " + arg);
      }
      if (options.ContainsKey(name))
      {
        throw new InvalidOptionException("Command line option given more than once: " + arg);
      }

      if (isBool && string.Compare(value, "true", true) != 0 && string.Compare(value, "false", true) != 0)
      {
        throw new InvalidOptionException("Command line option " + name + " must be true or false: " + arg);
      }
      if (isColor)
      {
        ParseInteger(name, value, 1, AppConstants.SwatchCount);
      }
      if (name == "hiderows")
      {
        ParseInteger(name, value, 0, HideRowsKinds.Length - 1);
      }
      if (name == "whitespacehandling")
      {
        ParseInteger(name, value, 0, WhitespaceKinds.Length - 1);
      }
      if (name == "comparemaxdecimalplaces")
      {
        ParseInteger(name, value, 0, 15);
      }
      if (name == "compareminimumdifference" || name == "compareminpercentdifference")
      {
        ParseNumber(name, value);
      }

      options[name] = value;
    }
  }


  public void ValidateOptions
    ()
  {
    foreach (string name in new string[] { "inbook1", "inbook2" })
    {
      if (!options.ContainsKey(name))
      {
        throw new InvalidOptionException("The command line option /" + name + ":\"file\" is required.");
      }
      if (!File.Exists(GetPath(name)))
      {
        throw new InvalidOptionException("The workbook of /" + name + " does not exist: " + GetPath(name));
      }
    }
    if (string.Compare(GetMainFilePath(), GetSecondaryFilePath(), true) == 0)
    {
      throw new InvalidOptionException("/inbook1 and /inbook2 must name different workbooks.");
    }

    int tolerances = 0;
    foreach (string name in new string[] { "compareminimumdifference", "compareminpercentdifference", "comparemaxdecimalplaces" })
    {
      if (options.ContainsKey(name))
        tolerances++;
    }
    if (tolerances > 1)
    {
      throw new InvalidOptionException("Only one of /compareminimumdifference, /compareminpercentdifference and " +
                                       "/comparemaxdecimalplaces may be given.");
    }

    if (options.ContainsKey("comparevisualbasic") && !Directory.Exists(GetPath("comparevisualbasic")))
    {
      throw new InvalidOptionException("The directory of /comparevisualbasic does not exist: " + GetPath("comparevisualbasic"));
    }

    try
    {
      sheets = options.ContainsKey("sheets") ? SplitList(options["sheets"]) : null;
      if (options.ContainsKey("alignrows"))
      {
        keyColumns = CacheFolders.ParseKeyList(SplitList(options["alignrows"]));
      }
      if (options.ContainsKey("aligncolumns"))
      {
        List<int> rows = new List<int>();
        foreach (string item in SplitList(options["aligncolumns"]))
        {
          rows.Add(ParseInteger("aligncolumns", item, 1, int.MaxValue));
        }
        keyRows = CacheFolders.ParseKeyList(rows);
      }
    }
    catch (ComparisonException ex)
    {
      throw new InvalidOptionException(ex.Message);
    }
  }


  public string GetMainFilePath
    ()
  {
    return GetPath("inbook1");
  }


  public string GetSecondaryFilePath
    ()
  {
    return GetPath("inbook2");
  }


  // the /sheets list, or null
  public List<string> GetSheetList
    ()
  {
    return sheets;
  }


  // sheets of the first workbook
  public List<string> GetFirstSheetNames
    ()
  {
    if (sheets == null)
      return new List<string>();
    if (sheets.Count == 2 && IsDelimiterInput())
      return new List<string>(new string[] { sheets[0] });
    return new List<string>(sheets);
  }


  // sheets of the second workbook
  public List<string> GetSecondSheetNames
    ()
  {
    if (sheets == null)
      return new List<string>();
    if (sheets.Count == 2 && IsDelimiterInput())
      return new List<string>(new string[] { sheets[1] });
    return new List<string>(sheets);
  }


  // the comparison options; the colours are used where no colour option is given
  public WorkbookSession CreateComparisonOptions
    (int modifiedColor, int deletedColor, int addedColor, int alignRowColor, int alignColumnColor)
  {
    WorkbookSession.FormatKind format = WorkbookSession.FormatKind.Exact;
    if (options.ContainsKey("comparemaxdecimalplaces"))
      format = WorkbookSession.FormatKind.RoundedDigits;
    else if (options.ContainsKey("compareminimumdifference"))
      format = WorkbookSession.FormatKind.AbsoluteDifference;
    else if (options.ContainsKey("compareminpercentdifference"))
      format = WorkbookSession.FormatKind.PercentDifference;

    WorkbookSession.ModeKind mode = (sheets != null) ? WorkbookSession.ModeKind.SelectedSheets : WorkbookSession.ModeKind.WholeWorkbooks;
    string vbaFolder = options.ContainsKey("comparevisualbasic") ? GetPath("comparevisualbasic") : null;

    return new WorkbookSession(mode, null, null, null, null,
      GetFlag("compareformulae", true), GetFlag("caseinsensitive", false), GetFlag("stylea1", true),
      keyColumns != null, keyRows != null,
      GetFlag("colordifferences", true), true,
      GetFlag("compactchanges", false), GetFlag("coloralternaterows", true), GetFlag("colorpreciseondiffreport", false),
      EnsureWorksInternationally, keyColumns, keyRows,
      GetFlag("removeexistingcolor", false), GetFlag("unhidesheetsrowscols", true),
      HideRowsKinds[GetInteger("hiderows", 0)],
      GetColor("modifiedcolor", modifiedColor), GetColor("deletedcolor", deletedColor), GetColor("addedcolor", addedColor),
      GetColor("alignrowcolor", alignRowColor), GetColor("aligncolcolor", alignColumnColor),
      GetPath("outbook1"), GetPath("outbook2"), GetPath("report"),
      format, GetNumber("compareminimumdifference", 0.001), GetNumber("compareminpercentdifference", 1d),
      GetInteger("comparemaxdecimalplaces", 15), GetFlag("roundawayfromzero", true),
      WhitespaceKinds[GetInteger("whitespacehandling", 0)],
      true, GetFlag("alignmentplus", false), GetFlag("show", false), GetFlag("ignoresmartchardiffs", false),
      GetFlag("interpretmodasadddel", false), GetFlag("colorpreciseonworkbooks", false),
      GetFlag("compareexcelnames", false), GetFlag("addhyperlinks", false), GetFlag("comparecomments", false),
      GetMainFilePath(), GetSecondaryFilePath(), vbaFolder, GetFlag("unhideworkbooks", false),
      GetFlag("turnoffscreenupdating", false), TurnOffEvents, GetFlag("turnoffautocalc", true),
      GetFlag("turnoffupdatelinks", true));
  }


  private bool IsDelimiterInput
    ()
  {
    return AppHelpers.IsDelimitedTextFile(GetMainFilePath()) || AppHelpers.IsDelimitedTextFile(GetSecondaryFilePath());
  }


  private bool GetFlag
    (string name, bool defaultValue)
  {
    string value;
    if (!options.TryGetValue(name, out value))
      return defaultValue;
    return string.Compare(value, "true", true) == 0;
  }


  private string GetText
    (string name, string defaultValue)
  {
    string value;
    return options.TryGetValue(name, out value) ? value : defaultValue;
  }


  // full path of a file or directory option, or null when absent
  private string GetPath
    (string name)
  {
    string value = GetText(name, null);
    if (value == null)
      return null;
    try
    {
      return Path.GetFullPath(value);
    }
    catch (Exception ex)
    {
      throw new InvalidOptionException("Invalid path in /" + name + ": " + value + " (" + ex.Message + ")");
    }
  }


  private int GetInteger
    (string name, int defaultValue)
  {
    return options.ContainsKey(name) ? int.Parse(options[name], CultureInfo.InvariantCulture) : defaultValue;
  }


  private double GetNumber
    (string name, double defaultValue)
  {
    return options.ContainsKey(name) ? double.Parse(options[name], CultureInfo.InvariantCulture) : defaultValue;
  }


  // an option /...color:n is an index 1..56 of the Excel palette
  private int GetColor
    (string name, int defaultValue)
  {
    return options.ContainsKey(name) ? AppConstants.Instance.PaletteColors[GetInteger(name, 0) - 1] : defaultValue;
  }


  private static int ParseInteger
    (string name, string text, int min, int max)
  {
    int value;
    if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) || value < min || value > max)
    {
      throw new InvalidOptionException("Command line option " + name + " needs a whole number from " + min +
                                       (max == int.MaxValue ? " up" : " to " + max) + ": " + text);
    }
    return value;
  }


  private static double ParseNumber
    (string name, string text)
  {
    double value;
    if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value < double.Epsilon)
    {
      throw new InvalidOptionException("Command line option " + name + " needs a number of at least " +
                                       double.Epsilon + ": " + text);
    }
    return value;
  }


  private static List<string> SplitList
    (string text)
  {
    List<string> items = new List<string>();
    foreach (string part in text.Split(','))
    {
      string item = part.Trim().Trim('"');
      if (item.Length == 0)
      {
        throw new InvalidOptionException("Empty item in the list: " + text);
      }
      items.Add(item);
    }
    return items;
  }
}

/*
 * Holds the application's fixed settings in one place: numeric limits, negative status codes,
 * typographic characters, palette values, file names and report titles as compile-time constants,
 * plus a few resource-backed strings and tables. Constants are read without any instance. The
 * parallel label, width and kind arrays are instance fields reached through the single shared
 * Instance, so their ResourceStrings lookups run once, when that instance is built. The static Get
 * methods either fetch a localized string by a fixed id on each call or return a fixed layout
 * number. PaletteColors feeds the swatch grid in the color picker, which converts each entry with
 * ColorTranslator.FromWin32.
 */
using System;
using System.Text;

sealed class AppConstants
{
    /// <summary>
    /// Entries are Win32 COLORREF values, so ColorTranslator.FromWin32 reads the low byte as red
    /// and the high byte as blue, and 0x0000FF comes out red. The array holds 56 entries, exactly
    /// SwatchCount, and the color picker indexes it from 0 to SwatchCount - 1, so it must never be
    /// shorter. Some values appear twice, for example 0x800000 and 0x663399.
    /// </summary>
    public readonly int[] PaletteColors = { 0x000000, 0xFFFFFF, 0x0000FF, 0x00FF00, 0xFF0000, 0x00FFFF,
                                0xFF00FF, 0xFFFF00, 0x000080, 0x008000, 0x800000, 0x008080,
                                0x800080, 0x808000, 0xC0C0C0, 0x808080, 0xFF9999,
                                0x663399, 0xCCFFFF, 0xFFFFCC, 0x660066, 0x8080FF, 0xCC6600,
                                0xFFCCCC, 0x800000, 0xFF00FF, 0x00FFFF, 0xFFFF00, 0x800080, 0x000080,
                                0x808000, 0xFF0000, 0xFFCC00, 0xFFFFCC, 0xCCFFCC, 0x99FFFF, 0xFFCC99,
                                0xCC99FF, 0xFF99CC, 0x99CCFF, 0xFF6633, 0xCCCC33, 0x00CC99, 0x00CCFF,
                                0x0099FF, 0x0066FF, 0x996666, 0x969696, 0x663300, 0x669933, 0x003300,
                                0x003333, 0x003399, 0x663399, 0x993333, 0x333333 };
    public const int MaxTextBufferSize = 512;
    public const int RetryCount = 4;
    public const int MaxCellCount = 10000;
    public const string CsvExtension = ".csv";
    /// <summary>
    /// NoIndex and every code below it are negative, so they cannot collide with a real index of 0
    /// or more. The -1 here is also what the sparse stores report for MinIndex and MaxIndex when
    /// they are empty.
    /// </summary>
    public const int NoIndex = -1;
    public const int ResultUnknown = -2;
    public const int ResultNotFound = -3;
    public const int CodeSkipped = -4;
    public const int CodeCancelled = -5;
    public const int CodeInvalid = -6;
    public const int CodeTimeout = -7;
    public const int CodeAborted = -8;
    public const int CodeFailed = -9;
    public const int CodeFatal = -101;
    public const int CodeAccessDenied = -102;
    public const int IndentWidth = 8;
    public const char LeftSingleQuote = '‘';
    public const char RightSingleQuote = '’';
    public const char LeftDoubleQuote = '“';
    public const char RightDoubleQuote = '”';
    public const char EnDash = '–';
    public const char ApostropheChar = '\'';
    public const char QuoteChar = '"';
    public const char HyphenChar = '-';
    public const int HeaderRowHeight = 14;
    public const string RegistrationExeName = "PelsaRixRegistration.exe";
    public const int MaxByteValue = 255;
    public const int MaxPreviewLength = 900;
    public const string TruncatedSuffix = "... truncated ";
    public const int LastBitMask = 31;
    public const int ChannelCount = 3;
    public const int ColorIndexMask = 15;
    public const int NoColorIndex = 0;
    public const int SwatchCount = 56;
    /// <summary>
    /// These use the same Win32 byte order as PaletteColors, and every value here also appears in
    /// that array, so read them through FromWin32 rather than as 0xRRGGBB.
    /// </summary>
    public const int PaletteLightBlue = 0x99CCFF;
    public const int PaletteLightGray = 0xCCFFCC;
    public const int PaletteDarkGray = 0x333333;
    public const int PaletteGold = 0x00CCFF;
    public const int PaletteGreen = 0x00FF00;
    public const int PalettePeriwinkle = 0xFF9999;
    public const int PalettePaleBlue = 0xFFCCCC;
    public const int PaletteCyanBlue = 0xFFCC00;
    public const int PaletteYellow = 0x00FFFF;
    public const int PaletteDarkGreen = 0x008000;
    public const int PaletteRed = 0x0000FF;
    public const int PaletteIndigo = 0x993333;
    public const int PalettePaleTurquoise = 0xFFCC99;
    public const int PalettePaleYellow = 0xCCFFFF;
    public const string PathSeparator = "\\";
    public const int ExtendedBufferSize = 2048;
    /// <summary>
    /// UpdatePackageFileName matches the last path segment of UpdatePackageUrl. UpdateTimeoutMs is
    /// 30 seconds.
    /// </summary>
    public const string UpdateManifestUrl = "http://www.melrofen.com/exceldiff/pelsarix3net4updatesnewbuild1/updates.xml";
    public const string UpdatePackageUrl = "http://www.melrofen.com/exceldiff/pelsarix3net4updatesnewbuild1/exceldiff.msi";
    public const string UpdatePackageFileName = "exceldiff.msi";
    public const int UpdateTimeoutMs = 30000;
    public const string UpdaterExeName = "PelsaRixUpdater.exe";
    public const string HelpFileName = "pelsarix.chm";
    public const string Options = "options";
    public const string Color = "color";
    public const string Rows = "rows";
    public const string Columns = "columns";
    public const string Folders = "folders";
    public const string Protected = "protected";
    public const string Problems = "problems";
    public const string PurchaseUrl = "www.melrofen.com/xldiffpurchase.html";
    public const string HelpUrl = "http://www.melrofen.com/xldiffhelp.html";
    public const string SalesEmail = "sales@melrofen.com";
    public const string VendorSite = "www.melrofen.com";
    public const string ErrorLabel = "Error";
    public const string NotApplicableText = "N.A.";
    public const string ProductName = "Melrofen PelsaRix";
    public const string GeneratedPrefix = "Generated: ";
    public const string GeneratedBySuffix = " by Melrofen PelsaRix";
    public const int ReportRowLimit = 60;
    public const int ReportColumnLimit = 50;
    public const int MaxDiffItems = 1000;
    public const int MaxFormulaItems = 1000;
    public const int MaxNameLength = 100;
    public const int IndentSpaces = 4;
    public const int MaxTitleLength = 80;
    public const int MaxCommentLength = 80;
    public const string FormulaRangeNote = "For multi-cell ranges of equivalent formulae, the one A1 style formulae shown is relative to the first cell of the range.";
    public const string ProtectedSheetsMessage = "One or both sheets are protected";
    public const string NoMatchingSheetMessage = "No matching sheet was found";
    public const int DefaultBlockSize = 64;
    public const int HashBucketCount = 521;
    public const int MaxCacheEntries = 512;
    public const int MaxHistoryEntries = 512;
    public const int WordBitCount = 32;
    public const int ExcelStyleFlags = 16411;
    public const int MaxRecordLength = 8192;
    public const string ComparisonSummaryTitle = "Comparison Summary";
    /// <summary>
    /// Each Prefix variant is its title followed by a colon and a space, ready for a name to be
    /// appended; the formula and value prefixes have no bare-title partner.
    /// </summary>
    public const string ComparisonSummaryPrefix = "Comparison Summary: ";
    public const string FormulaComparisonTitlePrefix = "Worksheet Comparison (Formulae): ";
    public const string ValueComparisonTitlePrefix = "Worksheet Comparison (Values): ";
    public const string NamesComparisonTitle = "Excel Names Comparison";
    public const string NamesComparisonTitlePrefix = "Excel Names Comparison: ";
    public const string CommentsComparisonTitle = "Excel Comments Comparison";
    public const string CommentsComparisonTitlePrefix = "Excel Comments Comparison: ";

    /// <summary>
    /// Created by the static initializer the first time the class is touched. That also runs the
    /// instance field initializers, and so every ResourceStrings lookup in the arrays below, which
    /// means ResourceStrings must already work at that point.
    /// </summary>
    static AppConstants instance = new AppConstants();
    /// <summary>
    /// Private so that Instance is the only object; callers reach the arrays through
    /// AppConstants.Instance.
    /// </summary>
    private AppConstants()
    {
    }

    public static AppConstants Instance
    {
        get { return AppConstants.instance; }
    }

    /// <summary>
    /// Each text getter looks its string up by a fixed resource id on every call; nothing is cached
    /// in this class.
    /// </summary>
    public static string GetTitleText()
    {
        return ResourceStrings.GetString(18700);
    }

    public static string GetHeaderText()
    {
        return ResourceStrings.GetString(18740);
    }

    public static string GetFooterText()
    {
        return ResourceStrings.GetString(18745);
    }

    public static string GetLinkText()
    {
        return ResourceStrings.GetString(18734);
    }

    public static string GetMenuText()
    {
        return ResourceStrings.GetString(18789);
    }

    public static string GetTooltipText()
    {
        return ResourceStrings.GetString(18608);
    }

    public static string GetPlaceholderText()
    {
        return ResourceStrings.GetString(18639);
    }

    /// <summary>
    /// Layout defaults come back as literals from methods (10, 36 and 20), unlike the const fields
    /// above, so they cannot be used where a compile-time constant is required.
    /// </summary>
    public static int GetDefaultRowHeight()
    {
        return 10;
    }

    public static int GetDefaultColumnWidth()
    {
        return 36;
    }

    public static int GetDefaultPadding()
    {
        return 20;
    }

    public static string GetStatusText()
    {
        return ResourceStrings.GetString(18679);
    }

    public static string GetCaptionText()
    {
        return ResourceStrings.GetString(18675);
    }

    /// <summary>
    /// FilterLabels, FilterLengths and FilterKinds are parallel: element i of each describes the
    /// same item, so all three must keep the same length (3). The first two labels share one
    /// resource id.
    /// </summary>
    public readonly string[] FilterLabels = { ResourceStrings.GetString(19148), ResourceStrings.GetString(19148), ResourceStrings.GetString(19198) };

    public readonly int[] FilterLengths = { 46, 46, 32 };

    public readonly char[] FilterKinds = { 'L', 'L', 'L' };

    /// <summary>
    /// ColumnLabels, ColumnWidths and ColumnKinds line up index by index, five entries each.
    /// </summary>
    public readonly string[] ColumnLabels = {
            ResourceStrings.GetString(18963),
            ResourceStrings.GetString(18973),
            ResourceStrings.GetString(19004),
            ResourceStrings.GetString(19035),
            ResourceStrings.GetString(19046) };

    public readonly int[] ColumnWidths = { 32, 52, 52, 40, 40 };

    public readonly char[] ColumnKinds = { 'L', 'L', 'L', 'L', 'L' };

    /// <summary>
    /// SectionLabels, SectionSizes and SectionKinds line up index by index, three entries each.
    /// </summary>
    public readonly string[] SectionLabels = {
                           ResourceStrings.GetString(18817),
                           ResourceStrings.GetString(18828),
                           ResourceStrings.GetString(18879)
    };

    public readonly int[] SectionSizes = { 45, 60, 60 };

    public readonly char[] SectionKinds = { 'L', 'L', 'L' };

    /// <summary>
    /// HeaderLabels pairs with HeaderWidths and HeaderKinds. Those widths and kinds repeat the
    /// column set exactly, but only the first label id is shared with ColumnLabels.
    /// </summary>
    public readonly string[] HeaderLabels = {
                             ResourceStrings.GetString(18963),
                             ResourceStrings.GetString(18850),
                             ResourceStrings.GetString(18886),
                             ResourceStrings.GetString(18938),
                             ResourceStrings.GetString(18707)};

    public readonly int[] HeaderWidths = { 32, 52, 52, 40, 40 };

    public readonly char[] HeaderKinds = { 'L', 'L', 'L', 'L', 'L' };
}

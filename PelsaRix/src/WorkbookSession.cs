/// <summary>
/// Holds every setting of one workbook comparison run as fields filled once by a single positional
/// constructor. The settings cover workbook and sheet references, comparison, coloring, output and
/// application-behaviour options. Most values are read-only afterwards; only the mode, workbooks,
/// sheet arrays, the two align flags, the key arrays and the two input file paths can be replaced.
/// Each key array is readable only while its align flag is on: KeyColumns needs AlignRows and
/// KeyRows needs AlignColumns. Callers must set the flag before reading its keys. Four nested enums
/// give the choice-valued settings.
/// </summary>
sealed class WorkbookSession
{
    /// <summary>
    /// Chosen at construction and replaceable through Mode; nothing here checks it against which
    /// sheets are set.
    /// </summary>
    private WorkbookSession.ModeKind mode;

    /// <summary>
    /// Only references are kept; this class never opens, saves or closes the workbooks.
    /// </summary>
    private CyraRen.ExcelInteropLayerInterfaces.Workbook sourceWorkbook;
    private CyraRen.ExcelInteropLayerInterfaces.Workbook targetWorkbook;

    /// <summary>
    /// Arrays are stored as given, so the caller and the session share one instance and element
    /// changes show through both.
    /// </summary>
    private CyraRen.ExcelInteropLayerInterfaces.Worksheet[] sourceSheets;
    private CyraRen.ExcelInteropLayerInterfaces.Worksheet[] targetSheets;

    /// <summary>
    /// These comparison and report flags are fixed once constructed, except alignRows and
    /// alignColumns, which also have setters.
    /// </summary>
    private bool compareFormulas;
    private bool ignoreCase;
    private bool useA1Style;
    private bool alignRows;
    private bool alignColumns;
    private bool colorDifferences;
    private bool createReport;
    private bool compactChanges;
    private bool colorAlternateRows;
    private bool colorPreciseOnReport;
    private bool ensureWorksInternationally;

    /// <summary>
    /// Integer arrays stored as given; empty, null or duplicate entries are not checked here.
    /// </summary>
    private int[] keyColumns;
    private int[] keyRows;

    private bool removeExistingColor;
    private bool unhideSheetsRowsColumns;

    /// <summary>
    /// ImportKind has no member with value 0, so only the value passed to the constructor gives
    /// this field a named setting.
    /// </summary>
    private WorkbookSession.ImportKind hideRows;

    /// <summary>
    /// Colors are plain ints, stored and returned unchanged with no range check.
    /// </summary>
    private int modifiedColor;
    private int deletedColor;
    private int addedColor;
    private int alignRowColor;
    private int alignColumnColor;

    /// <summary>
    /// Output and report paths are read-only, unlike the two input file paths further down.
    /// </summary>
    private string firstOutputPath;
    private string secondOutputPath;
    private string reportPath;

    /// <summary>
    /// A zero value here means FormatKind.Exact.
    /// </summary>
    private WorkbookSession.FormatKind numericMode;

    /// <summary>
    /// Tolerances are stored without checks, so negative, zero or NaN values pass through as given.
    /// </summary>
    private double absoluteTolerance;
    private double relativeTolerance;

    /// <summary>
    /// Stored without a range check; a negative count is kept as is.
    /// </summary>
    private int decimalPlaces;
    private bool roundAwayFromZero;

    /// <summary>
    /// A zero value here means EncodingKind.TrimWhitespace.
    /// </summary>
    private WorkbookSession.EncodingKind whitespaceHandling;

    private bool isBatch;
    private bool alignmentPlus;
    private bool showInExcel;
    private bool ignoreSmartCharDiffs;
    private bool interpretModifiedAsAddDelete;
    private bool colorPreciseOnWorkbooks;
    private bool compareNames;
    private bool addHyperlinks;
    private bool compareComments;

    /// <summary>
    /// The two input paths can be replaced after construction; the VBA report folder cannot.
    /// </summary>
    private string firstFilePath;
    private string secondFilePath;
    private string vbaReportFolder;

    /// <summary>
    /// Application-behaviour flags, all read-only after construction.
    /// </summary>
    private bool unhideWorkbooks;
    private bool turnOffScreenUpdating;
    private bool turnOffEvents;
    private bool turnOffAutoCalc;
    private bool turnOffUpdateLinks;

    /// <summary>
    /// The setter accepts any ModeKind value without validation.
    /// </summary>
    public WorkbookSession.ModeKind Mode
    {
        get
        {
            return this.mode;
        }
        set
        {
            this.mode = value;
        }
    }

    /// <summary>
    /// Replaceable after construction; the sheet arrays are separate fields and are not updated to
    /// match a new workbook.
    /// </summary>
    public CyraRen.ExcelInteropLayerInterfaces.Workbook SourceWorkbook
    {
        get
        {
            return this.sourceWorkbook;
        }
        set
        {
            this.sourceWorkbook = value;
        }
    }

    public CyraRen.ExcelInteropLayerInterfaces.Workbook TargetWorkbook
    {
        get
        {
            return this.targetWorkbook;
        }
        set
        {
            this.targetWorkbook = value;
        }
    }

    /// <summary>
    /// Returns the stored array itself, not a copy.
    /// </summary>
    public CyraRen.ExcelInteropLayerInterfaces.Worksheet[] SourceSheets
    {
        get
        {
            return this.sourceSheets;
        }
        set
        {
            this.sourceSheets = value;
        }
    }

    /// <summary>
    /// Same sharing as SourceSheets; assigning a new array leaves the old one untouched.
    /// </summary>
    public CyraRen.ExcelInteropLayerInterfaces.Worksheet[] TargetSheets
    {
        get
        {
            return this.targetSheets;
        }
        set
        {
            this.targetSheets = value;
        }
    }

    public bool CompareFormulas
    {
        get
        {
            return this.compareFormulas;
        }
    }

    public bool IgnoreCase
    {
        get
        {
            return this.ignoreCase;
        }
    }

    public bool UseA1Style
    {
        get
        {
            return this.useA1Style;
        }
    }

    /// <summary>
    /// Turning this off after construction makes the KeyColumns getter start throwing, even though
    /// the stored keys remain.
    /// </summary>
    public bool AlignRows
    {
        get
        {
            return this.alignRows;
        }
        set
        {
            this.alignRows = value;
        }
    }

    /// <summary>
    /// Works like AlignRows, but governs the KeyRows getter.
    /// </summary>
    public bool AlignColumns
    {
        get
        {
            return this.alignColumns;
        }
        set
        {
            this.alignColumns = value;
        }
    }

    public bool ColorDifferences
    {
        get
        {
            return this.colorDifferences;
        }
    }

    public bool CreateReport
    {
        get
        {
            return this.createReport;
        }
    }

    public bool CompactChanges
    {
        get
        {
            return this.compactChanges;
        }
    }

    public bool ColorAlternateRows
    {
        get
        {
            return this.colorAlternateRows;
        }
    }

    public bool ColorPreciseOnReport
    {
        get
        {
            return this.colorPreciseOnReport;
        }
    }

    public bool EnsureWorksInternationally
    {
        get
        {
            return this.ensureWorksInternationally;
        }
    }

    public WorkbookSession.FormatKind NumericMode
    {
        get
        {
            return this.numericMode;
        }
    }

    /// <summary>
    /// Returned as stored; nothing in this class ties it to NumericMode.
    /// </summary>
    public double AbsoluteTolerance
    {
        get
        {
            return this.absoluteTolerance;
        }
    }

    public double RelativeTolerance
    {
        get
        {
            return this.relativeTolerance;
        }
    }

    public int DecimalPlaces
    {
        get
        {
            return this.decimalPlaces;
        }
    }

    /// <summary>
    /// Stored independently of DecimalPlaces; nothing here links the two.
    /// </summary>
    public bool RoundAwayFromZero
    {
        get
        {
            return this.roundAwayFromZero;
        }
    }

    public WorkbookSession.EncodingKind WhitespaceHandling
    {
        get
        {
            return this.whitespaceHandling;
        }
    }

    /// <summary>
    /// Separate from ColorPreciseOnReport; each flag is stored and returned on its own.
    /// </summary>
    public bool ColorPreciseOnWorkbooks
    {
        get
        {
            return this.colorPreciseOnWorkbooks;
        }
    }

    /// <summary>
    /// Throws a CommandLineException when AlignRows is false, even if an array was stored. A
    /// session built with alignRows false and keys {1, 2} throws here until AlignRows is set to
    /// true.
    /// </summary>
    public int[] KeyColumns
    {
        get
        {
            if (!this.alignRows)
            {
                throw new CommandLineException(ResourceStrings.GetString(64917));
            }
            return this.keyColumns;
        }
        // Storing works in either flag state, so keys may be set before the flag is turned on.
        set
        {
            this.keyColumns = value;
        }
    }

    /// <summary>
    /// Mirrors KeyColumns, but is guarded by AlignColumns and throws a CommandLineException while
    /// it is false.
    /// </summary>
    public int[] KeyRows
    {
        get
        {
            if (!this.alignColumns)
            {
                throw new CommandLineException(ResourceStrings.GetString(64944));
            }
            return this.keyRows;
        }
        set
        {
            this.keyRows = value;
        }
    }

    public bool RemoveExistingColor
    {
        get
        {
            return this.removeExistingColor;
        }
    }

    public bool UnhideSheetsRowsColumns
    {
        get
        {
            return this.unhideSheetsRowsColumns;
        }
    }

    /// <summary>
    /// Returns the stored value even when it is 0 and matches no named member.
    /// </summary>
    public WorkbookSession.ImportKind HideRows
    {
        get
        {
            return this.hideRows;
        }
    }

    public int ModifiedColor
    {
        get
        {
            return this.modifiedColor;
        }
    }

    public int DeletedColor
    {
        get
        {
            return this.deletedColor;
        }
    }

    public int AddedColor
    {
        get
        {
            return this.addedColor;
        }
    }

    public int AlignRowColor
    {
        get
        {
            return this.alignRowColor;
        }
    }

    public int AlignColumnColor
    {
        get
        {
            return this.alignColumnColor;
        }
    }

    public string FirstOutputPath
    {
        get
        {
            return this.firstOutputPath;
        }
    }

    public string SecondOutputPath
    {
        get
        {
            return this.secondOutputPath;
        }
    }

    public string ReportPath
    {
        get
        {
            return this.reportPath;
        }
    }

    /// <summary>
    /// No check is made on set that the path exists or is non-empty.
    /// </summary>
    public string FirstFilePath
    {
        get
        {
            return this.firstFilePath;
        }
        set
        {
            this.firstFilePath = value;
        }
    }

    /// <summary>
    /// Independent of FirstFilePath; the two may be set to the same path.
    /// </summary>
    public string SecondFilePath
    {
        get
        {
            return this.secondFilePath;
        }
        set
        {
            this.secondFilePath = value;
        }
    }

    public bool IsBatch
    {
        get
        {
            return this.isBatch;
        }
    }

    public bool AlignmentPlus
    {
        get
        {
            return this.alignmentPlus;
        }
    }

    public bool ShowInExcel
    {
        get
        {
            return this.showInExcel;
        }
    }

    public bool IgnoreSmartCharDiffs
    {
        get
        {
            return this.ignoreSmartCharDiffs;
        }
    }

    public bool InterpretModifiedAsAddDelete
    {
        get
        {
            return this.interpretModifiedAsAddDelete;
        }
    }

    public bool CompareNames
    {
        get
        {
            return this.compareNames;
        }
    }

    public bool AddHyperlinks
    {
        get
        {
            return this.addHyperlinks;
        }
    }

    public bool CompareComments
    {
        get
        {
            return this.compareComments;
        }
    }

    /// <summary>
    /// Read-only; holds null if the constructor received null.
    /// </summary>
    public string VbaReportFolder
    {
        get
        {
            return this.vbaReportFolder;
        }
    }

    public bool UnhideWorkbooks
    {
        get
        {
            return this.unhideWorkbooks;
        }
    }

    public bool TurnOffScreenUpdating
    {
        get
        {
            return this.turnOffScreenUpdating;
        }
    }

    public bool TurnOffEvents
    {
        get
        {
            return this.turnOffEvents;
        }
    }

    public bool TurnOffAutoCalc
    {
        get
        {
            return this.turnOffAutoCalc;
        }
    }

    public bool TurnOffUpdateLinks
    {
        get
        {
            return this.turnOffUpdateLinks;
        }
    }

    /// <summary>
    /// Copies every argument into its field with no validation or null check. The arguments are
    /// positional, and many neighbouring ones share the bool type, so two swapped values still
    /// compile; keep call sites in exactly this order.
    /// </summary>
    public WorkbookSession(
        WorkbookSession.ModeKind mode,
        CyraRen.ExcelInteropLayerInterfaces.Workbook sourceWorkbook,
        CyraRen.ExcelInteropLayerInterfaces.Workbook targetWorkbook,
        CyraRen.ExcelInteropLayerInterfaces.Worksheet[] sourceSheets,
        CyraRen.ExcelInteropLayerInterfaces.Worksheet[] targetSheets,
        bool compareFormulas,
        bool ignoreCase,
        bool useA1Style,
        bool alignRows,
        bool alignColumns,
        bool colorDifferences,
        bool createReport,
        bool compactChanges,
        bool colorAlternateRows,
        bool colorPreciseOnReport,
        bool ensureWorksInternationally,
        int[] keyColumns,
        int[] keyRows,
        bool removeExistingColor,
        bool unhideSheetsRowsColumns,
        WorkbookSession.ImportKind hideRows,
        int modifiedColor,
        int deletedColor,
        int addedColor,
        int alignRowColor,
        int alignColumnColor,
        string firstOutputPath,
        string secondOutputPath,
        string reportPath,
        WorkbookSession.FormatKind numericMode,
        double absoluteTolerance,
        double relativeTolerance,
        int decimalPlaces,
        bool roundAwayFromZero,
        WorkbookSession.EncodingKind whitespaceHandling,
        bool isBatch,
        bool alignmentPlus,
        bool showInExcel,
        bool ignoreSmartCharDiffs,
        bool interpretModifiedAsAddDelete,
        bool colorPreciseOnWorkbooks,
        bool compareNames,
        bool addHyperlinks,
        bool compareComments,
        string firstFilePath,
        string secondFilePath,
        string vbaReportFolder,
        bool unhideWorkbooks,
        bool turnOffScreenUpdating,
        bool turnOffEvents,
        bool turnOffAutoCalc,
        bool turnOffUpdateLinks)
    {
        // Assignments follow parameter order, so a new setting needs a field, a parameter and a
        // line here before it is carried.
        this.mode = mode;
        this.sourceWorkbook = sourceWorkbook;
        this.targetWorkbook = targetWorkbook;
        this.sourceSheets = sourceSheets;
        this.targetSheets = targetSheets;
        this.compareFormulas = compareFormulas;
        this.ignoreCase = ignoreCase;
        this.useA1Style = useA1Style;
        this.alignRows = alignRows;
        this.alignColumns = alignColumns;
        this.colorDifferences = colorDifferences;
        this.createReport = createReport;
        this.compactChanges = compactChanges;
        this.colorAlternateRows = colorAlternateRows;
        this.colorPreciseOnReport = colorPreciseOnReport;
        this.ensureWorksInternationally = ensureWorksInternationally;
        // Key arrays are stored even when the matching align flag is false; the flag is checked
        // only when they are read.
        this.keyColumns = keyColumns;
        this.keyRows = keyRows;
        this.removeExistingColor = removeExistingColor;
        this.unhideSheetsRowsColumns = unhideSheetsRowsColumns;
        this.hideRows = hideRows;
        this.modifiedColor = modifiedColor;
        this.deletedColor = deletedColor;
        this.addedColor = addedColor;
        this.alignRowColor = alignRowColor;
        this.alignColumnColor = alignColumnColor;
        this.firstOutputPath = firstOutputPath;
        this.secondOutputPath = secondOutputPath;
        this.reportPath = reportPath;
        this.numericMode = numericMode;
        this.absoluteTolerance = absoluteTolerance;
        this.relativeTolerance = relativeTolerance;
        this.decimalPlaces = decimalPlaces;
        this.roundAwayFromZero = roundAwayFromZero;
        this.whitespaceHandling = whitespaceHandling;
        this.isBatch = isBatch;
        this.alignmentPlus = alignmentPlus;
        this.showInExcel = showInExcel;
        this.ignoreSmartCharDiffs = ignoreSmartCharDiffs;
        this.interpretModifiedAsAddDelete = interpretModifiedAsAddDelete;
        this.colorPreciseOnWorkbooks = colorPreciseOnWorkbooks;
        this.compareNames = compareNames;
        this.addHyperlinks = addHyperlinks;
        this.compareComments = compareComments;
        this.firstFilePath = firstFilePath;
        this.secondFilePath = secondFilePath;
        this.vbaReportFolder = vbaReportFolder;
        this.unhideWorkbooks = unhideWorkbooks;
        this.turnOffScreenUpdating = turnOffScreenUpdating;
        this.turnOffEvents = turnOffEvents;
        this.turnOffAutoCalc = turnOffAutoCalc;
        this.turnOffUpdateLinks = turnOffUpdateLinks;
    }

    /// <summary>
    /// Exact is 0 and the default; RoundedDigits through Underline are numbered 1 to 4 in
    /// declaration order.
    /// </summary>
    public enum FormatKind
    {
        RoundedDigits = 1,
        AbsoluteDifference,
        PercentDifference,
        Underline,
        Exact = 0
    }

    /// <summary>
    /// TrimWhitespace is 0 and the default; KeepWhitespace, RemoveWhitespace and Unicode are
    /// numbered 1 to 3.
    /// </summary>
    public enum EncodingKind
    {
        KeepWhitespace = 1,
        RemoveWhitespace,
        Unicode,
        TrimWhitespace = 0
    }

    /// <summary>
    /// Numbered 1 to 5 with no zero member, so default(ImportKind) is not a named value.
    /// </summary>
    public enum ImportKind
    {
        KeepAllRows = 1,
        HideUnchangedRows,
        HideUnchangedRowsWithMargin,
        HideChangedRows,
        HideChangedRowsWithMargin
    }

    /// <summary>
    /// Numbered 0 to 2, so WholeWorkbooks is the default value.
    /// </summary>
    public enum ModeKind
    {
        WholeWorkbooks,
        SelectedSheets,
        Safe
    }
}

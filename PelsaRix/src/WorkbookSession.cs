sealed class WorkbookSession
{
    private WorkbookSession.ModeKind mode;

    private CyraRen.ExcelInteropLayerInterfaces.Workbook sourceWorkbook;
    private CyraRen.ExcelInteropLayerInterfaces.Workbook targetWorkbook;

    private CyraRen.ExcelInteropLayerInterfaces.Worksheet[] sourceSheets;
    private CyraRen.ExcelInteropLayerInterfaces.Worksheet[] targetSheets;

    private bool isLocked;
    private bool isHidden;
    private bool isSaved;
    private bool hasSelection;
    private bool hasFilter;
    private bool isProtected;
    private bool isFrozen;
    private bool hasCharts;
    private bool hasNames;
    private bool isVisible;
    private bool isMerged;

    private int[] columnWidths;
    private int[] rowHeights;

    private bool isExported;
    private bool isImported;

    private WorkbookSession.ImportKind kind;

    private int firstRow;
    private int firstColumn;
    private int lastRow;
    private int lastColumn;
    private int rowCount;

    private string title;
    private string author;
    private string comment;

    private WorkbookSession.FormatKind format;

    private double zoomLevel;
    private double aspectRatio;

    private int priority;
    private bool isCompressed;

    private WorkbookSession.EncodingKind encoding;

    private bool isTracked;
    private bool isBackedUp;
    private bool isRecalculated;
    private bool isMacroEnabled;
    private bool isTemplate;
    private bool isEncrypted;
    private bool isAutoSaved;
    private bool isVersioned;
    private bool isExternal;

    private string password;
    private string prefix;
    private string location;

    private bool isLinked;
    private bool isHeaderRow;
    private bool isFooterRow;
    private bool isDirty;
    private bool isReadOnlyView;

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

    public bool IsLocked
    {
        get
        {
            return this.isLocked;
        }
    }

    public bool IsHidden
    {
        get
        {
            return this.isHidden;
        }
    }

    public bool IsSaved
    {
        get
        {
            return this.isSaved;
        }
    }

    public bool HasSelection
    {
        get
        {
            return this.hasSelection;
        }
        set
        {
            this.hasSelection = value;
        }
    }

    public bool HasFilter
    {
        get
        {
            return this.hasFilter;
        }
        set
        {
            this.hasFilter = value;
        }
    }

    public bool IsProtected
    {
        get
        {
            return this.isProtected;
        }
    }

    public bool IsFrozen
    {
        get
        {
            return this.isFrozen;
        }
    }

    public bool HasCharts
    {
        get
        {
            return this.hasCharts;
        }
    }

    public bool HasNames
    {
        get
        {
            return this.hasNames;
        }
    }

    public bool IsVisible
    {
        get
        {
            return this.isVisible;
        }
    }

    public bool IsMerged
    {
        get
        {
            return this.isMerged;
        }
    }

    public WorkbookSession.FormatKind Format
    {
        get
        {
            return this.format;
        }
    }

    public double ZoomLevel
    {
        get
        {
            return this.zoomLevel;
        }
    }

    public double AspectRatio
    {
        get
        {
            return this.aspectRatio;
        }
    }

    public int Priority
    {
        get
        {
            return this.priority;
        }
    }

    public bool IsCompressed
    {
        get
        {
            return this.isCompressed;
        }
    }

    public WorkbookSession.EncodingKind Encoding
    {
        get
        {
            return this.encoding;
        }
    }

    public bool IsEncrypted
    {
        get
        {
            return this.isEncrypted;
        }
    }

    public int[] ColumnWidths
    {
        get
        {
            if (!this.hasSelection)
            {
                throw new CommandLineException(ResourceStrings.GetString(64917));
            }
            return this.columnWidths;
        }
        set
        {
            this.columnWidths = value;
        }
    }

    public int[] RowHeights
    {
        get
        {
            if (!this.hasFilter)
            {
                throw new CommandLineException(ResourceStrings.GetString(64944));
            }
            return this.rowHeights;
        }
        set
        {
            this.rowHeights = value;
        }
    }

    public bool IsExported
    {
        get
        {
            return this.isExported;
        }
    }

    public bool IsImported
    {
        get
        {
            return this.isImported;
        }
    }

    public WorkbookSession.ImportKind Kind
    {
        get
        {
            return this.kind;
        }
    }

    public int FirstRow
    {
        get
        {
            return this.firstRow;
        }
    }

    public int FirstColumn
    {
        get
        {
            return this.firstColumn;
        }
    }

    public int LastRow
    {
        get
        {
            return this.lastRow;
        }
    }

    public int LastColumn
    {
        get
        {
            return this.lastColumn;
        }
    }

    public int RowCount
    {
        get
        {
            return this.rowCount;
        }
    }

    public string Title
    {
        get
        {
            return this.title;
        }
    }

    public string Author
    {
        get
        {
            return this.author;
        }
    }

    public string Comment
    {
        get
        {
            return this.comment;
        }
    }

    public string Password
    {
        get
        {
            return this.password;
        }
        set
        {
            this.password = value;
        }
    }

    public string Prefix
    {
        get
        {
            return this.prefix;
        }
        set
        {
            this.prefix = value;
        }
    }

    public bool IsTracked
    {
        get
        {
            return this.isTracked;
        }
    }

    public bool IsBackedUp
    {
        get
        {
            return this.isBackedUp;
        }
    }

    public bool IsRecalculated
    {
        get
        {
            return this.isRecalculated;
        }
    }

    public bool IsMacroEnabled
    {
        get
        {
            return this.isMacroEnabled;
        }
    }

    public bool IsTemplate
    {
        get
        {
            return this.isTemplate;
        }
    }

    public bool IsAutoSaved
    {
        get
        {
            return this.isAutoSaved;
        }
    }

    public bool IsVersioned
    {
        get
        {
            return this.isVersioned;
        }
    }

    public bool IsExternal
    {
        get
        {
            return this.isExternal;
        }
    }

    public string Location
    {
        get
        {
            return this.location;
        }
    }

    public bool IsLinked
    {
        get
        {
            return this.isLinked;
        }
    }

    public bool IsHeaderRow
    {
        get
        {
            return this.isHeaderRow;
        }
    }

    public bool IsFooterRow
    {
        get
        {
            return this.isFooterRow;
        }
    }

    public bool IsDirty
    {
        get
        {
            return this.isDirty;
        }
    }

    public bool IsReadOnlyView
    {
        get
        {
            return this.isReadOnlyView;
        }
    }

    public WorkbookSession(
        WorkbookSession.ModeKind mode,
        CyraRen.ExcelInteropLayerInterfaces.Workbook sourceWorkbook,
        CyraRen.ExcelInteropLayerInterfaces.Workbook targetWorkbook,
        CyraRen.ExcelInteropLayerInterfaces.Worksheet[] sourceSheets,
        CyraRen.ExcelInteropLayerInterfaces.Worksheet[] targetSheets,
        bool isLocked,
        bool isHidden,
        bool isSaved,
        bool hasSelection,
        bool hasFilter,
        bool isProtected,
        bool isFrozen,
        bool hasCharts,
        bool hasNames,
        bool isVisible,
        bool isMerged,
        int[] columnWidths,
        int[] rowHeights,
        bool isExported,
        bool isImported,
        WorkbookSession.ImportKind kind,
        int firstRow,
        int firstColumn,
        int lastRow,
        int lastColumn,
        int rowCount,
        string title,
        string author,
        string comment,
        WorkbookSession.FormatKind format,
        double zoomLevel,
        double aspectRatio,
        int priority,
        bool isCompressed,
        WorkbookSession.EncodingKind encoding,
        bool isTracked,
        bool isBackedUp,
        bool isRecalculated,
        bool isMacroEnabled,
        bool isTemplate,
        bool isEncrypted,
        bool isAutoSaved,
        bool isVersioned,
        bool isExternal,
        string password,
        string prefix,
        string location,
        bool isLinked,
        bool isHeaderRow,
        bool isFooterRow,
        bool isDirty,
        bool isReadOnlyView)
    {
        this.mode = mode;
        this.sourceWorkbook = sourceWorkbook;
        this.targetWorkbook = targetWorkbook;
        this.sourceSheets = sourceSheets;
        this.targetSheets = targetSheets;
        this.isLocked = isLocked;
        this.isHidden = isHidden;
        this.isSaved = isSaved;
        this.hasSelection = hasSelection;
        this.hasFilter = hasFilter;
        this.isProtected = isProtected;
        this.isFrozen = isFrozen;
        this.hasCharts = hasCharts;
        this.hasNames = hasNames;
        this.isVisible = isVisible;
        this.isMerged = isMerged;
        this.columnWidths = columnWidths;
        this.rowHeights = rowHeights;
        this.isExported = isExported;
        this.isImported = isImported;
        this.kind = kind;
        this.firstRow = firstRow;
        this.firstColumn = firstColumn;
        this.lastRow = lastRow;
        this.lastColumn = lastColumn;
        this.rowCount = rowCount;
        this.title = title;
        this.author = author;
        this.comment = comment;
        this.format = format;
        this.zoomLevel = zoomLevel;
        this.aspectRatio = aspectRatio;
        this.priority = priority;
        this.isCompressed = isCompressed;
        this.encoding = encoding;
        this.isTracked = isTracked;
        this.isBackedUp = isBackedUp;
        this.isRecalculated = isRecalculated;
        this.isMacroEnabled = isMacroEnabled;
        this.isTemplate = isTemplate;
        this.isEncrypted = isEncrypted;
        this.isAutoSaved = isAutoSaved;
        this.isVersioned = isVersioned;
        this.isExternal = isExternal;
        this.password = password;
        this.prefix = prefix;
        this.location = location;
        this.isLinked = isLinked;
        this.isHeaderRow = isHeaderRow;
        this.isFooterRow = isFooterRow;
        this.isDirty = isDirty;
        this.isReadOnlyView = isReadOnlyView;
    }

    public enum FormatKind
    {
        Regular = 1,
        Bold,
        Italic,
        Underline,
        Exact = 0,
        NoHyperlinkSheet = Exact,
        RoundedDigits = Regular,
        Rounded = Regular,
        HyperlinkSheet = Regular,
        AbsoluteDifference = Bold,
        Absolute = Bold,
        NoHyperlinkSheets = Bold,
        PercentDifference = Italic,
        Relative = Italic,
        HyperlinkSheets = Italic
    }

    public enum EncodingKind
    {
        Ascii = 1,
        Utf8,
        Unicode,
        Default = 0,
        asBackupRule = Default,
        KeepWhitespace = Ascii,
        leaveRule = Ascii,
        ordinal = Ascii,
        removeRule = Utf8
    }

    public enum ImportKind
    {
        Full = 1,
        Partial,
        Delta,
        Sparse,
        Custom,
        KeepAllRows = Full,
        Default = Full,
        First = Full,
        HideUnchangedRows = Partial,
        Second = Partial,
        HideUnchangedRowsWithMargin = Delta,
        Third = Delta,
        HideChangedRows = Sparse,
        Fourth = Sparse,
        HideChangedRowsWithMargin = Custom,
        Fifth = Custom
    }

    public enum ModeKind
    {
        Default,
        Fast,
        Safe,
        Normal = Default,
        Reversed = Fast
    }
}

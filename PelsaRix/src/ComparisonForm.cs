/*
 * Runs a Windows Forms front end and a command-line batch path that open two Excel workbooks
 * through an ExcelComWorker and compare them with options gathered into a WorkbookSession. Main
 * picks the mode: batch mode builds a hidden form from CompareCommandLine and returns an exit
 * code. In the interactive form, browse buttons or drag and drop fill each side's sheet list, and
 * Compare validates the picks, asks for key columns or rows, and runs the comparison behind a
 * modal ProgressForm. Option fields are loaded from UserSettings at construction, edited through
 * several dialogs, saved straight back, and read together by CurrentSession each time a comparison
 * starts. The shared worker is created lazily by GetWorker and released after every comparison or
 * when an option used to open workbooks changes, while ComparePair uses a worker of its own.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using DragAndDropFileControlLibrary;
using JaldaRel;



// Main GUI form for PelsaRix



class ComparisonForm :
  Form
{
  // Offsets from left and top of main form for the "from" and "to" groupboxes.
  private const int
    GroupBoxLeft = 16,
    GroupBoxTop = 38;

  private const string AlignmentConflictMessage =
    "Use Alignment Plus and the Extras option\n\"Interpret modified cell as deletion and addition...\"\n" +
    "are not intended to be used together.\n\nThe aim of both options is the same, but Use\n" +
    "Alignment Plus is superior.\n\nThe Extras option has been turned off.";

  /// <summary>
  /// Three flags that DescribeOptions fills and OnFolderCompareClick hands to CompareForm together
  /// with the option text; each stays false unless DescribeOptions sets it.
  /// </summary>
  public class SummaryFlags
  {
    /// <summary>
    /// Set when the Extras check box is checked, not from the alignmentPlus field.
    /// </summary>
    public bool HasAlignmentPlus;
    /// <summary>
    /// Set only when output details are on and both alignmentPlus and the Extras box are set at the
    /// same time.
    /// </summary>
    public bool HasAlignmentConflict;
    /// <summary>
    /// Set when compareVisualBasic is on, the same setting that makes CurrentSession create a
    /// temporary folder.
    /// </summary>
    public bool HasCustomFolder;
  }
  /// <summary>
  /// Which side the next single dropped file fills; LoadSide changes it after a successful open so
  /// that the next single drop targets the other side.
  /// </summary>
  private enum ActiveSide { Left = 0, Right };
  /// <summary>
  /// Selects the text box, list box, sheet lists and book name that LoadSide, OpenSide and
  /// IsSheetProtected work on.
  /// </summary>
  private enum FileSide { Left = 0, Right };

  private GroupBox groupFrom;
  private GroupBox groupTo;
  private Label labelFromPath;
  private Label labelFromFiles;
  private GroupBox groupOutputOrder;
  private GroupBox groupOptions;
  private Label labelExclude;
  private Label labelToPath;
  private Label labelToFiles;
  private ListBox listFrom;
  private Button buttonBrowseFrom;
  private TextBox textFrom;
  private TextBox textTo;
  private Button buttonBrowseTo;
  private ListBox listTo;
  private Button buttonCompare;
  private Button buttonOptions;
  private Button buttonSetColors;
  private RadioButton radioFirstBase;
  private RadioButton radioSecondBase;
  private CheckBox checkOutputDetails;
  private CheckBox checkExcludeA;
  private CheckBox checkExcludeB;
  private IContainer components;
  private ToolStripContainer toolStripContainer;
  private MenuStrip menuStrip;
  private ToolStripMenuItem fileMenuItem;
  private ToolStripMenuItem exitMenuItem;
  private ToolStripMenuItem helpMenuItem;
  private ToolStripMenuItem helpContentsMenuItem;
  private ToolStripMenuItem aboutMenuItem;
  private ToolTip toolTip;
  private ToolStripMenuItem helpDialogMenuItem;
  private CheckBox checkExtras;
  private CheckBox checkTruncation;
  private ToolStripMenuItem unregisterMenuItem;
  private ToolStripSeparator separator1;
  private ToolStripSeparator separator2;
  private DragAndDropFileComponent dragDropComponent;
  private ToolStripMenuItem viewMenuItem;
  private ToolStripMenuItem currentOptionsMenuItem;
  private ToolStripMenuItem compareMenuItem;
  private ToolStripMenuItem optionsMenuItem;
  private ToolStripMenuItem colorsMenuItem;
  private ToolStripMenuItem lineEndMenuItem;
  private ToolStripMenuItem sheetOptionsMenuItem;

  /// <summary>
  /// Starts at Left, the enum's zero value, and is reset to Left whenever the sides are cleared or
  /// two files are dropped at once.
  /// </summary>
  private ActiveSide activeSide;

  /// <summary>
  /// Static guard for EnableVisualStylesOnce, shared by every instance including the hidden
  /// batch-mode form.
  /// </summary>
  private static bool visualStylesEnabled = false;

  /// <summary>
  /// Name of the workbook open on the left side, passed as a buffer the worker fills through
  /// OpenSide and emptied with Length = 0 before each open.
  /// </summary>
  StringBuilder firstBookName = new StringBuilder();
  StringBuilder secondBookName = new StringBuilder();
  /// <summary>
  /// Sheet names of the left workbook; firstSheetProtected holds a flag at the same index for each
  /// name, and OpenSide clears and refills both together so their lengths match.
  /// </summary>
  List<string>  firstSheets = new List<string>();
  List<bool>    firstSheetProtected = new List<bool>();
  List<string>  secondSheets = new List<string>();
  List<bool>    secondSheetProtected = new List<bool>();

  /// <summary>
  /// Comparison options mirrored from UserSettings; these initializers only hold until LoadSettings
  /// runs, or if it fails before reaching a field.
  /// </summary>
  bool  compareFormulas = true;
  bool  ignoreCase;
  bool  useA1Style = true;
  bool  compactChanges;
  bool  removeExistingColor;
  bool  unhideSheetsRowsColumns = true;
  bool  unhideWorkbooks;
  WorkbookSession.ImportKind hideRows = WorkbookSession.ImportKind.KeepAllRows;
  bool  colorAlternateRows = true;
  bool  colorPreciseOnReport;
  bool  ensureWorksInternationally;
  WorkbookSession.FormatKind numericMode = WorkbookSession.FormatKind.Exact;
  /// <summary>
  /// Both tolerances are saved in UserSettings as text and parsed back by ParseDouble, so an
  /// unreadable stored value comes back as double.Epsilon.
  /// </summary>
  double   absoluteTolerance = 0.001;
  double   relativeTolerance = 1d;
  int   decimalPlaces = 15;
  bool  roundAwayFromZero = true;
  WorkbookSession.EncodingKind whitespaceHandling = WorkbookSession.EncodingKind.TrimWhitespace;
  bool  alignmentPlus;
  bool  ignoreSmartCharDiffs;
  bool  compareNames;
  bool  addHyperlinks;
  bool  compareComments;
  bool  compareVisualBasic;

  /// <summary>
  /// Set only by CompareFiles and read by StartFileComparison; the Compare button works from
  /// textFrom, textTo and the list boxes instead.
  /// </summary>
  private string     firstPath = "";
  private string     secondPath = "";

  /// <summary>
  /// Key columns come from RightMapDialog and go with checkExcludeB; key rows come from
  /// RangeSelectionDialog and go with checkExcludeA. Null means none chosen, and CurrentSession
  /// passes each only while its box is checked.
  /// </summary>
  private int[] selectedKeyColumns;
  private int[] selectedKeyRows;

  /// <summary>
  /// Passed to every OpenFirstWorkbook and OpenSecondWorkbook call, so they take effect when a
  /// workbook opens; changing them in OnUnprotectOptionsClick clears the sides and releases the
  /// worker.
  /// </summary>
  private bool unprotectWorksheets;
  private string unprotectPassword = "";
  /// <summary>
  /// Excel behaviour flags edited by ShowSheetOptions and passed to the session; turnOffEvents is
  /// also given to each workbook open.
  /// </summary>
  private bool turnOffScreenUpdating;
  private bool turnOffEvents = true;
  private bool turnOffAutoCalc = true;
  private bool turnOffUpdateLinks = true;

  /// <summary>
  /// Shared worker that owns the Excel instance, null when none is running. Create it only through
  /// GetWorker and drop it only through ReleaseWorker so the start and shutdown sequences are not
  /// skipped.
  /// </summary>
  private ExcelComWorker  worker;
  /// <summary>
  /// Non-null only during a modal progress run; StartComparison and StartFileComparison hand it to
  /// the worker, and each caller disposes it and sets it back to null in a finally block.
  /// </summary>
  private ProgressForm    progressForm;
  /// <summary>
  /// Guards Dispose so the worker release and the collection passes run once.
  /// </summary>
  private bool            disposed;
  /// <summary>
  /// True only while the public constructor runs; OnOutputDetailsChanged and OnTruncationChanged
  /// check it so that loading saved settings into the check boxes does not pop up their warnings.
  /// </summary>
  private bool            initializing;  // during construction

  /// <summary>
  /// Non-null only in the batch-mode instance built by RunBatch; many methods branch on it to avoid
  /// the controls, which that instance never creates. CompareFiles sets it back to null.
  /// </summary>
  private CompareCommandLine commandLine;
  /// <summary>
  /// Set only in the command-line branch of CurrentSession; in batch mode it decides whether
  /// RunComparison sends RequestRelease to the worker.
  /// </summary>
  private bool showInExcel;

  // some typical colors in Excel
  private int modifiedColor = 10079487;  // light-blue background
  private int deletedColor = 255;       // red foreground
  private int addedColor = 65280;     // green foreground
  private int alignRowColor = 52479;     // orange background
  private int alignColumnColor = 3355443;   // grey background


  /// <summary>
  /// Builds a new WorkbookSession on every read. In batch mode it delegates to the command line
  /// with the color fields and records ShowInExcel as a side effect. Otherwise it reads radio
  /// buttons, check boxes and text boxes, so it must run on the UI thread; ComparePair therefore
  /// reads it through Invoke.
  /// </summary>
  private WorkbookSession CurrentSession
  {
    get
    {
      WorkbookSession s;

      if (commandLine != null)
      {
        s = commandLine.CreateComparisonOptions(modifiedColor, deletedColor, addedColor, alignRowColor, alignColumnColor);
        showInExcel = s.ShowInExcel;
        return s;
      }

      // process like usual
      WorkbookSession.ModeKind mode;

      // The first radio button selects whole-workbook mode; the second selects comparison of the
      // sheets picked in the two list boxes.
      if (radioFirstBase.Checked)
        mode = WorkbookSession.ModeKind.WholeWorkbooks;
      else
        mode = WorkbookSession.ModeKind.SelectedSheets;

      // Each read with compareVisualBasic on creates a new temporary directory, so reading the
      // property twice creates two.
      string tempFolder = null;
      if (compareVisualBasic)
      {
        tempFolder = TempFolders.CreateTempDirectory(true).FullName;
      }

      // Arguments are positional and must stay in the WorkbookSession constructor's order.
      // checkExcludeB goes with the key columns and checkExcludeA with the key rows, and each key
      // array is sent as null while its box is unchecked, so selections left from an earlier run
      // are not passed on.
      WorkbookSession session = new WorkbookSession(mode, null, null, null, null,
          compareFormulas, ignoreCase, useA1Style, checkExcludeB.Checked, checkExcludeA.Checked,
          checkOutputDetails.Checked, true,
          compactChanges, colorAlternateRows, colorPreciseOnReport, ensureWorksInternationally, (checkExcludeB.Checked ? selectedKeyColumns : null),
          (checkExcludeA.Checked ? selectedKeyRows : null),
          removeExistingColor, unhideSheetsRowsColumns, hideRows,
          modifiedColor, deletedColor, addedColor, alignRowColor, alignColumnColor,
          null, null, null,
          numericMode, absoluteTolerance, relativeTolerance, decimalPlaces, roundAwayFromZero, whitespaceHandling,
          false, alignmentPlus, false, ignoreSmartCharDiffs, checkExtras.Checked, checkTruncation.Checked,
          compareNames, addHyperlinks, compareComments, textFrom.Text, textTo.Text,
          tempFolder, unhideWorkbooks, turnOffScreenUpdating, turnOffEvents, turnOffAutoCalc, turnOffUpdateLinks);

      return session;
    }
  }


  #region ctor etc
  /// <summary>
  /// Builds the interactive form. initializing wraps both InitializeComponent and ResetDefaults
  /// because LoadSettings sets check boxes whose handlers would otherwise show warnings;
  /// commandLine is null before ResetDefaults so LoadSettings also fills the controls.
  /// </summary>
  public ComparisonForm
    ()
  {
    initializing = true;    // during construction
    InitializeComponent();
    // Replaces the title set at the end of InitializeComponent, so it must stay after that call.
    Text = Application.CompanyName + " - " + Application.ProductName;
    commandLine = null;
    ResetDefaults();     // set colors and settings
    initializing = false;
  }

  /// <summary>
  /// Batch-mode constructor used by RunBatch. It never calls InitializeComponent, so every control
  /// field stays null; commandLine is assigned before ResetDefaults so LoadSettings skips the
  /// control section. This form is never shown.
  /// </summary>
  private ComparisonForm
    (CompareCommandLine arguments)
  {
    commandLine = arguments;
    ResetDefaults();     // set colors and settings
  }



  /// <summary>
  /// Puts the five colors back to their built-in values, then lets LoadSettings replace them from
  /// UserSettings; if LoadSettings throws before reaching the color lines, these defaults remain.
  /// </summary>
  private void ResetDefaults
    ()
  {
    modifiedColor = 10079487;
    deletedColor = 255;
    addedColor = 65280;
    alignRowColor = 52479;
    alignColumnColor = 3355443;
    LoadSettings();
  }
  #endregion



  /// <summary>
  /// The Extras box can be used only while at least one exclude box is checked. Disabling it keeps
  /// its checked state, and CurrentSession still passes checkExtras.Checked to the session.
  /// </summary>
  private void UpdateExtrasEnabled
    ()
  {
    if (checkExcludeB.Checked ||
        checkExcludeA.Checked)
    {
      checkExtras.Enabled = true;
    }
    else
    {
      checkExtras.Enabled = false;
    }
  }


  // string to double conversion - if there's an exception, set double = double.Epsilon

  private static double ParseDouble
    (string text)
  {
    // double.Parse follows the current culture, so text written with another decimal separator
    // fails. Any failure, a null text included, leaves double.Epsilon, the smallest positive
    // double, rather than zero.
    double value = double.Epsilon;
    try
    {
      value = double.Parse(text);
    }
    catch (Exception)
    {
      // keep double.Epsilon
    }
    return value;
  }


  /// <summary>
  /// Copies saved settings into the fields, and in interactive mode first into the radio buttons
  /// and check boxes. Every exception is swallowed, so a failing read stops the copy there and all
  /// later fields keep their current values.
  /// </summary>
  private void LoadSettings
    ()
  {
    try
    {
      if (commandLine == null)
      {
        // Both radio buttons are set explicitly; any CheckedChanged handler that fires writes the
        // same value back to UserSettings.
        if (UserSettings.CompareWholeWorkbooks)
        {
          radioFirstBase.Checked = true;
          radioSecondBase.Checked = false;
        }
        else
        {
          radioFirstBase.Checked = false;
          radioSecondBase.Checked = true;
        }

        // Setting these fires their CheckedChanged handlers, which save the values back and, for
        // the two exclude boxes, refresh whether Extras is enabled.
        checkExcludeB.Checked = UserSettings.AlignRows;
        checkExcludeA.Checked = UserSettings.AlignColumns;
        checkOutputDetails.Checked = UserSettings.ColorDifferences;
        // OnExtrasChanged runs here while alignmentPlus still holds false from its initializer, so
        // it does not clear alignmentPlus; if both end up set after loading, OnCompareClick
        // resolves the conflict.
        checkExtras.Checked = UserSettings.InterpretModifiedAsAddDelete;
        checkTruncation.Checked = UserSettings.ColorPreciseOnWorkbooks;

        // Force Extras options checking
        UpdateExtrasEnabled();
      }

      // fetch user options
      compareFormulas = UserSettings.CompareFormulas;
      ignoreCase = UserSettings.IgnoreCase;
      useA1Style = UserSettings.UseA1Style;
      compactChanges = UserSettings.CompactChanges;
      colorAlternateRows = UserSettings.ColorAlternateRows;
      colorPreciseOnReport = UserSettings.ColorPreciseOnReport;
      ensureWorksInternationally = UserSettings.EnsureWorksInternationally;
      numericMode = UserSettings.NumericMode;
      // Tolerances are stored as text; an unreadable value becomes double.Epsilon through
      // ParseDouble.
      absoluteTolerance = ParseDouble(UserSettings.AbsoluteTolerance);
      relativeTolerance = ParseDouble(UserSettings.RelativeTolerance);
      decimalPlaces = UserSettings.DecimalPlaces;
      roundAwayFromZero = UserSettings.RoundAwayFromZero;
      whitespaceHandling = UserSettings.WhitespaceHandling;
      ignoreSmartCharDiffs = UserSettings.IgnoreSmartCharDiffs;
      compareNames = UserSettings.CompareNames;
      addHyperlinks = UserSettings.AddHyperlinks;
      compareComments = UserSettings.CompareComments;
      compareVisualBasic = UserSettings.CompareVisualBasic;

      // Read after the check boxes, so a failure further up leaves the ResetDefaults colors in
      // place.
      modifiedColor = UserSettings.ModifiedColor;
      deletedColor = UserSettings.DeletedColor;
      addedColor = UserSettings.AddedColor;
      alignRowColor = UserSettings.AlignRowColor;
      alignColumnColor = UserSettings.AlignColumnColor;
      removeExistingColor = UserSettings.RemoveExistingColor;
      unhideSheetsRowsColumns = UserSettings.UnhideSheetsRowsColumns;
      unhideWorkbooks = UserSettings.UnhideWorkbooks;
      hideRows = UserSettings.HideRows;
      alignmentPlus = UserSettings.AlignmentPlus;

      unprotectWorksheets = UserSettings.UnprotectWorksheets;
      unprotectPassword = UserSettings.UnprotectPassword;

      turnOffScreenUpdating = UserSettings.TurnOffScreenUpdating;
      turnOffEvents = UserSettings.TurnOffEvents;
      turnOffAutoCalc = UserSettings.TurnOffAutoCalc;
      turnOffUpdateLinks = UserSettings.TurnOffUpdateLinks;

    }
    catch
    {
    }
  }


  #region dispose
  /// <summary>
  /// True only between GetWorker creating a worker and ReleaseWorker dropping it; the option
  /// handlers use it to decide whether to warn before clearing the sides.
  /// </summary>
  private bool IsWorkerStarted
    ()
  {
    return (worker != null);
  }

  /// <summary>
  /// Creates the worker on first use: starts its thread, then starts Excel with the international
  /// flag from the command line in batch mode or from the field otherwise. On failure it informs
  /// the user, shuts the thread down and leaves worker null, so callers must check for null and the
  /// next call tries again. An existing worker is returned unchanged even if the flag changed
  /// since, which is why ShowOptions releases it.
  /// </summary>
  private ExcelComWorker GetWorker
    ()
  {
    if (worker == null)
    {
      worker = new ExcelComWorker();
      worker.StartThread();

      // This local hides the field of the same name; this.ensureWorksInternationally is the form's
      // own setting.
      bool ensureWorksInternationally = ((commandLine != null) ? commandLine.EnsureWorksInternationally : this.ensureWorksInternationally);
      if (!worker.StartExcel(ensureWorksInternationally))
      {
        AppHelpers.ShowInfoDialog("Scanning of Excel.Application COM classes failed, and Excel COM access" +
              " will not be available.");
        worker.Shutdown();
        worker = null;
      }
    }
    return worker;
  }


  /// <summary>
  /// Runs its body once: disposes the designer components, releases the worker so Excel is asked to
  /// quit, then makes two collect-and-wait passes, because finalizers run in the first pass can
  /// free COM wrappers that only the second pass reclaims. disposed is set even when disposing is
  /// false.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if (!disposed)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }

        if (worker != null)
        {
          ReleaseWorker();
        }

        GC.Collect();                       // force release of dangling references
        GC.WaitForPendingFinalizers();
        GC.Collect();                       // force release of dangling references
        GC.WaitForPendingFinalizers();
      }

      base.Dispose(disposing);
    }
    disposed = true;
  }


  /// <summary>
  /// Asks the worker to quit Excel, shuts down its thread and forgets it, so the next GetWorker
  /// starts a new one; does nothing when no worker exists.
  /// </summary>
  private void ReleaseWorker
    ()
  {
    if (worker != null)
    {
      worker.RequestQuit();
      worker.Shutdown();
      worker = null;
    }
  }
  #endregion


  #region Windows Form Designer generated code
  /// <summary>
  /// Designer layout and event wiring. The Location and Size given here to the two file group boxes
  /// are replaced by OnFormLayout on every layout pass, and the title set near the end is replaced
  /// by the constructor.
  /// </summary>
  private void InitializeComponent
    ()
  {
    components = new Container();
    ComponentResourceManager resources = new ComponentResourceManager(typeof(ComparisonForm));
    groupFrom = new GroupBox();
    listFrom = new ListBox();
    labelFromFiles = new Label();
    buttonBrowseFrom = new Button();
    textFrom = new TextBox();
    labelFromPath = new Label();
    groupTo = new GroupBox();
    listTo = new ListBox();
    labelToFiles = new Label();
    buttonBrowseTo = new Button();
    textTo = new TextBox();
    labelToPath = new Label();
    buttonCompare = new Button();
    buttonOptions = new Button();
    buttonSetColors = new Button();
    radioFirstBase = new RadioButton();
    radioSecondBase = new RadioButton();
    groupOutputOrder = new GroupBox();
    groupOptions = new GroupBox();
    checkTruncation = new CheckBox();
    checkExtras = new CheckBox();
    checkOutputDetails = new CheckBox();
    checkExcludeA = new CheckBox();
    checkExcludeB = new CheckBox();
    labelExclude = new Label();
    toolStripContainer = new ToolStripContainer();
    menuStrip = new MenuStrip();
    fileMenuItem = new ToolStripMenuItem();
    exitMenuItem = new ToolStripMenuItem();
    compareMenuItem = new ToolStripMenuItem();
    optionsMenuItem = new ToolStripMenuItem();
    colorsMenuItem = new ToolStripMenuItem();
    lineEndMenuItem = new ToolStripMenuItem();
    sheetOptionsMenuItem = new ToolStripMenuItem();
    viewMenuItem = new ToolStripMenuItem();
    currentOptionsMenuItem = new ToolStripMenuItem();
    helpMenuItem = new ToolStripMenuItem();
    helpContentsMenuItem = new ToolStripMenuItem();
    helpDialogMenuItem = new ToolStripMenuItem();
    separator1 = new ToolStripSeparator();
    unregisterMenuItem = new ToolStripMenuItem();
    separator2 = new ToolStripSeparator();
    aboutMenuItem = new ToolStripMenuItem();
    // The tool tip and drag-and-drop component are added to components, so Dispose releases them
    // with it.
    toolTip = new ToolTip(components);
    dragDropComponent = new DragAndDropFileComponent(components);
    // Layout is suspended for every container until all children are added and sized, then resumed
    // at the end in matching calls.
    groupFrom.SuspendLayout();
    groupTo.SuspendLayout();
    groupOutputOrder.SuspendLayout();
    groupOptions.SuspendLayout();
    toolStripContainer.TopToolStripPanel.SuspendLayout();
    toolStripContainer.SuspendLayout();
    menuStrip.SuspendLayout();
    ((ISupportInitialize)(dragDropComponent)).BeginInit();
    SuspendLayout();
    //
    // groupFrom
    //
    groupFrom.Controls.Add(listFrom);
    groupFrom.Controls.Add(labelFromFiles);
    groupFrom.Controls.Add(buttonBrowseFrom);
    groupFrom.Controls.Add(textFrom);
    groupFrom.Controls.Add(labelFromPath);
    groupFrom.Location = new Point(16, 40);
    groupFrom.Name = "groupFrom";
    groupFrom.Size = new Size(308, 256);
    groupFrom.TabIndex = 0;
    groupFrom.TabStop = false;
    groupFrom.Text = "Compare &From";
    //
    // listFrom
    //
    listFrom.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
      | AnchorStyles.Left)
      | AnchorStyles.Right)));
    listFrom.Location = new Point(16, 122);
    listFrom.Name = "listFrom";
    // MultiExtended lets the user pick several sheets; ValidateSelectedFiles then requires the
    // same number on both sides.
    listFrom.SelectionMode = SelectionMode.MultiExtended;
    listFrom.Size = new Size(276, 121);
    listFrom.TabIndex = 4;
    //
    // labelFromFiles
    //
    labelFromFiles.Location = new Point(16, 88);
    labelFromFiles.Name = "labelFromFiles";
    labelFromFiles.Size = new Size(224, 24);
    labelFromFiles.TabIndex = 3;
    labelFromFiles.Text = "Input &files:";
    //
    // buttonBrowseFrom
    //
    buttonBrowseFrom.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
    buttonBrowseFrom.Location = new Point(217, 58);
    buttonBrowseFrom.Name = "buttonBrowseFrom";
    buttonBrowseFrom.Size = new Size(75, 23);
    buttonBrowseFrom.TabIndex = 2;
    buttonBrowseFrom.Text = "Browse...";
    buttonBrowseFrom.Click += OnBrowseFromClick;
    //
    // textFrom
    //
    textFrom.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
      | AnchorStyles.Right));
    textFrom.Location = new Point(16, 58);
    textFrom.Name = "textFrom";
    // Read-only so the path changes only through Browse or drag and drop, which also load the
    // matching sheet list.
    textFrom.ReadOnly = true;
    textFrom.Size = new Size(185, 20);
    textFrom.TabIndex = 1;
    //
    // labelFromPath
    //
    labelFromPath.Location = new Point(16, 24);
    labelFromPath.Name = "labelFromPath";
    labelFromPath.Size = new Size(224, 24);
    labelFromPath.TabIndex = 0;
    labelFromPath.Text = "&Path or workbook:";
    //
    // groupTo
    //
    groupTo.Controls.Add(listTo);
    groupTo.Controls.Add(labelToFiles);
    groupTo.Controls.Add(buttonBrowseTo);
    groupTo.Controls.Add(textTo);
    groupTo.Controls.Add(labelToPath);
    groupTo.Location = new Point(340, 40);
    groupTo.Name = "groupTo";
    groupTo.Size = new Size(308, 256);
    groupTo.TabIndex = 1;
    groupTo.TabStop = false;
    groupTo.Text = "Compare &To";
    //
    // listTo
    //
    listTo.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
      | AnchorStyles.Left)
      | AnchorStyles.Right)));
    listTo.Location = new Point(16, 122);
    listTo.Name = "listTo";
    listTo.SelectionMode = SelectionMode.MultiExtended;
    listTo.Size = new Size(276, 121);
    listTo.TabIndex = 4;
    //
    // labelToFiles
    //
    labelToFiles.Location = new Point(16, 88);
    labelToFiles.Name = "labelToFiles";
    labelToFiles.Size = new Size(224, 24);
    labelToFiles.TabIndex = 3;
    labelToFiles.Text = "Input &files:";
    //
    // buttonBrowseTo
    //
    buttonBrowseTo.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
    buttonBrowseTo.Location = new Point(217, 58);
    buttonBrowseTo.Name = "buttonBrowseTo";
    buttonBrowseTo.Size = new Size(75, 23);
    buttonBrowseTo.TabIndex = 2;
    buttonBrowseTo.Text = "Browse...";
    buttonBrowseTo.Click += OnBrowseToClick;
    //
    // textTo
    //
    textTo.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
      | AnchorStyles.Right));
    textTo.Location = new Point(16, 58);
    textTo.Name = "textTo";
    textTo.ReadOnly = true;
    textTo.Size = new Size(185, 20);
    textTo.TabIndex = 1;
    //
    // labelToPath
    //
    labelToPath.Location = new Point(16, 24);
    labelToPath.Name = "labelToPath";
    labelToPath.Size = new Size(224, 24);
    labelToPath.TabIndex = 0;
    labelToPath.Text = "&Path or workbook:";
    //
    // buttonCompare
    //
    buttonCompare.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
    buttonCompare.Location = new Point(552, 484);
    buttonCompare.Name = "buttonCompare";
    buttonCompare.Size = new Size(104, 23);
    buttonCompare.TabIndex = 4;
    buttonCompare.Text = "Co&mpare";
    buttonCompare.Click += OnCompareClick;
    //
    // buttonOptions
    //
    buttonOptions.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
    buttonOptions.Location = new Point(552, 516);
    buttonOptions.Name = "buttonOptions";
    buttonOptions.Size = new Size(104, 23);
    buttonOptions.TabIndex = 5;
    buttonOptions.Text = "&Options...";
    buttonOptions.Click += OnOptionsClick;
    //
    // buttonSetColors
    //
    buttonSetColors.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
    buttonSetColors.Location = new Point(552, 548);
    buttonSetColors.Name = "buttonSetColors";
    buttonSetColors.Size = new Size(104, 23);
    buttonSetColors.TabIndex = 6;
    buttonSetColors.Text = "Set Co&lors...";
    buttonSetColors.Click += OnSetColorsClick;
    //
    // radioFirstBase
    //
    radioFirstBase.Checked = true;
    radioFirstBase.Location = new Point(16, 24);
    radioFirstBase.Name = "radioFirstBase";
    radioFirstBase.Size = new Size(160, 24);
    radioFirstBase.TabIndex = 0;
    radioFirstBase.TabStop = true;
    radioFirstBase.Text = "Make &b base (left)";
    radioFirstBase.CheckedChanged += OnFirstBaseChanged;
    //
    // radioSecondBase
    //
    radioSecondBase.Location = new Point(16, 58);
    radioSecondBase.Name = "radioSecondBase";
    radioSecondBase.Size = new Size(152, 24);
    radioSecondBase.TabIndex = 1;
    radioSecondBase.Text = "Make &a base (left)";
    toolTip.SetToolTip(this.radioSecondBase, "Reorders columns when output");
    radioSecondBase.CheckedChanged += OnSecondBaseChanged;
    //
    // groupOutputOrder
    //
    groupOutputOrder.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
    groupOutputOrder.Controls.Add(radioFirstBase);
    groupOutputOrder.Controls.Add(radioSecondBase);
    groupOutputOrder.Location = new Point(16, 317);
    groupOutputOrder.Name = "groupOutputOrder";
    groupOutputOrder.Size = new Size(184, 260);
    groupOutputOrder.TabIndex = 2;
    groupOutputOrder.TabStop = false;
    groupOutputOrder.Text = "Output Order";
    //
    // groupOptions
    //
    groupOptions.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
    groupOptions.Controls.Add(checkTruncation);
    groupOptions.Controls.Add(checkExtras);
    groupOptions.Controls.Add(checkOutputDetails);
    groupOptions.Controls.Add(checkExcludeA);
    groupOptions.Controls.Add(checkExcludeB);
    groupOptions.Controls.Add(labelExclude);
    groupOptions.Location = new Point(216, 317);
    groupOptions.Name = "groupOptions";
    groupOptions.Size = new Size(304, 260);
    groupOptions.TabIndex = 3;
    groupOptions.TabStop = false;
    groupOptions.Text = "Options";
    //
    // checkTruncation
    //
    checkTruncation.AutoSize = true;
    checkTruncation.Location = new Point(16, 218);
    checkTruncation.Name = "checkTruncation";
    checkTruncation.Size = new Size(202, 17);
    checkTruncation.TabIndex = 5;
    checkTruncation.Text = "Detect row deletion that is not flagged";
    // Tool tip texts for three check boxes come from the form's resources by key.
    toolTip.SetToolTip(checkTruncation, resources.GetString("cmk.ToolTip"));
    checkTruncation.UseVisualStyleBackColor = true;
    checkTruncation.CheckedChanged += OnTruncationChanged;
    //
    // checkExtras
    //
    checkExtras.AutoSize = true;
    checkExtras.Location = new Point(36, 150);
    checkExtras.Name = "checkExtras";
    checkExtras.Size = new Size(193, 17);
    checkExtras.TabIndex = 3;
    checkExtras.Text = "Deletion rows after addition rows";
    toolTip.SetToolTip(checkExtras, resources.GetString("cmj.ToolTip"));
    checkExtras.UseVisualStyleBackColor = true;
    checkExtras.CheckedChanged += OnExtrasChanged;
    //
    // checkOutputDetails
    //
    checkOutputDetails.Checked = true;
    checkOutputDetails.CheckState = CheckState.Checked;
    checkOutputDetails.Location = new Point(16, 184);
    checkOutputDetails.Name = "checkOutputDetails";
    checkOutputDetails.Size = new Size(202, 24);
    checkOutputDetails.TabIndex = 4;
    checkOutputDetails.Text = "Output work details";
    toolTip.SetToolTip(checkOutputDetails, "Can include diff counts, comparison method, and excluded columns and rows");
    checkOutputDetails.CheckedChanged += OnOutputDetailsChanged;
    //
    // checkExcludeA
    //
    checkExcludeA.Location = new Point(16, 116);
    checkExcludeA.Name = "checkExcludeA";
    checkExcludeA.Size = new Size(104, 24);
    checkExcludeA.TabIndex = 2;
    checkExcludeA.Text = "Exclude a_s";
    checkExcludeA.CheckedChanged += OnExcludeAChanged;
    //
    // checkExcludeB
    //
    checkExcludeB.Location = new Point(16, 82);
    checkExcludeB.Name = "checkExcludeB";
    checkExcludeB.Size = new Size(104, 24);
    checkExcludeB.TabIndex = 1;
    checkExcludeB.Text = "Exclude all b_s";
    toolTip.SetToolTip(checkExcludeB, resources.GetString("cjy.ToolTip"));
    checkExcludeB.CheckedChanged += OnExcludeBChanged;
    //
    // labelExclude
    //
    labelExclude.Location = new Point(16, 24);
    labelExclude.Name = "labelExclude";
    labelExclude.Size = new Size(248, 48);
    labelExclude.TabIndex = 0;
    labelExclude.Text = "Check one or more box to exclude rows with those attributes from comparison:";
    //
    // toolStripContainer
    //
    toolStripContainer.BottomToolStripPanelVisible = false;
    toolStripContainer.ContentPanel.Size = new Size(664, 570);
    toolStripContainer.Dock = DockStyle.Fill;
    toolStripContainer.LeftToolStripPanelVisible = false;
    toolStripContainer.Location = new Point(0, 0);
    toolStripContainer.Name = "toolStripContainer";
    toolStripContainer.RightToolStripPanelVisible = false;
    toolStripContainer.Size = new Size(664, 594);
    toolStripContainer.TabIndex = 7;
    toolStripContainer.Text = "toolStripContainer";
    //
    // toolStripContainer.TopToolStripPanel
    //
    toolStripContainer.TopToolStripPanel.Controls.Add(menuStrip);
    //
    // menuStrip
    //
    menuStrip.Dock = DockStyle.None;
    // Top-level menus in display order; the Compare menu reaches the same Options and Set Colors
    // dialogs as the buttons, plus two more.
    menuStrip.Items.AddRange(new ToolStripItem[] {
            fileMenuItem,
            compareMenuItem,
            viewMenuItem,
            helpMenuItem});
    menuStrip.Location = new Point(0, 0);
    menuStrip.Name = "menuStrip1";
    menuStrip.Size = new Size(664, 24);
    menuStrip.TabIndex = 0;
    menuStrip.Text = "menuStrip1";
    //
    // fileMenuItem
    //
    fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            exitMenuItem});
    fileMenuItem.Name = "fileMenuItem";
    fileMenuItem.Size = new Size(37, 20);
    fileMenuItem.Text = "&File";
    //
    // exitMenuItem
    //
    exitMenuItem.Name = "exitMenuItem";
    exitMenuItem.Size = new Size(92, 22);
    exitMenuItem.Text = "E&xit";
    exitMenuItem.Click += OnExitClick;
    //
    // compareMenuItem
    //
    compareMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            optionsMenuItem,
            colorsMenuItem,
            lineEndMenuItem,
            sheetOptionsMenuItem});
    compareMenuItem.Name = "compareMenuItem";
    compareMenuItem.Size = new Size(61, 20);
    compareMenuItem.Text = "&Compare";
    //
    // optionsMenuItem
    //
    optionsMenuItem.Name = "optionsMenuItem";
    optionsMenuItem.Size = new Size(295, 22);
    optionsMenuItem.Text = "&Options...";
    optionsMenuItem.Click += OnOptionsMenuClick;
    //
    // colorsMenuItem
    //
    colorsMenuItem.Name = "colorsMenuItem";
    colorsMenuItem.Size = new Size(295, 22);
    colorsMenuItem.Text = "Set Co&lors...";
    colorsMenuItem.Click += OnColorsMenuClick;
    //
    // lineEndMenuItem
    //
    lineEndMenuItem.Name = "lineEndMenuItem";
    lineEndMenuItem.Size = new Size(295, 22);
    lineEndMenuItem.Text = "Set Mixed Cell Output S&ensitivity...";
    // This item opens the unprotect settings dialog handled by OnUnprotectOptionsClick.
    lineEndMenuItem.Click += OnUnprotectOptionsClick;
    //
    // sheetOptionsMenuItem
    //
    sheetOptionsMenuItem.Name = "sheetOptionsMenuItem";
    sheetOptionsMenuItem.Size = new Size(295, 22);
    sheetOptionsMenuItem.Text = "Set Delimiters for Comparison Method 2a...";
    // This item is the only route to ShowSheetOptions, the dialog for the four Excel behaviour
    // flags.
    sheetOptionsMenuItem.Click += OnSheetOptionsMenuClick;
    //
    // viewMenuItem
    //
    viewMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            currentOptionsMenuItem});
    viewMenuItem.Name = "viewMenuItem";
    viewMenuItem.Size = new Size(47, 20);
    viewMenuItem.Text = "&View";
    //
    // currentOptionsMenuItem
    //
    currentOptionsMenuItem.Name = "currentOptionsMenuItem";
    currentOptionsMenuItem.Size = new Size(164, 22);
    currentOptionsMenuItem.Text = "&Current Options";
    // Current Options opens the options summary window through OnFolderCompareClick.
    currentOptionsMenuItem.Click += OnFolderCompareClick;
    //
    // helpMenuItem
    //
    helpMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            helpContentsMenuItem,
            helpDialogMenuItem,
            separator1,
            unregisterMenuItem,
            separator2,
            aboutMenuItem});
    helpMenuItem.Name = "helpMenuItem";
    helpMenuItem.Size = new Size(44, 20);
    helpMenuItem.Text = "&Help";
    //
    // helpContentsMenuItem
    //
    helpContentsMenuItem.Name = "helpContentsMenuItem";
    helpContentsMenuItem.Size = new Size(181, 22);
    helpContentsMenuItem.Text = "PelsaRix &Help";
    helpContentsMenuItem.Click += OnHelpClick;
    //
    // helpDialogMenuItem
    //
    helpDialogMenuItem.Name = "helpDialogMenuItem";
    helpDialogMenuItem.Size = new Size(181, 22);
    helpDialogMenuItem.Text = "&About";
    helpDialogMenuItem.Click += OnHelpDialogClick;
    //
    // separator1
    //
    separator1.Name = "separator1";
    separator1.Size = new Size(178, 6);
    //
    // unregisterMenuItem
    //
    unregisterMenuItem.Name = "unregisterMenuItem";
    unregisterMenuItem.Size = new Size(181, 22);
    unregisterMenuItem.Text = "&Deregister Excel COM";
    // Deregister Excel COM runs OnUpdateClick, which may download a package and start the repair
    // program.
    unregisterMenuItem.Click += OnUpdateClick;
    //
    // separator2
    //
    separator2.Name = "separator2";
    separator2.Size = new Size(178, 6);
    //
    // aboutMenuItem
    //
    aboutMenuItem.Name = "aboutMenuItem";
    aboutMenuItem.Size = new Size(181, 22);
    aboutMenuItem.Text = "&Exit";
    aboutMenuItem.Click += OnAboutClick;
    //
    // toolTip
    //
    toolTip.AutoPopDelay = 40000;
    toolTip.InitialDelay = 500;
    toolTip.ReshowDelay = 100;
    //
    // dragDropComponent
    //
    dragDropComponent.HostingForm = this;
    dragDropComponent.FileDropped += OnFileDropped;
    //
    // ComparisonForm
    //
    AutoScaleBaseSize = new Size(5, 13);
    ClientSize = new Size(664, 594);
    Controls.Add(groupOptions);
    Controls.Add(groupOutputOrder);
    Controls.Add(buttonSetColors);
    Controls.Add(buttonOptions);
    Controls.Add(buttonCompare);
    Controls.Add(groupTo);
    Controls.Add(groupFrom);
    Controls.Add(toolStripContainer);
    Icon = ((Icon)(resources.GetObject("$this.Icon")));
    MainMenuStrip = menuStrip;
    MinimumSize = new Size(680, 630);
    Name = "ComparisonForm";
    SizeGripStyle = SizeGripStyle.Show;
    Text = "DiffEngine";
    // Shown may open the help dialog at startup; Layout keeps the two file group boxes sized to
    // the window.
    Shown += OnShown;
    Layout += OnFormLayout;
    groupFrom.ResumeLayout(false);
    groupFrom.PerformLayout();
    groupTo.ResumeLayout(false);
    groupTo.PerformLayout();
    groupOutputOrder.ResumeLayout(false);
    groupOptions.ResumeLayout(false);
    groupOptions.PerformLayout();
    toolStripContainer.TopToolStripPanel.ResumeLayout(false);
    toolStripContainer.TopToolStripPanel.PerformLayout();
    toolStripContainer.ResumeLayout(false);
    toolStripContainer.PerformLayout();
    menuStrip.ResumeLayout(false);
    menuStrip.PerformLayout();
    ((ISupportInitialize)(dragDropComponent)).EndInit();
    ResumeLayout(false);

  }
  #endregion



#region main
  /// <summary>
  /// Entry point; the single-threaded apartment is needed for the Windows Forms dialogs and for
  /// COM. The return value is the process exit code: the batch result, -1 when licensing stops the
  /// run, or 0 after the interactive form closes.
  /// </summary>
  [STAThread]
  public static int Main
    (string[] args)
  {
    EnableVisualStylesOnce();   // visual styles

    // The wrapper is built before the license checks so batchMode is known; the arguments
    // themselves are parsed later in RunBatch.
    CompareCommandLine arguments = new CompareCommandLine(args);

    bool batchMode = arguments.ArgumentsPresent;

    // For an unlicensed copy the trial start is recorded and the about form is shown, every time
    // in interactive mode and in batch mode only when TrialManager.IsTrialValid() returns true;
    // IsUseBlocked then decides whether to stop with -1.
    if (!LicenseChecker.IsLicensed())
    {
      TrialTracker.RecordTrialStart();

      if (batchMode)
      {
        if (TrialManager.IsTrialValid())
        {
          ShowAboutForm();
        }
      }
      else
      {
        ShowAboutForm();
      }

      if (IsUseBlocked())
      {
        return -1;
      }
    }

    // Batch mode - from command line
    if (batchMode)
    {
      // An unlicensed batch run stops without a message on an expired trial, stops with a message
      // once the usage limit is reached, and otherwise counts one use before running.
      if (!LicenseChecker.IsLicensed())
      {
        if (TrialTracker.IsTrialExpired())
        {
          return -1;      // error
        }

        if (UsageCounter.IsLimitReached())
        {
          ShowLimitMessage();
          return -1;
        }
        else
        {
          UsageCounter.IncrementUsage();
        }
      }

      // RunBatch's value becomes the process exit code.
      return RunBatch(arguments);
    }

    // Spin off the GUI
    Application.Run(new ComparisonForm());
    // Reached once the interactive form has closed; results of individual comparisons are not
    // returned from here.
    return 0;
  }


  /// <summary>
  /// SetCompatibleTextRenderingDefault throws if called after the first window exists, so both
  /// calls run once, before any form is created, guarded by the static flag.
  /// </summary>
  private static void EnableVisualStylesOnce
    ()
  {
    if (!visualStylesEnabled)
    {
      visualStylesEnabled = true;
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
    }
  }


  /// <summary>
  /// True when the copy is unlicensed and TrialManager.IsTrialValid() returns true; Main then
  /// returns -1, and OnCompareClick and CompareFiles stop on the same condition. A licensed copy is
  /// never blocked here.
  /// </summary>
  private static bool IsUseBlocked
    ()
  {
    return !LicenseChecker.IsLicensed() && TrialManager.IsTrialValid();
  }


  /// <summary>
  /// Parses and validates the command line, then runs one comparison in a hidden form and returns
  /// its exit code. A help request shows the help form and falls through to -1. Invalid options and
  /// any other exception are shown in a dialog and also give -1, and the form is disposed either
  /// way so its worker and Excel are released.
  /// </summary>
  private static int RunBatch
    (CompareCommandLine arguments)
  {
    try
    {
      arguments.ParseArguments();    // load and parse the command line

      if (!arguments.HelpRequested)
      {
        arguments.ValidateOptions();
        ComparisonForm form = null;
        try
        {
          // The private constructor leaves the controls uncreated; RunSession and everything it
          // calls branch on commandLine so they never touch them.
          form = new ComparisonForm(arguments);
          return form.RunSession();
        }
        finally
        {
          if (form != null)
          {
            form.Dispose(true);
          }
        }
      }

      // Reached only when help was requested; the method then returns -1.
      ShowCompareHelp();
    }
    catch (System.Threading.ThreadAbortException)
    {
      // Do not report this exception; it is an ordinary consequence of a normal exit from the program.
    }
    catch (InvalidOptionException optionException)
    {
      AppHelpers.ShowInfoDialog(optionException.Message);
    }
    catch (Exception ex)
    {
      string message = ex.GetType().ToString() + " was thrown; details:\n" + ex.Message +
       "\nStack trace:\n" + ex.StackTrace;
      AppHelpers.ShowInfoDialog(message);
    }

    return -1;
  }


  /// <summary>
  /// Batch comparison: opens both workbooks to read their sheet names, checks that the sheets named
  /// on the command line exist, then runs RunComparison. The sheet lists here are local and serve
  /// only that check. A failed open or check returns -1, and the worker is still released when
  /// RunBatch disposes the form.
  /// </summary>
  public int RunSession
    ()
  {
    string mainFile = commandLine.GetMainFilePath();
    string secondaryFile = commandLine.GetSecondaryFilePath();

    ExcelComWorker comWorker = GetWorker();
    if (comWorker == null)
      return -1;

    List<string> mainSheets = new List<string>();
    List<string> secondarySheets = new List<string>();
    List<bool>   mainFlags = new List<bool>();
    List<bool>   secondaryFlags = new List<bool>();
    StringBuilder mainName = new StringBuilder();
    StringBuilder secondaryName = new StringBuilder();
    if (!comWorker.OpenFirstWorkbook(mainFile, mainSheets, mainFlags, mainName, commandLine.UnprotectWorksheets, commandLine.UnprotectPassword, commandLine.TurnOffEvents))
      return -1;

    if (!comWorker.OpenSecondWorkbook(secondaryFile, secondarySheets, secondaryFlags, secondaryName, commandLine.UnprotectWorksheets, commandLine.UnprotectPassword, commandLine.TurnOffEvents))
      return -1;

    // A null list means no sheets were named, so the check is skipped.
    List<string> fileList = commandLine.GetSheetList();
    if (fileList != null)
    {
      // If either input is a delimited text file, the list may hold one name that must exist on
      // both sides, or two names, the first for the main file and the second for the secondary
      // file; three or more are rejected. Example: ["X", "Y"] passes only if X is among the main
      // sheets and Y among the secondary ones.
      if (AppHelpers.IsDelimitedTextFile(mainFile) || AppHelpers.IsDelimitedTextFile(secondaryFile))
      {
        int count = fileList.Count;

        if (count == 1)
        {
          string name = fileList[0];

          string[] names = { name };
          if (!ContainsAll(mainSheets, new List<string>(names)) || !ContainsAll(secondarySheets, new List<string>(names)))
          {
            AppHelpers.ShowInfoDialog("Mismatched delimiter file inputs not permitted for delimiter specification.");
            return -1;
          }
        }
        else if (count == 2)
        {
          string firstName = fileList[0];
          string secondName = fileList[1];

          string[] firstNames = { firstName };
          string[] secondNames = { secondName };
          if (!ContainsAll(mainSheets, new List<string>(firstNames)) || !ContainsAll(secondarySheets, new List<string>(secondNames)))
          {
            AppHelpers.ShowInfoDialog("Mismatched delimiter file inputs not permitted for delimiter specification.");
            return -1;
          }
        }
        else
        {
          AppHelpers.ShowInfoDialog("No more than two delimiter files are supported by the current version");
          return -1;
        }
      }
      else
      {
        // For workbooks every listed name must be present on both sides.
        if (!ContainsAll(mainSheets, fileList) || !ContainsAll(secondarySheets, fileList))
        {
          AppHelpers.ShowInfoDialog("Mixed csv/tsv extensions are not permitted for delimiter specification.");
          return -1;
        }
      }
    }

    return RunComparison();
  }


  /// <summary>
  /// True when every required name is found in available by AppHelpers.ContainsIgnoreCase; stops at
  /// the first miss and returns true for an empty required list.
  /// </summary>
  private bool ContainsAll
    (List<string> available, List<string> required)
  {
    // loop to ensure that all required elements are available
    bool result = true;
    foreach (string name in required)
    {
      if (AppHelpers.ContainsIgnoreCase(available, name) == false)
      {
        result = false;
        break;
      }
    }

    return result;
  }


  /// <summary>
  /// Shown by Main when a batch run reaches the usage limit, just before it returns -1; it only
  /// displays a fixed informational text.
  /// </summary>
  private static void ShowLimitMessage
    ()
  {
    string message = "Behind the scenes this program invoked the Excel 2007 'Open XML' format. For more information about this format " +
                "see the license page at http://code.google.com/p/flex2007.  If the error below concerning an exception mentions " +
                "the original xls format, don't worry about it; it has no effect on the behavior of this program.\n\n";
    message += "What a pleasure it has been to develop this application.  Thanks to all who were used in its creation.  Many of the" +
           "libraries used are available free of charge and others are fairly priced.  Here is a partial list: " +
           "Open XML SDK 2.0 - Microsoft (used in the Excel interop operations),  Microsoft .NET Framework 2.0 and 3.0, " +
           "RSA Data Security + AES Encryption Libraries (used for 5.0 version node-locking), " +
           "Smart Serial - Las Vegas Software, Inc. (soon to be retired), SmartAssembly Obfuscator (3 parts), " +
           "Borland Delphi 5.0 and 6.0 (part of the loosely joined GUI), .NET Reactor - Eziriz, " +
           "Inno Setup (v4.2.6), Z-Tri Tree Control ActiveX - JJ Software, Inc.";

    AppHelpers.ShowInfoDialog(message);
  }


  /// <summary>
  /// Forms shown with ShowDialog are not disposed when closed, so the finally block disposes this
  /// one even if ShowDialog throws.
  /// </summary>
  private static void ShowCompareHelp
    ()
  {
    CompareHelpForm form = null;
    try
    {
      form = new CompareHelpForm();
      form.ShowDialog();
    }
    finally
    {
      if (form != null)
      {
        form.Dispose();
      }
    }
  }


  /// <summary>
  /// Shown from Main before any main form exists, and disposed in finally like the other modal
  /// dialogs.
  /// </summary>
  private static void ShowAboutForm
    ()
  {
    AboutForm form = null;
    try
    {
      form = new AboutForm();
      form.ShowDialog();
    }
    finally
    {
      if (form != null)
      {
        form.Dispose();
      }
    }
  }

#endregion


  #region events

  private void OnExitClick
    (object sender, EventArgs e)
  {
    Close();    // close the main form, which exits the app
  }


  /// <summary>
  /// Splits the width evenly between the two file group boxes and gives them the height left above
  /// the lower group boxes. Example with the designer client size 664x594 and groupOutputOrder 260
  /// high: height 594 - 260 - 70 = 264, width (664 - 48) / 2 = 308, so the boxes start at x = 16
  /// and x = 16 + 308 + 16 = 340, leaving 16 pixels on the right. Integer division drops a pixel at
  /// odd widths.
  /// </summary>
  private void OnFormLayout
    (object sender, LayoutEventArgs e)
  {
    int p_height;      // height GroupBox panel
    int p_wid;         // width of GroupBox panel

    Size size = ClientSize;

    p_height = size.Height - groupOutputOrder.Size.Height - 70;
    p_wid = (ClientSize.Width - 48) / 2;      // 16 pixels left "from" groupbox, 16 pixels left of "to" groupbox, and 16 pixels between boxes

    int p_left = GroupBoxLeft;
    int p_top = GroupBoxTop;

    groupFrom.Location = new Point(p_left, p_top);
    groupFrom.Size = new Size(p_wid, p_height);

    // The right box starts one margin after the left box's right edge.
    p_left = GroupBoxLeft + p_wid + GroupBoxLeft;
    groupTo.Location = new Point(p_left, p_top);
    groupTo.Size = new Size(p_wid, p_height);
  }



  /// <summary>
  /// Loads one side from a dropped path or, when path is null, from an open-file dialog. It picks
  /// the side's text box, list box and state, opens the workbook through OpenSide, and refills the
  /// list box even after a failure, which empties it because OpenSide has cleared the sheet list.
  /// </summary>
  private void LoadSide
    (FileSide side, string path)
  {
    ListBox lib = null;
    TextBox tib = null;
    List<string> sheets = null;
    List<bool> flags = null;
    StringBuilder bookName = null;
    if (side == FileSide.Left)
    {
      tib = textFrom;
      lib = listFrom;
      sheets = firstSheets;
      flags = firstSheetProtected;
      bookName = firstBookName;
    }
    else
    {
      tib = textTo;
      lib = listTo;
      sheets = secondSheets;
      flags = secondSheetProtected;
      bookName = secondBookName;
    }

    if (path != null)
    {
      // path supplied by drag & drop
      tib.Text = path;
      // After a successful drop the active side toggles, so the next single drop goes to the other
      // side.
      if (OpenSide(tib, sheets, flags, path, bookName, side))
      {
        if (activeSide == ActiveSide.Left)
          activeSide = ActiveSide.Right;
        else
          activeSide = ActiveSide.Left;
      }
      FillListBox(sheets, lib);
    }
    else
    {
      OpenFileDialog dialog = null;
      try
      {
        dialog = new OpenFileDialog();
        // The file-type filter text comes from the resources by number.
        dialog.Filter = ResourceStrings.GetString(17635);
        if (dialog.ShowDialog() == DialogResult.OK)
        {
          string fileName = dialog.FileName;
          if (fileName != "")
          {
            tib.Text = fileName;
            bool opened = OpenSide(tib, sheets, flags, fileName, bookName, side);
            // After a browse the active side becomes the opposite of the side just loaded,
            // whatever it was before.
            if (opened)
            {
              if (side == FileSide.Left)
                activeSide = ActiveSide.Right;
              else
                activeSide = ActiveSide.Left;
            }
            FillListBox(sheets, lib);
          }
        }
      }
      finally
      {
        if (dialog != null)
        {
          dialog.Dispose();
        }
      }
    }
  }


  /// <summary>
  /// Replaces the list's items with the names in order. BeginUpdate stops repainting during the
  /// loop, and EndUpdate runs in finally so the list is not left frozen if adding fails.
  /// </summary>
  private void FillListBox(List<string> items, ListBox listBox)
  {
    try
    {
      listBox.BeginUpdate();
      listBox.Items.Clear();

      foreach (string s in items)
      {
        listBox.Items.Add(s);
      }
    }
    finally
    {
      listBox.EndUpdate();
    }
  }


  /// <summary>
  /// Opens a workbook for one side, with the worker filling sheets, flags and bookName. They are
  /// cleared first, so after any failure the side holds no sheets and an empty name rather than the
  /// previous workbook's. On failure it returns false and blanks the text box; when the worker
  /// could not start, GetWorker has already shown a message, so none is added here.
  /// </summary>
  private bool OpenSide(TextBox box, List<string> sheets, List<bool> flags, string path, StringBuilder bookName, FileSide side)
  {
    bool result = true;

    bookName.Length = 0;
    sheets.Clear();
    flags.Clear();

    ExcelComWorker comWorker = GetWorker();
    if (comWorker != null)
    {
      if (side == FileSide.Left)
      {
        // The unprotect settings and turnOffEvents are applied when the workbook opens; changing
        // them later needs a reopen, which is why the option handlers call ClearSelections.
        if (!comWorker.OpenFirstWorkbook(path, sheets, flags, bookName, unprotectWorksheets, unprotectPassword, turnOffEvents))
        {
          result = false;
          box.Text = "";
          AppHelpers.ShowWarning("Unrecognized worksheet or workbook file extension:");
        }
      }
      else
      {
        if (!comWorker.OpenSecondWorkbook(path, sheets, flags, bookName, unprotectWorksheets, unprotectPassword, turnOffEvents))
        {
          result = false;
          box.Text = "";
          AppHelpers.ShowWarning("Unrecognized worksheet or workbook file extension:");
        }
      }
    }
    else
    {
      result = false;
      box.Text = "";
    }

    return result;
  }


  private void OnBrowseFromClick
    (object sender, EventArgs e)
  {
    LoadSide(FileSide.Left, null);
  }


  private void OnBrowseToClick
    (object sender, EventArgs e)
  {
    LoadSide(FileSide.Right, null);
  }


  /// <summary>
  /// One dropped file goes to the active side; two go left then right in the order given, after
  /// which the active side is reset to Left, overriding the toggles done inside LoadSide. No files
  /// or more than two only give a warning.
  /// </summary>
  private void OnFileDropped
    (object sender, FileDroppedEventArgs e)
  {
    string[] files = e.Filenames;
    int count = files.Length;
    if (count == 1)
    {
      // A null or empty name means the drop did not resolve to a path.
      if (files[0] == null || files[0] == "")
      {
        AppHelpers.ShowWarning("File specification could not be identified after drag & drop.");
        return;
      }

      if (activeSide == ActiveSide.Left)
        LoadSide(FileSide.Left, files[0]);
      else
        LoadSide(FileSide.Right, files[0]);
    }
    else if (count == 2)
    {
      if (files[0] == null || files[1] == null || files[0] == "" || files[1] == "")
      {
        AppHelpers.ShowWarning("File specification could not be identified after drag & drop.");
        return;
      }

      LoadSide(FileSide.Left, files[0]);
      LoadSide(FileSide.Right, files[1]);
      activeSide = ActiveSide.Left;
    }
    else
    {
      AppHelpers.ShowWarning("Unable to identify inputs after drag & drop event.");
      return;
    }
  }


  /// <summary>
  /// Copies the selected names into a new list in the list box's selection order; the cast holds
  /// because FillListBox adds nothing but strings.
  /// </summary>
  private List<string> GetSelectedItems(ListBox listBox)
  {
    List<string> items = new List<string>();
    ListBox.SelectedObjectCollection selected = listBox.SelectedItems;
    foreach (string item in selected)
    {
      items.Add(item);
    }

    return items;
  }


  /// <summary>
  /// Starts the comparison on the worker. In interactive mode it runs as ProgressForm's
  /// CompletedCallback and sends the sheets selected in the list boxes; in batch mode it is called
  /// directly, sends the sheet names from the command line, and marks the run non-interactive.
  /// progressForm is null in batch mode.
  /// </summary>
  private void StartComparison
    ()
  {
    ExcelComWorker comWorker = GetWorker();
    if (comWorker != null)
    {
      // Read once per run here, so any temporary folder belongs to this run alone.
      WorkbookSession session = CurrentSession;

      List<string> firstFiles, secondFiles;
      bool interactive = true;

      if (commandLine != null)
      {
        interactive = false;
        firstFiles = commandLine.GetFirstSheetNames();
        secondFiles = commandLine.GetSecondSheetNames();
      }
      else
      {
        firstFiles = GetSelectedItems(listFrom);
        secondFiles = GetSelectedItems(listTo);
      }
      comWorker.RunComparison(progressForm, session, firstFiles, secondFiles, interactive);
    }
  }


  // provides integer return value to be used as exit code
  private int RunComparison
    ()
  {
    // Starts at -1 so every path that does not reach a finished, non-faulted result reports
    // failure.
    int exitCode = -1;
    try
    {
      // In interactive mode ProgressForm is shown modally and calls StartComparison through its
      // callback, and ShowDialog returns when it closes; in batch mode StartComparison runs
      // directly on this thread.
      ExcelComWorker comWorker = GetWorker();
      if (comWorker != null)
      {
        if (commandLine == null)
        {
          progressForm = new ProgressForm();
          progressForm.CompletedCallback = new MethodInvoker(StartComparison);
          progressForm.ShowDialog();
        }
        else
        {
          StartComparison();
        }

        // check for any exception that was thrown during the comparison operation
        if (comWorker.IsComparisonFinished() && comWorker.GetResult() != null)
        {
          // An unfinished run or missing result falls to the else branch below and is reported as
          // an uncaptured exception with -1.
          BackgroundTask.TaskSnapshot snapshot = comWorker.GetResult();
          // A user cancel asks the worker to finish and shows a message box, in batch mode as
          // well; the exit code stays -1.
          if (snapshot.Aborted)
          {
            comWorker.RequestFinish();
            MessageBox.Show("Operation was canceled by user.", Application.ProductName);
            exitCode = -1;
          }
          else
          {
            // A faulted run gives -1 and shows its error only in interactive mode; otherwise the
            // worker's exit code is returned.
            if (snapshot.Faulted)
            {
              if (commandLine == null)
              {
                AppHelpers.ShowWarning(snapshot.ErrorMessage);
              }
              exitCode = -1;
            }
            else
            {
              exitCode = snapshot.ExitCode;
            }
            if (snapshot.StatusText != null && commandLine == null)
            {
              MessageBox.Show(snapshot.StatusText, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // RequestRelease is sent every time in interactive mode, and in batch mode only when
            // CurrentSession set showInExcel.
            if (commandLine == null || showInExcel == true)
            {
              comWorker.RequestRelease();
            }
          }
        }
        else
        {
          AppHelpers.ShowInfoDialog("Exception was thrown during differencing operation, but it was not captured.");
          exitCode = -1;
        }
      }
    }
    catch (System.Threading.ThreadAbortException)
    {
      // Do not report this exception; it is an ordinary consequence of a normal exit from the program.
    }
    catch (Exception ex)
    {
      string message;

      message = ex.GetType().ToString() + " was thrown; details:\n" + ex.Message +
        "\nStack trace:\n" + ex.StackTrace;

      if (commandLine == null)
      {
        AppHelpers.ShowInfoDialog(message);
      }
      exitCode = -1;
    }
    finally
    {
      // Cleanup on every path: the progress form is disposed, the interactive sides are emptied,
      // and the worker is released, so each comparison starts Excel anew through GetWorker.
      if (progressForm != null)
      {
        progressForm.Dispose();
      }
      progressForm = null;

      if (commandLine == null)
      {
        textFrom.Text = "";
        textTo.Text = "";
        listFrom.Items.Clear();
        listTo.Items.Clear();
        activeSide = ActiveSide.Left;
      }

      ReleaseWorker();
    }

    return exitCode;
  }


  /// <summary>
  /// Handles the Deregister Excel COM item. StartupDialog decides whether to go on; on Download a
  /// SessionRunner runs behind ProgressForm with the dialog's addresses and proxy settings, and a
  /// finished, uncanceled, unfaulted run continues with RunRepair. Exceptions, including those from
  /// RunRepair, are shown as warnings, and both dialogs are disposed in finally.
  /// </summary>
  private void OnUpdateClick
    (object sender, EventArgs e)
  {
    StartupDialog startup = null;
    // progressForm is shared with the comparison methods; resetting it means the finally block
    // disposes only a form created here.
    progressForm = null;
    try
    {
      startup = new StartupDialog();
      startup.ShowDialog();

      if (startup.Action == StartupDialog.StartupAction.Download)
      {
        string path = startup.PackageUrl;
        // An empty package address falls back to one taken from the resources.
        if (path == null || path.Length == 0)
          path = ResourceStrings.GetString(23323);

        progressForm = new ProgressForm();
        SessionRunner runner = new SessionRunner(progressForm, path, startup.UserAgent, startup.ProxyServerPort, startup.ProxyUser, startup.ProxyPassword, startup.ScoreFileUrl, startup.SourceDictFileUrl, startup.TargetDictFileUrl);

        progressForm.CompletedCallback = new MethodInvoker(runner.Start);

        // Pops up "Please wait" screen
        progressForm.ShowDialog();

        // IsDone false means the runner never produced a result, reported as an error that did not
        // propagate.
        if (runner.IsDone)
        {
          BackgroundTask.TaskSnapshot snapshot = runner.Result;

          if (snapshot.Aborted)   // canceled by user
          {
            MessageBox.Show("Deregistration operation was stopped by user request.", Application.ProductName);
          }
          else
          {
            // Status text is shown before the fault check, so a faulted run can show both
            // messages.
            if (snapshot.StatusText != null)
            {
              MessageBox.Show(snapshot.StatusText, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            if (snapshot.Faulted)   // error
            {
              AppHelpers.ShowWarning(snapshot.ErrorMessage);
            }
            else
            {
              RunRepair();
            }
          }
        }
        else
        {
          AppHelpers.ShowInfoDialog(@"Exception was thrown during deregistration, but the error did not propagate all the way to the calling function.");
        }
      }
    }
    catch (Exception ex)
    {
      AppHelpers.ShowWarning("Exception was thrown: " + ex.Message);
    }
    finally
    {
      if (startup != null)
      {
        startup.Dispose();
      }
      if (progressForm != null)
      {
        progressForm.Dispose();
      }
      progressForm = null;
    }
  }


  /// <summary>
  /// Copies the updater program from the assembly folder into the base folder, tells the user, then
  /// starts that copy with the repair path as its single argument and closes the main form. If
  /// starting fails, a Yes/No dialog offers another attempt; any other answer ends the loop.
  /// </summary>
  private void RunRepair
    ()
  {
    string baseDirectory = UpdateDownloadTask.EnsureBaseDirectory();
    string assemblyDirectory = AppHelpers.GetAssemblyDirectory();

    string sourcePath = Path.Combine(assemblyDirectory, AppConstants.UpdaterExeName);
    string targetPath = Path.Combine(baseDirectory, AppConstants.UpdaterExeName);
    // Overwrite is true so an existing updater is replaced; if the copy throws, the exception
    // leaves this method and OnUpdateClick shows it as a warning.
    System.IO.File.Copy(sourcePath, targetPath, true);

    // Joined by plain concatenation rather than Path.Combine, so any separator must come from the
    // resource text.
    string repairPath = baseDirectory + ResourceStrings.GetString(65293);

    StringBuilder sb = new StringBuilder();
    sb.Append("You are about to repair your ");
    sb.Append("installation of PelsaRix.  DiffEngine will stop functioning.  After repair, " +
              "use the Excel 2007 icon in the Windows Start menu (under \"PelsaRix\") to " +
              "re-activate DiffEngine (type \"h\" when prompted).");

    AppHelpers.ShowInfoDialog(sb.ToString());

    bool retry = false;   // whether we need an extra iteration in the loop for another try
    do
    {
      retry = false;
      Process process = new Process();
      try
      {
        process.StartInfo.FileName = targetPath;
        process.StartInfo.UseShellExecute = true;
        // The quotes keep a repair path that contains spaces as one argument.
        process.StartInfo.Arguments = "\"" + repairPath + "\"";

        // start the process and close the main form
        process.Start();

        // Closing the main form ends Application.Run once the updater has started.
        Close();
      }
      catch
      {
        StringBuilder sb2 = new StringBuilder();
        sb2.Append("Problem starting external auto-repair process \"");
        sb2.Append("\".  If you are trying to repair a version that is older than PelsaRix 2.5, you should do " +
                   "it manually, without the auto-repair program.  Otherwise you might already have the auto-repair program running. ");
        sb2.Append("Answer Yes to re-attempt launch of this process.\nAnswer No to close this program.\n");
        DialogResult answer = AppHelpers.ShowFormDialog(sb2.ToString());

        if (answer == System.Windows.Forms.DialogResult.Yes)
        {
          retry = true;   // extra loop iteration
        }
      }
      finally
      {
        // Close frees the Process object's resources without stopping the program it started.
        process.Close();
      }
    }
    while (retry);
  }


  /// <summary>
  /// Asks for the key rows. OK stores the dialog's numbers in selectedKeyRows and any other result
  /// clears them; OnCompareClick stops when the result is not OK.
  /// </summary>
  private DialogResult ShowRangeSelection
    ()
  {
    DialogResult result;
    RangeSelectionDialog dialog = null;
    try
    {
      dialog = new RangeSelectionDialog();
      result = dialog.ShowDialog();

      if (result == DialogResult.OK)
      {
        selectedKeyRows = dialog.SelectedNumbers;
      }
      else
      {
        selectedKeyRows = null;
      }
    }
    finally
    {
      if (dialog != null)
      {
        dialog.Dispose();
      }
    }

    return result;
  }


  /// <summary>
  /// Asks for the key columns. OK stores the dialog's columns in selectedKeyColumns and any other
  /// result clears them; OnCompareClick stops when the result is not OK.
  /// </summary>
  private DialogResult ShowRightMap
    ()
  {
    DialogResult result;
    RightMapDialog dialog = null;
    try
    {
      dialog = new RightMapDialog();
      result = dialog.ShowDialog();

      if (result == DialogResult.OK)
      {
        selectedKeyColumns = dialog.KeyColumns;
      }
      else
      {
        selectedKeyColumns = null;
      }
    }
    finally
    {
      if (dialog != null)
      {
        dialog.Dispose();
      }
    }

    return result;
  }


  /// <summary>
  /// Runs an interactive comparison after gates taken in order: license checks, input validation,
  /// the Extras and alignment conflict, the key dialogs, and the trial usage count. The validation
  /// helpers return true on failure, and each failed gate returns without comparing.
  /// </summary>
  private void OnCompareClick(object sender, EventArgs e)
  {
    bool licensed = LicenseChecker.IsLicensed();

    if (!licensed)
    {
      // For an unlicensed copy this is the same condition IsUseBlocked tests, and it stops the
      // run.
      if (TrialManager.IsTrialValid())
      {
        MessageBox.Show("Cannot allow any output.  Please refer to the registration page.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return;
      }

      if (UsageCounter.IsLimitReached())
      {
        string message = "Can't proceed.  Licensed andwhere between expired ";
        message += "and date script was invoked";
        MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return;
      }
    }


    // Whole-workbook mode checks the two path boxes; selected-sheets mode checks the list box
    // selections.
    if (radioFirstBase.Checked)
    {
      if (ValidatePaths())
      {
        return;
      }
    }
    else
    {
      if (ValidateSelectedFiles())
      {
        return;
      }
    }

    // Extras is enabled only while an exclude box is checked, so the conflict is checked here;
    // alignmentPlus is turned off and saved, keeping Extras.
    if (checkExcludeB.Checked || checkExcludeA.Checked)
    {
      if ((checkExtras.Checked == true) && alignmentPlus)
      {
        alignmentPlus = false;
        UserSettings.AlignmentPlus = false;

        MessageBox.Show("The best optionHas been set on for the Extras 'Interpret modified row..." +
                        "' option.\nThe best option is an alternative to 'Extras' that has been tested\n" +
                        "to work for all known cases in which deletions and additions are crossing each other.",
          Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }


    // The key dialogs come after validation, so nothing is asked for when the inputs are already
    // rejected; canceling either dialog ends the click.
    if (checkExcludeB.Checked)
    {
      if (ShowRightMap() != DialogResult.OK)
      {
        return;
      }
    }
    if (checkExcludeA.Checked)
    {
      if (ShowRangeSelection() != DialogResult.OK)
      {
        return;
      }
    }



    // Usage is counted only after every dialog has been accepted, just before the run; an expired
    // trial returns here without a message.
    if (!licensed)
    {
      if (TrialTracker.IsTrialExpired())
        return;

      UsageCounter.IncrementUsage();

      // Reaching the run limit does not stop this comparison; the user is only told the count and
      // the days remaining.
      if (UsageCounter.HasReachedRunLimit())
      {
        int count = UsageCounter.GetUsageCount();
        int remaining = UsageCounter.GetRemainingUsage();
        string message = "Cells per sheet limit is about to drop to " + count.ToString() + " cells.";
        if (remaining > 0)
        {
          message += "    This will happen in less than " + remaining.ToString() + " days.";
        }
        else
        {
          message += "    This will happen soon.";
        }
        message += "\n\nFor more information about reverting to the original license limits see the 'Help' from the 'File' menu.";
        MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
    }

    // The exit code is not used in interactive mode; RunComparison shows results and errors
    // itself.
    RunComparison();
  }


  /// <summary>
  /// Checks the list box selections for selected-sheets mode, returning true after a warning when
  /// the run must not start and false when it may. Both sides need a selection and the same number
  /// of sheets.
  /// </summary>
  private bool ValidateSelectedFiles
    ()
  {
    ListBox.SelectedObjectCollection firstSelected = listFrom.SelectedItems;
    ListBox.SelectedObjectCollection secondSelected = listTo.SelectedItems;

    if (firstSelected.Count == 0)
    {
      AppHelpers.ShowWarning("Nothing is selected in the listbox for file set 0.");
      return true;
    }
    if (secondSelected.Count == 0)
    {
      AppHelpers.ShowWarning("Nothing is selected in the listbox for file set 1.");
      return true;
    }
    if (firstSelected.Count != secondSelected.Count)
    {
      AppHelpers.ShowWarning("File set1 and file set2 must contain the same number of files.");
      return true;
    }

    string firstText = textFrom.Text;
    string secondText = textTo.Text;

    // With several sheets the two workbook paths must differ, ignoring case, and the selections
    // must name the same sheets in any order: {Sheet1, Sheet2} against {sheet2, SHEET1} passes.
    if (firstSelected.Count > 1)
    {
      if (string.Compare(firstText, secondText, true) == 0)
      {
        AppHelpers.ShowWarning(ResourceStrings.GetString(23852));
        return true;
      }

      if (!SameSelections(firstSelected, secondSelected))
      {
        AppHelpers.ShowWarning("Mismatched serial order of file sets in the multi-workbook specification.");
        return true;
      }
    }
    else
    {
      // With one sheet per side only the same workbook and the same sheet, ignoring case, is
      // rejected, so two sheets of one workbook may be compared.
      string firstItem = (string)firstSelected[0];
      string secondItem = (string)secondSelected[0];

      if ((string.Compare(firstItem, secondItem, true) == 0) && (string.Compare(firstText, secondText, true) == 0))
      {
        AppHelpers.ShowWarning(ResourceStrings.GetString(23748));
        return true;
      }
    }

    List<string> flagged = null;
    // Only the selected sheets are checked for the protected flag, while ValidatePaths checks
    // every loaded sheet.
    if (CollectProtectedSelections(ref flagged, firstSelected, secondSelected))
    {
      string message = "Workbook(s) listed here previously had heritage format modification operationsStarted:\n";
      // Entries are joined with " - " and nothing follows the last: ["A - S1", "B - S2"] gives "A
      // - S1 - B - S2".
      for (int i = 0; i < flagged.Count; i++)
      {
        message += flagged[i];
        if (i != flagged.Count - 1)
          message += " - ";
      }

      AppHelpers.ShowWarning(message);
      return true;
    }

    return false;
  }


  /// <summary>
  /// Checks the inputs for whole-workbook mode, with the same true-on-failure convention: both
  /// paths must be non-empty and differ ignoring case, and no loaded sheet on either side may carry
  /// the protected flag.
  /// </summary>
  private bool ValidatePaths
    ()
  {
    string firstText = textFrom.Text;
    string secondText = textTo.Text;
    if (firstText == null || firstText == "")
    {
      AppHelpers.ShowWarning("The 'from' path/workbook specification is empty.");
      return true;
    }

    if (secondText == null || secondText == "")
    {
      AppHelpers.ShowWarning("The 'to' path/workbook specification is empty.");
      return true;
    }

    if (string.Compare(firstText, secondText, true) == 0)
    {
      AppHelpers.ShowWarning("The 'a' side workbook and 'b' side workbook inputs must be different.");
      return true;
    }

    List<string> flagged = null;
    if (CollectProtectedSheets(ref flagged))
    {
      string message = "Workbook(s) listed here previously had heritage format modification " +
                   "operations performed:\n";
      for (int i = 0; i < flagged.Count; i++)
      {
        message += flagged[i];
        if (i != flagged.Count - 1)
          message += " - ";
      }

      AppHelpers.ShowWarning(message);

      return true;
    }

    return false;
  }


  /// <summary>
  /// Replaces flagged with a new list of "book - sheet" entries, left side first, for each sheet
  /// whose flag is set, and returns whether any were found. It relies on each sheet list and its
  /// flag list having the same length and order, as OpenSide fills them together.
  /// </summary>
  private bool CollectProtectedSheets
    (ref List<string> flagged)
  {
    flagged = new List<string>();

    int firstCount = firstSheets.Count;
    int secondCount = secondSheets.Count;

    for (int i = 0; i < firstCount; i++)
    {
      string sheet = firstSheets[i];
      bool isFlagged = firstSheetProtected[i];

      if (isFlagged)
      {
        flagged.Add(firstBookName.ToString() + " - " + sheet);
      }
    }

    for (int i = 0; i < secondCount; i++)
    {
      string sheet = secondSheets[i];
      bool isFlagged = secondSheetProtected[i];

      if (isFlagged)
      {
        flagged.Add(secondBookName.ToString() + " - " + sheet);
      }
    }
    return (flagged.Count > 0);
  }


  /// <summary>
  /// Same result as CollectProtectedSheets but only for the selected names, each looked up by
  /// IsSheetProtected; a name missing from its side's list counts as unflagged.
  /// </summary>
  private bool CollectProtectedSelections
    (ref List<string> flagged, ListBox.SelectedObjectCollection firstSelected, ListBox.SelectedObjectCollection secondSelected)
  {
    flagged = new List<string>();


    foreach (string sheet in firstSelected)
    {
      if (IsSheetProtected(sheet, FileSide.Left))
        flagged.Add(firstBookName.ToString() + " - " + sheet);
    }

    foreach (string sheet in secondSelected)
    {
      if (IsSheetProtected(sheet, FileSide.Right))
        flagged.Add(secondBookName.ToString() + " - " + sheet);
    }

    return (flagged.Count > 0);
  }


  /// <summary>
  /// Returns the flag of the first sheet on the given side whose name matches ignoring case, or
  /// false when none matches.
  /// </summary>
  private bool IsSheetProtected
    (string sheet, FileSide side)
  {
    bool result = false;
    List<string> sheets = null;
    List<bool> flags = null;
    if (side == FileSide.Left)
    {
      sheets = firstSheets;
      flags = firstSheetProtected;
    }
    else
    {
      sheets = secondSheets;
      flags = secondSheetProtected;
    }

    int count = sheets.Count;
    for (int i = 0; i < count; i++)
    {
      string name = sheets[i];
      if (string.Compare(name, sheet, true) == 0)
      {
        result = flags[i];
        break;
      }
    }

    return result;
  }


  /// <summary>
  /// True when the counts are equal and every name in first has a case-insensitive match somewhere
  /// in second; order is not compared. Each name scans all of second, so the work grows with the
  /// product of the two counts.
  /// </summary>
  private bool SameSelections
    (ListBox.SelectedObjectCollection first, ListBox.SelectedObjectCollection second)
  {
    int firstCount = first.Count;
    int secondCount = second.Count;
    if (firstCount != secondCount)
      return false;

    for (int i = 0; i < firstCount; i++)
    {
      bool found = false;
      for (int j = 0; j < secondCount; j++)
      {
        if (string.Compare((string)first[i], (string)second[j], true) == 0)
        {
          found = true;
          break;
        }
      }

      if (found == false)
        return false;
    }

    return true;
  }


  private void OnSetColorsClick(object sender, EventArgs e)
  {
    ShowColorOptions();    // shows the colors child dialog
  }


  /// <summary>
  /// Opens the color dialog with the current values; only on OK are the ten values copied back and
  /// saved to UserSettings. The Extras state is passed in but not read back.
  /// </summary>
  private void ShowColorOptions()
  {
    ColorOptionsForm dialog = null;
    try
    {
      dialog = new ColorOptionsForm(modifiedColor, deletedColor, addedColor, alignRowColor, alignColumnColor, removeExistingColor, unhideSheetsRowsColumns, hideRows,
        alignmentPlus, checkExtras.Checked, unhideWorkbooks);

      DialogResult result = dialog.ShowDialog();

      // get the values out
      if (result == DialogResult.OK)
      {
        modifiedColor = dialog.ModifiedColor;
        deletedColor = dialog.DeletedColor;
        addedColor = dialog.AddedColor;
        alignRowColor = dialog.AlignRowColor;
        alignColumnColor = dialog.AlignColumnColor;
        removeExistingColor = dialog.RemoveExistingColor;
        unhideSheetsRowsColumns = dialog.UnhideSheetsRowsColumns;
        hideRows = dialog.HideRows;
        alignmentPlus = dialog.AlignmentPlus;
        unhideWorkbooks = dialog.UnhideWorkbooks;

        UserSettings.ModifiedColor = modifiedColor;
        UserSettings.DeletedColor = deletedColor;
        UserSettings.AddedColor = addedColor;
        UserSettings.AlignRowColor = alignRowColor;
        UserSettings.AlignColumnColor = alignColumnColor;
        UserSettings.RemoveExistingColor = removeExistingColor;
        UserSettings.UnhideSheetsRowsColumns = unhideSheetsRowsColumns;
        UserSettings.HideRows = hideRows;
        UserSettings.AlignmentPlus = alignmentPlus;
        UserSettings.UnhideWorkbooks = unhideWorkbooks;
      }
    }
    finally
    {
      if (dialog != null)
      {
        dialog.Dispose();
      }
    }
  }


  private void OnOptionsClick
    (object sender, EventArgs e)
  {
    ShowOptions();
  }


  /// <summary>
  /// Edits the four Excel behaviour flags; values are kept and saved only on OK, and nothing
  /// already open is cleared, so they apply from the next open or comparison.
  /// </summary>
  private void ShowSheetOptions
    ()
  {
    ExcelSettingsDialog dialog = null;
    try
    {
      dialog = new ExcelSettingsDialog(turnOffScreenUpdating, turnOffEvents, turnOffAutoCalc, turnOffUpdateLinks);
      System.Windows.Forms.DialogResult result = dialog.ShowDialog();

      // get the values out
      if (result == System.Windows.Forms.DialogResult.OK)
      {
        turnOffScreenUpdating = dialog.TurnOffScreenUpdating;
        turnOffEvents = dialog.TurnOffEvents;
        turnOffAutoCalc = dialog.TurnOffAutoCalc;
        turnOffUpdateLinks = dialog.TurnOffUpdateLinks;

        UserSettings.TurnOffScreenUpdating = turnOffScreenUpdating;
        UserSettings.TurnOffEvents = turnOffEvents;
        UserSettings.TurnOffAutoCalc = turnOffAutoCalc;
        UserSettings.TurnOffUpdateLinks = turnOffUpdateLinks;

      }
    }
    finally
    {
      if (dialog != null)
      {
        dialog.Dispose();
      }
    }
  }


  /// <summary>
  /// Edits the comparison options; on OK every value is copied into its field and saved, the two
  /// tolerances as text for ParseDouble to read back.
  /// </summary>
  private void ShowOptions()
  {
    OptionsDialog dialog = null;
    try
    {
      dialog = new OptionsDialog(compareFormulas, ignoreCase, useA1Style, compactChanges, colorAlternateRows, colorPreciseOnReport,
        ensureWorksInternationally, numericMode, absoluteTolerance, relativeTolerance, decimalPlaces,
        roundAwayFromZero, whitespaceHandling, ignoreSmartCharDiffs, compareNames, addHyperlinks,
        compareComments, compareVisualBasic);

      DialogResult result = dialog.ShowDialog();

      // get the values out
      if (result == DialogResult.OK)
      {
        // The international flag reaches StartExcel only when a worker is created, so a change
        // clears the sides and releases the worker, letting the next GetWorker start Excel with
        // the new value. The warning appears only if a worker was running.
        if (ensureWorksInternationally != dialog.EnsureWorksInternationally)
        {
          if (IsWorkerStarted())
          {
            AppHelpers.ShowWarning("Switching between static as-built selection in node-locked mode and heritage selection in node-locked modeIs not supported by the current version.  Clearing selected files.");
          }
          ClearSelections();    // initialize selections in any case
        }

        compareFormulas = dialog.CompareFormulas;
        ignoreCase = dialog.IgnoreCase;
        useA1Style = dialog.UseA1Style;
        compactChanges = dialog.CompactChanges;
        colorAlternateRows = dialog.ColorAlternateRows;
        colorPreciseOnReport = dialog.ColorPreciseOnReport;
        ensureWorksInternationally = dialog.EnsureWorksInternationally;
        numericMode = dialog.NumericMode;
        absoluteTolerance = dialog.AbsoluteTolerance;
        relativeTolerance = dialog.RelativeTolerance;
        decimalPlaces = dialog.DecimalPlaces;
        roundAwayFromZero = dialog.RoundAwayFromZero;
        whitespaceHandling = dialog.WhitespaceHandling;
        ignoreSmartCharDiffs = dialog.IgnoreSmartCharDiffs;
        compareNames = dialog.CompareNames;
        addHyperlinks = dialog.AddHyperlinks;
        compareComments = dialog.CompareComments;
        compareVisualBasic = dialog.CompareVisualBasic;

        UserSettings.CompareFormulas = compareFormulas;
        UserSettings.IgnoreCase = ignoreCase;
        UserSettings.UseA1Style = useA1Style;
        UserSettings.CompactChanges = compactChanges;
        UserSettings.ColorAlternateRows = colorAlternateRows;
        UserSettings.ColorPreciseOnReport = colorPreciseOnReport;
        UserSettings.EnsureWorksInternationally = ensureWorksInternationally;
        UserSettings.NumericMode = numericMode;
        // ToString uses the current culture, the same one double.Parse uses when ParseDouble reads
        // the value back on this machine.
        UserSettings.AbsoluteTolerance = absoluteTolerance.ToString();
        UserSettings.RelativeTolerance = relativeTolerance.ToString();
        UserSettings.DecimalPlaces = decimalPlaces;
        UserSettings.RoundAwayFromZero = roundAwayFromZero;
        UserSettings.WhitespaceHandling = whitespaceHandling;
        UserSettings.IgnoreSmartCharDiffs = ignoreSmartCharDiffs;
        UserSettings.CompareNames = compareNames;
        UserSettings.AddHyperlinks = addHyperlinks;
        UserSettings.CompareComments = compareComments;
        UserSettings.CompareVisualBasic = compareVisualBasic;
      }
    }
    finally
    {
      if (dialog != null)
      {
        dialog.Dispose();
      }
    }
  }


  // De-initializations related to a change in comparison mode
  private void ClearSelections
    ()
  {
    // clear files listboxes
    textFrom.Text = "";
    textTo.Text = "";
    listFrom.Items.Clear();
    listTo.Items.Clear();
    // With the worker released, the next load or comparison starts a new one through GetWorker.
    ReleaseWorker();
    activeSide = ActiveSide.Left;
  }


  private void OnAboutClick(object sender, EventArgs e)
  {
    AboutDialog dialog = null;
    try
    {
      dialog = new AboutDialog();
      dialog.ShowDialog();
    }
    finally
    {
      if (dialog != null)
      {
        dialog.Dispose();
      }
    }
  }


  /// <summary>
  /// Both radio handlers save the same setting. Switching to the second button fires both: the
  /// first writes false as it unchecks and the second writes !true, also false, so the result is
  /// the same whichever fires first.
  /// </summary>
  private void OnFirstBaseChanged(object sender, EventArgs e)
  {
    UserSettings.CompareWholeWorkbooks = radioFirstBase.Checked;
  }


  private void OnSecondBaseChanged(object sender, EventArgs e)
  {
    UserSettings.CompareWholeWorkbooks = !radioSecondBase.Checked;
  }


  /// <summary>
  /// Saves the setting and refreshes whether the Extras box can be used.
  /// </summary>
  private void OnExcludeBChanged(object sender, EventArgs e)
  {
    UserSettings.AlignRows = checkExcludeB.Checked;
    UpdateExtrasEnabled();
  }


  private void OnExcludeAChanged(object sender, EventArgs e)
  {
    UserSettings.AlignColumns = checkExcludeA.Checked;
    UpdateExtrasEnabled();
  }


  /// <summary>
  /// Checking Extras while alignmentPlus is on turns alignmentPlus off, saves that and tells the
  /// user; unchecking only saves the setting. During construction alignmentPlus is still false
  /// here, so no dialog appears then.
  /// </summary>
  private void OnExtrasChanged(object sender, EventArgs e)
  {
    UserSettings.InterpretModifiedAsAddDelete = checkExtras.Checked;
    if (checkExtras.Checked == true)
    {
      if (alignmentPlus)
      {
        alignmentPlus = false;
        UserSettings.AlignmentPlus = false;
        AppHelpers.ShowInfoDialog("The best optionHas been set on for the Extras 'Interpret modified row..." +
        "' option.\nThe best option is an alternative to 'Extras' that has been tested\n" +
        "to work for all known cases in which deletions and additions are crossing each other.");
      }
    }
  }


  /// <summary>
  /// Warns when the user turns output details off; the initializing check keeps the message from
  /// appearing when saved settings are loaded.
  /// </summary>
  private void OnOutputDetailsChanged(object sender, EventArgs e)
  {
    UserSettings.ColorDifferences = checkOutputDetails.Checked;

    // warn if they just switched off work details output
    if (initializing == false && checkOutputDetails.Checked == false)
    {
      string message = "Skipping the output work detailsLog can make it difficult or impossible\nfor us to help you with bugs.";
      AppHelpers.ShowInfoDialog(message);
    }
  }


  /// <summary>
  /// Warns when the user turns this option on; as with output details, loading settings at
  /// construction does not show the message.
  /// </summary>
  private void OnTruncationChanged(object sender, EventArgs e)
  {
    UserSettings.ColorPreciseOnWorkbooks = checkTruncation.Checked;

    // warn if this option is switched on
    if (initializing == false && checkTruncation.Checked == true)
    {
      string message = "Changing to monitor for spreadsheets that truncate the bottom rows or right columns gives inaccurate results in DiffEngine 2.x.  DiffEngine 3.x does allow truncation of the right and bottom.  Regardless, correct interpretation of the add/delete operations is often still not achieved.";
      AppHelpers.ShowInfoDialog(message);
    }
  }


  /// <summary>
  /// Opens the local help file when GetHelpFilePath returns a non-empty path, otherwise a web page;
  /// any exception shows a short warning.
  /// </summary>
  private void OnHelpClick
    (object sender, EventArgs e)
  {
    try
    {
      string helpPath = AppHelpers.GetHelpFilePath();
      if (helpPath != "")
      {
        Help.ShowHelp(this, helpPath);
      }
      else
      {
        AppHelpers.OpenAddress("http://www.pelsarix.example/modules.php?name=pelsarix-how-to");
      }
    }
    catch
    {
      AppHelpers.ShowWarning("Couldn't start");
    }
  }


  private void OnHelpDialogClick
    (object sender, EventArgs e)
  {
    ShowHelpDialog(false);
  }


  /// <summary>
  /// firstRun is passed on to HelpDialog; every exception from creating or showing it is swallowed,
  /// so a failing help dialog does not stop startup.
  /// </summary>
  private void ShowHelpDialog
    (bool firstRun)
  {
    HelpDialog dialog = null;
    try
    {
      dialog = new HelpDialog(firstRun);
      dialog.ShowDialog();
    }
    catch
    {
    }
    finally
    {
      if (dialog != null)
      {
        dialog.Dispose();
      }
    }
  }


  /// <summary>
  /// FirstRun is cleared before the dialog opens, so it counts as done even if the dialog fails;
  /// the dialog also opens on each start while ShowHelpAtStartup is set.
  /// </summary>
  private void OnShown
    (object sender, EventArgs e)
  {
    bool firstRun = UserSettings.FirstRun;
    UserSettings.FirstRun = false;
    if (firstRun == true || UserSettings.ShowHelpAtStartup)
    {
      ShowHelpDialog(firstRun);
    }
  }


  // Open the folder comparison window (it shows the current options)
  private void OnFolderCompareClick(object sender, EventArgs e)
  {
    // Builds the option text for both sides and opens CompareForm with it and this form; any
    // exception is swallowed. The flags from the second call replace those of the first, which
    // changes nothing because DescribeOptions sets them the same way for either side.
    CompareForm form = null;

    try
    {
      SummaryFlags flags;
      List<string> firstSide = DescribeOptions(true, out flags);      // a side
      List<string> secondSide = DescribeOptions(false, out flags);    // b side
      // The sides are cleared and this form's worker released before CompareForm opens.
      ClearSelections();
      form = new CompareForm(firstSide, secondSide, flags, this);
      form.ShowDialog();
    }
    catch
    {
    }
    finally
    {
      if (form != null)
      {
        form.Dispose();
      }
    }
  }


  /// <summary>
  /// Returns text fragments describing the current options for one side; most start with " and" so
  /// they read as one running sentence. Fragments added only when firstSide is false cover options
  /// that concern the second side. flags is a new object on each call, filled from the same fields
  /// whichever side is asked.
  /// </summary>
  private List<string> DescribeOptions(bool firstSide, out SummaryFlags flags)
  {
    List<string> lines = new List<string>();
    flags = new SummaryFlags();


    // Without output details only the short opening fragment is added here, and the color lines
    // near the end are skipped.
    if (checkOutputDetails.Checked)
    {
      lines.Add("The comparison is using the priority method for multiple cell8 comparison");
      if (!firstSide)
      {
        if (removeExistingColor)
        {
          lines.Add(" and will ignore the styles of workbook b");
        }

        if (hideRows != WorkbookSession.ImportKind.KeepAllRows)
        {
          lines.Add(" and cell8 comparison method is " + ((int)hideRows).ToString());
        }
      }

      if (unhideSheetsRowsColumns)
      {
        lines.Add(" and cell8 comparison will display the address");
      }
      else
      {
        lines.Add(" and cell8 comparison will not display the address");
      }

      if (unhideWorkbooks)
      {
        lines.Add("  The file exclusion option is also turned on.  This skips comparisonOf contents that refer to any of " +
        " the selected 'b' side workbooks anywhere across the web as long as the'a' side formula is still pointing " +
        "to another workbook.");
      }

      if (alignmentPlus && checkExtras.Checked)
      {
        flags.HasAlignmentConflict = true;
      }
    }
    else
    {
      lines.Add("The comparison is using comparison method 0");
    }


    // HasAlignmentPlus follows the Extras box, whether or not output details are on.
    if (checkExtras.Checked)
      flags.HasAlignmentPlus = true;

    if (compactChanges)
    {
      lines.Add(" and is including all files with a supported extension in the specified path");
    }

    if (!firstSide)
    {
      if (colorAlternateRows)
      {
        lines.Add(" and is including merged cell8 in the comparison");
      }

      if (colorPreciseOnReport)
      {
        lines.Add(" and has monitoring auto-recurring current root for rows shifting");
      }

      if (checkTruncation.Checked)
      {
        lines.Add(" and is including truncated cells in the comparison");
      }

      if (addHyperlinks)
      {
        lines.Add(" and is including cell8 that are out of range of a row shift or column shift");
      }
    }

    if (compareNames)
    {
      lines.Add(" and is including cell8 with attribute SecurityType.SolidFill and a SchemeColor.Background1, SchemeColor.Background2, " +
             "SchemeColor.TextBox1, SchemeColor.Foreground1, or SchemeColor.Foreground2");
    }

    if (compareComments)
    {
      lines.Add(ResourceStrings.GetString(22523));
    }

    if (compareVisualBasic)
    {
      flags.HasCustomFolder = true;
    }

    if (useA1Style)
    {
      lines.Add(" and build the comparison operations for rows before columns");
    }
    else
    {
      lines.Add(" and will show the priority method determination structure rather than executing a differenceChange calculation");
    }


    if (ignoreCase)
    {
      lines.Add(" and will stop the priority method calculation when the addresses are generating - that's when a shift in the comparison is Initially detecting during a pre-parse of the grid");
    }

    if (ignoreSmartCharDiffs)
    {
      lines.Add(ResourceStrings.GetString(22306));
    }

    if (whitespaceHandling != WorkbookSession.EncodingKind.TrimWhitespace)
    {
      lines.Add(" and auto-detect method is " + ((int)whitespaceHandling).ToString());
    }

    if (compareFormulas)
    {
      lines.Add(" and will generate the styles for every cell anyway, and mainly record that to the log");
    }
    else
    {
      lines.Add(" and will skip all style comparison processing");
    }

    if (ensureWorksInternationally)
    {
      lines.Add(ResourceStrings.GetString(22149));
    }

    // Exact adds nothing; rounded mode adds the decimal places plus one of two resource texts
    // chosen by roundAwayFromZero, and each tolerance mode adds its own tolerance value; any other
    // kind adds nothing.
    if (numericMode != WorkbookSession.FormatKind.Exact)
    {
      switch (numericMode)
      {
        case WorkbookSession.FormatKind.RoundedDigits:
          lines.Add(" and will compare only the cell8 in the first " + decimalPlaces.ToString());
          if (roundAwayFromZero)
          {
            lines.Add(ResourceStrings.GetString(22234));
          }
          else
          {
            lines.Add(ResourceStrings.GetString(22258));
          }

          break;

        case WorkbookSession.FormatKind.AbsoluteDifference:
          lines.Add(" and will stop comparison operations after " + absoluteTolerance.ToString());
          break;


        case WorkbookSession.FormatKind.PercentDifference:
          lines.Add(" and will stop comparison operations after " + relativeTolerance.ToString());
          break;
      }
    }


    // Each color is shown as its 1-based palette position, or the given default when it matches no
    // palette entry.
    if (checkOutputDetails.Checked)
    {
      lines.Add(ResourceStrings.GetString(22048) + (GetPaletteIndex(modifiedColor, 40)).ToString());
      lines.Add(ResourceStrings.GetString(22096) + (GetPaletteIndex(deletedColor, 3)).ToString());
      lines.Add(ResourceStrings.GetString(22081) + (GetPaletteIndex(addedColor, 4)).ToString());
      lines.Add(ResourceStrings.GetString(22132) + (GetPaletteIndex(alignRowColor, 44)).ToString());
      lines.Add(ResourceStrings.GetString(22116) + (GetPaletteIndex(alignColumnColor, 56)).ToString());
    }


    if (unprotectWorksheets)
    {
      lines.Add(" and estimates of the Database table by the two sheets are being logged");
      lines.Add(string.Format("drivesThat may be added by a data provider or by an attacker elam", (unprotectPassword != null ? unprotectPassword : "")));
    }

    // Each of the four Excel behaviour flags adds one of two fragments, so these lines appear
    // whatever the values.
    if (turnOffScreenUpdating)
    {
      lines.Add(" and deletion rows are shown after addition rows");
    }
    else
    {
      lines.Add(" and refined merged cell8");
    }

    if (turnOffEvents)
    {
      lines.Add(" and sheets only in 'a' will set all database tables to red");
    }
    else
    {
      lines.Add(" and sheets only in 'a' will be stabilizingin selection list of worksheets in the comparison");
    }

    if (turnOffAutoCalc)
    {
      lines.Add(" and sheets only in 'b' will set all database tables to blue");
    }
    else
    {
      lines.Add(" and sheets only in 'b' will be stabilizingin selection list of worksheets in the comparison");
    }

    if (turnOffUpdateLinks)
    {
      lines.Add(" and sheets in both 'a' and 'b' with no differences detected will be shown");
    }
    else
    {
      lines.Add(" and sheets in both 'a' and 'b' with no differences detected will be hidden");
    }

    return lines;
  }


  /// <summary>
  /// Searches the first AppConstants.SwatchCount palette entries for an exact match and returns its
  /// 1-based position, the first match winning; with no match it returns defaultIndex. Example: a
  /// color equal to PaletteColors[2] gives 3.
  /// </summary>
  private static int GetPaletteIndex
    (int color, int defaultIndex)
  {
    int index = defaultIndex;
    for (int i = 0; i < AppConstants.SwatchCount; i++)
    {
      if (color == AppConstants.Instance.PaletteColors[i])
      {
        index = i + 1;
        break;
      }
    }

    return index;
  }


#endregion

#region GUI main calls


  // Other main for the GUI
  public int CompareFiles
    (string first, string second, int[] keyColumns, int[] keyRows)
  {
    // Public entry that compares two given workbooks as wholes. commandLine is cleared so the
    // shared code takes the interactive paths, and the paths are kept for StartFileComparison. The
    // license gates follow OnCompareClick but without the run-limit notice.
    commandLine = null;
    firstPath = first;
    secondPath = second;

    bool licensed = LicenseChecker.IsLicensed();
    if (!licensed)
    {
      if (TrialManager.IsTrialValid())
      {
        MessageBox.Show("Cannot allow any output.  " +
                        "Please refer to the registration page.",
                  Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return -1;
      }

      if (UsageCounter.IsLimitReached())
      {
        string message = "Can't proceed.  License has expired ";
        message += "and then date script was invoked";

        MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return -1;
      }
    }


    // The given key arrays replace any left from the dialogs; a null array turns the matching
    // alignment off in StartFileComparison.
    selectedKeyColumns = keyColumns;
    selectedKeyRows = keyRows;
    if (!licensed)
    {
      if (TrialTracker.IsTrialExpired())
        return -1;

      UsageCounter.IncrementUsage();
    }

    return CompareWorkbooks(first, second);
  }


  /// <summary>
  /// Works like RunComparison but opens both workbooks first and starts StartFileComparison. An
  /// early return of -1 from the inner block still passes through the outer finally, so the
  /// progress form, the sides and the worker are cleaned up on every path.
  /// </summary>
  private int CompareWorkbooks
    (string first, string second)
  {
    int exitCode = -1;
    try
    {
      ExcelComWorker comWorker = null;

      List<string> firstList = null;
      List<string> secondList = null;

      List<bool> firstFlags = null;
      List<bool> secondFlags = null;

      StringBuilder firstName = null;
      StringBuilder secondName = null;

      try
      {
        comWorker = GetWorker();
        if (comWorker == null)
          return -1;
        firstList = new List<string>();
        secondList = new List<string>();
        firstFlags = new List<bool>();
        secondFlags = new List<bool>();
        firstName = new StringBuilder();
        secondName = new StringBuilder();

        // The sheet lists only receive the worker's output; whole workbooks are compared, so they
        // are not read afterwards.
        if (!comWorker.OpenFirstWorkbook(first, firstList, firstFlags, firstName, unprotectWorksheets, unprotectPassword, turnOffEvents))
        {
          AppHelpers.ShowWarning("Operation canceled.");
          return -1;
        }

        if (!comWorker.OpenSecondWorkbook(second, secondList, secondFlags, secondName, unprotectWorksheets, unprotectPassword, turnOffEvents))
        {
          AppHelpers.ShowWarning("Operation canceled.");
          return -1;
        }

        // perform the output
        if (comWorker != null)
        {
          if (commandLine == null)
          {
            progressForm = new ProgressForm();
            progressForm.CompletedCallback = new MethodInvoker(StartFileComparison);

            progressForm.ShowDialog();
          }
          else
          {
            StartFileComparison();
          }

          if (comWorker.IsComparisonFinished() && comWorker.GetResult() != null)
          {
            BackgroundTask.TaskSnapshot snapshot = comWorker.GetResult();
            if (snapshot.Aborted)
            {
              comWorker.RequestFinish();
              MessageBox.Show("Operation was canceled by user.", Application.ProductName);
              exitCode = -1;
            }
            else
            {
              // check for any exception that was thrown
              if (snapshot.Faulted)
              {
                if (commandLine == null)
                {
                  AppHelpers.ShowWarning(snapshot.ErrorMessage);
                }
                exitCode = -1;
              }
              else
              {
                exitCode = snapshot.ExitCode;
              }
              if (snapshot.StatusText != null && commandLine == null)
              {
                MessageBox.Show(snapshot.StatusText, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
              }

              if (commandLine == null || showInExcel == true)
              {
                comWorker.RequestRelease();
              }
            }
          }
          else
          {
            AppHelpers.ShowInfoDialog("Exception was thrown during differencing operation, but it was not captured.");
            exitCode = -1;
          }
        }
      }
      catch (System.Threading.ThreadAbortException)
      {
        // Do not report this exception; it is an ordinary consequence of a normal exit from the program.
      }
      catch (Exception ex)
      {
        string message;

        message = ex.GetType().ToString() + " was thrown; details:\n" + ex.Message +
         "\nStack trace:\n" + ex.StackTrace;

        if (commandLine == null)
        {
          AppHelpers.ShowInfoDialog(message);
        }
        exitCode = -1;
      }
    }
    finally
    {
      if (progressForm != null)
      {
        progressForm.Dispose();
      }
      progressForm = null;

      if (commandLine == null)
      {
        textFrom.Text = "";
        textTo.Text = "";
        listFrom.Items.Clear();
        listTo.Items.Clear();
        activeSide = ActiveSide.Left;
      }

      ReleaseWorker();
    }

    return exitCode;
  }


  /// <summary>
  /// Progress callback for CompareWorkbooks. It starts from CurrentSession, forces whole-workbook
  /// mode, turns each alignment on exactly when its key array is non-null, and sets the paths kept
  /// by CompareFiles; the empty sheet lists mean no sheet selection.
  /// </summary>
  private void StartFileComparison
    ()
  {
    ExcelComWorker comWorker = GetWorker();
    if (comWorker != null)
    {
      WorkbookSession session = CurrentSession;

      // override options that are only available when called with explicit files
      session.Mode = WorkbookSession.ModeKind.WholeWorkbooks;
      // Key columns drive AlignRows and key rows drive AlignColumns, the same pairing as
      // checkExcludeB and checkExcludeA in CurrentSession.
      session.AlignRows = (selectedKeyColumns != null);
      session.AlignColumns = (selectedKeyRows != null);
      session.KeyColumns = selectedKeyColumns;
      session.KeyRows = selectedKeyRows;
      session.FirstFilePath = firstPath;
      session.SecondFilePath = secondPath;

      // Launch the comparison operation
      comWorker.RunComparison(progressForm, session, new List<string>(), new List<string>(), true);
    }
  }


  // Folder comparison (CompareForm's worker thread): compares one pair in an Excel of its own, returns the exit code
  public int ComparePair
    (string first, string second, int[] keyColumns, int[] keyRows)
  {
    // Uses a worker of its own instead of the shared field, so GetWorker, ReleaseWorker and
    // IsWorkerStarted never see it; the finally block asks it to quit and shuts it down on every
    // path.
    ExcelComWorker comWorker = new ExcelComWorker();
    comWorker.StartThread();
    try
    {
      // The three steps run in order and stop at the first failure, which returns -1; the
      // international flag comes from this form's field.
      if (!comWorker.StartExcel(ensureWorksInternationally) ||
          !comWorker.OpenFirstWorkbook(first, new List<string>(), new List<bool>(), new StringBuilder(), unprotectWorksheets, unprotectPassword, turnOffEvents) ||
          !comWorker.OpenSecondWorkbook(second, new List<string>(), new List<bool>(), new StringBuilder(), unprotectWorksheets, unprotectPassword, turnOffEvents))
      {
        return -1;
      }

      // CurrentSession reads controls, so it is built on the UI thread through Invoke, which needs
      // the form's window handle to exist; the returned session is then adjusted on the calling
      // thread.
      WorkbookSession session = (WorkbookSession)Invoke(new Func<WorkbookSession>(() => CurrentSession));
      session.Mode = WorkbookSession.ModeKind.WholeWorkbooks;
      session.AlignRows = (keyColumns != null);
      session.AlignColumns = (keyRows != null);
      session.KeyColumns = keyColumns;
      session.KeyRows = keyRows;
      session.FirstFilePath = first;
      session.SecondFilePath = second;
      comWorker.RunComparison(null, session, new List<string>(), new List<string>(), false);

      // An unfinished run, or a result that is missing, aborted or faulted, makes the pair count
      // as failed with -1.
      BackgroundTask.TaskSnapshot snapshot = comWorker.IsComparisonFinished() ? comWorker.GetResult() : null;
      if (snapshot == null || snapshot.Aborted || snapshot.Faulted)
      {
        return -1;
      }
      return snapshot.ExitCode;
    }
    finally
    {
      comWorker.RequestQuit();
      comWorker.Shutdown();
    }
  }

#endregion


  #region unprotect options
  /// <summary>
  /// Edits unprotectWorksheets and unprotectPassword, kept and saved only on OK. Because they apply
  /// when a workbook opens, a change clears both sides and releases the worker, warning first if
  /// one was running. string.Compare here is case-sensitive, so a password differing only in case
  /// counts as a change.
  /// </summary>
  private void OnUnprotectOptionsClick
    (object sender, EventArgs e)
  {
    LineEndDialog dialog = null;
    try
    {
      dialog = new LineEndDialog(unprotectWorksheets, unprotectPassword);
      DialogResult result = dialog.ShowDialog();

      // get the values out
      if (result == DialogResult.OK)
      {
        if (dialog.UnprotectWorksheets != unprotectWorksheets || (string.Compare(dialog.UnprotectPassword, unprotectPassword) != 0))
        {
          if (IsWorkerStarted())
          {
            AppHelpers.ShowWarning("Specifying custom delimitersIs not supported in operation of ongoing web diffs.");
          }
          ClearSelections();
        }

        unprotectWorksheets = dialog.UnprotectWorksheets;
        unprotectPassword = dialog.UnprotectPassword;

        UserSettings.UnprotectWorksheets = unprotectWorksheets;
        UserSettings.UnprotectPassword = unprotectPassword;
      }
    }
    finally
    {
      if (dialog != null)
      {
        dialog.Dispose();
      }
    }
  }
  #endregion

  #region menu handlers
  /// <summary>
  /// The menu items call the same dialog methods as the buttons, so settings behave the same
  /// whichever is used.
  /// </summary>
  private void OnOptionsMenuClick
     (object sender, EventArgs e)
  {
    ShowOptions();
  }


  private void OnColorsMenuClick
     (object sender, EventArgs e)
  {
    ShowColorOptions();
  }


  private void OnSheetOptionsMenuClick
     (object sender, EventArgs e)
  {
    ShowSheetOptions();
  }
  #endregion
}

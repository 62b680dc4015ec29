/*
 * Shows a modal options dialog that turns comparison settings into checkbox, radio-button,
 * text-box and up-down states, and reads them back through read-only properties that query the
 * controls on every access. The constructor copies each argument onto its control while
 * bJustConstructed is true, so the change handlers that would pop up notices or move the radio
 * selection stay silent; it clears the flag last. After that, typing in or clicking a tolerance
 * box or the decimal-places counter selects the radio option beside it, and the width-revise
 * option enables or disables the rounding pair. The Extract handler checks the tolerance of the
 * chosen mode before setting DialogResult.OK.
 */
using System;
using System.Text;
using System.Windows.Forms;

class OptionsDialog : Form
{
    private System.Windows.Forms.Button extractButton;
    private System.Windows.Forms.Button cancelButton;
    /// <summary>
    /// Container created in InitializeComponent that owns the ToolTip, so Dispose can release it.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox detailedBehaviorGroupBox;
    private System.Windows.Forms.GroupBox operationControlGroupBox;
    private System.Windows.Forms.Label diffLabelsLabel;
    private System.Windows.Forms.RadioButton macroModeRadioButton;
    private System.Windows.Forms.RadioButton normalModeRadioButton;
    private System.Windows.Forms.CheckBox showSheetNamesCheckBox;
    private System.Windows.Forms.CheckBox addSheetNameCheckBox;
    private System.Windows.Forms.Label grammarLabel;
    private System.Windows.Forms.RadioButton grammarUp2RadioButton;
    private System.Windows.Forms.RadioButton grammarUp1RadioButton;
    private System.Windows.Forms.CheckBox quickModeCheckBox;
    private System.Windows.Forms.CheckBox freshModeCheckBox;
    private System.Windows.Forms.GroupBox resultLogGroupBox;
    private System.Windows.Forms.CheckBox showDiffCountCheckBox;
    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.GroupBox columnWidthGroupBox;
    private System.Windows.Forms.Label columnWidthDescriptionLabel;
    private System.Windows.Forms.RadioButton adjustWiderRadioButton;
    private System.Windows.Forms.RadioButton dontAdjustRadioButton;
    private System.Windows.Forms.RadioButton widthReviseRadioButton;
    private System.Windows.Forms.RadioButton sameWidthRadioButton;
    private System.Windows.Forms.Label recommendationLabel;
    private System.Windows.Forms.Label cellsAtMostLabel;
    private System.Windows.Forms.NumericUpDown cellCountUpDown;
    private System.Windows.Forms.Panel adjustPanel;
    private System.Windows.Forms.Panel widthModePanel;
    private System.Windows.Forms.Label dontAdjustNoteLabel;
    private System.Windows.Forms.GroupBox backupFilesGroupBox;
    private System.Windows.Forms.RadioButton removeBackupRadioButton;
    private System.Windows.Forms.RadioButton leaveBackupRadioButton;
    private System.Windows.Forms.RadioButton backupRuleRadioButton;
    private System.Windows.Forms.CheckBox includeNewSheetsCheckBox;
    private System.Windows.Forms.CheckBox removeFrequentRowsCheckBox;
    private System.Windows.Forms.CheckBox removeFrequentColumnsCheckBox;
    private System.Windows.Forms.Button helpButton;
    private System.Windows.Forms.RadioButton upToWidthRadioButton;
    private System.Windows.Forms.TextBox widthTextBox;
    private System.Windows.Forms.CheckBox extractMinorCheckBox;
    private System.Windows.Forms.RadioButton hyperlinksRadioButton;
    private System.Windows.Forms.Label pxLabel;
    private System.Windows.Forms.TextBox pxTextBox;
    private System.Windows.Forms.CheckBox ignoreEmptyCellsCheckBox;

    /// <summary>
    /// True when the up2 grammar radio button is chosen; the constructor always checks exactly one
    /// of the up1/up2 pair, so false means up1.
    /// </summary>
    public bool CompareFormulas
    {
        get { return this.grammarUp2RadioButton.Checked; }
    }
    /// <summary>
    /// Each bool property below reads one specific checkbox, and the constructor writes the same
    /// checkbox from the matching argument. Here IgnoreCase reads the box captioned "Show Sheet
    /// Names". Keep the getter and the constructor line in step when moving a control.
    /// </summary>
    public bool IgnoreCase
    {
        get { return this.showSheetNamesCheckBox.Checked; }
    }

    public bool IgnoreSmartCharDiffs
    {
        get { return this.includeNewSheetsCheckBox.Checked; }
    }

    public bool UseA1Style
    {
        get { return this.macroModeRadioButton.Checked; }
    }

    public bool CompactChanges
    {
        get { return this.addSheetNameCheckBox.Checked; }
    }

    public bool ColorAlternateRows
    {
        get { return this.freshModeCheckBox.Checked; }
    }

    public bool ColorPreciseOnReport
    {
        get { return this.quickModeCheckBox.Checked; }
    }

    public bool EnsureWorksInternationally
    {
        get { return this.showDiffCountCheckBox.Checked; }
    }

    /// <summary>
    /// Maps the four radio buttons in widthModePanel to a FormatKind. Exact is returned when
    /// sameWidth is checked or when none of the four is checked.
    /// </summary>
    public WorkbookSession.FormatKind NumericMode
    {
        get
        {
            WorkbookSession.FormatKind mode = WorkbookSession.FormatKind.Exact;
            if (this.sameWidthRadioButton.Checked)
            {
                mode=WorkbookSession.FormatKind.Exact;
            }
            else if (this.widthReviseRadioButton.Checked)
            {
                mode = WorkbookSession.FormatKind.RoundedDigits;
            }
            else if (this.upToWidthRadioButton.Checked)
            {
                mode = WorkbookSession.FormatKind.AbsoluteDifference;
            }
            else if (this.hyperlinksRadioButton.Checked)
            {
                mode = WorkbookSession.FormatKind.PercentDifference;
            }
            return mode;
        }
    }

    /// <summary>
    /// Parses the width box with the current culture. On any parse failure, or for a value below
    /// Double.Epsilon, Double.Epsilon is returned. For example, "0" or "-3" gives Epsilon, "abc" or
    /// an empty box throws and keeps Epsilon, and "2.5" gives 2.5.
    /// </summary>
    public double AbsoluteTolerance
    {
        get
        {
            //Double
            string strInput = this.widthTextBox.Text.Trim();
            double dblResult = Double.Epsilon;
            try
            {
                dblResult = Double.Parse(strInput);
                if (dblResult < Double.Epsilon)
                {
                    dblResult = Double.Epsilon;
                }
            }
            catch (System.Exception ex){ }
            return dblResult;
        }
    }

    /// <summary>
    /// Starts from ClampPrecision(Double.Epsilon) and, if the px box parses, replaces it with
    /// ClampPrecision of the parsed value. Unlike AbsoluteTolerance, this getter applies no Epsilon
    /// floor of its own.
    /// </summary>
    public double RelativeTolerance
    {
        get
        {
            //Double
            string strInput = this.pxTextBox.Text.Trim();
            double dblResult = AppHelpers.ClampPrecision(Double.Epsilon);
            try
            {
                dblResult = AppHelpers.ClampPrecision(Double.Parse(strInput));
            }
            catch (System.Exception ex){ }
            return dblResult;
        }
    }

    public bool CompareNames
    {
        get
        {
            return this.removeFrequentRowsCheckBox.Checked;
        }
    }

    public bool AddHyperlinks
    {
        get
        {
            return this.removeFrequentColumnsCheckBox.Checked;
        }
    }

    public bool CompareComments
    {
        get
        {
            return this.extractMinorCheckBox.Checked;
        }
    }

    public bool CompareVisualBasic
    {
        get
        {
            return this.ignoreEmptyCellsCheckBox.Checked;
        }
    }

    /// <summary>
    /// Maps the three radio buttons in backupFilesGroupBox to an EncodingKind. TrimWhitespace is
    /// also returned when none of them is checked, which happens if the constructor received a
    /// value outside its three cases.
    /// </summary>
    public WorkbookSession.EncodingKind WhitespaceHandling
    {
        get
        {
            WorkbookSession.EncodingKind whitespace= WorkbookSession.EncodingKind.TrimWhitespace;
            if (this.backupRuleRadioButton.Checked)
            {
                whitespace = WorkbookSession.EncodingKind.TrimWhitespace;
            }
            else if (this.leaveBackupRadioButton.Checked)
            {
                whitespace = WorkbookSession.EncodingKind.KeepWhitespace; 
            }
            else if (this.removeBackupRadioButton.Checked)
            {
                whitespace = WorkbookSession.EncodingKind.RemoveWhitespace;
            }
            return whitespace;
        }
    }

    /// <summary>
    /// The (int) cast truncates the decimal Value. The range check only triggers if Value escaped
    /// the 0..15 limits the constructor sets. Reading this property can therefore show a message
    /// box, so read it on the UI thread.
    /// </summary>
    public int DecimalPlaces
    {
        get
        {
            int places = (int)this.cellCountUpDown.Value;
            if (places < 0 || places > 15)
            {
                MessageBox.Show("Out of the allowed range.\n(Entered value shall be from 0 to 15): Assigned to 15.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                places = 15;
            }
            return places;
        }
    }

    /// <summary>
    /// Reads dontAdjust even while UpdateAdjustOptionsEnabled has the pair disabled; a disabled
    /// radio button keeps its Checked state.
    /// </summary>
    public bool RoundAwayFromZero
    {
        get
        {
            return this.dontAdjustRadioButton.Checked;
        }
    }

    /// <summary>
    /// Copies every argument onto its control. Setting Checked, Text and Value raises the change
    /// events wired in InitializeComponent, which is why the flag is held true for the whole body.
    /// </summary>
    public OptionsDialog(bool compareFormulas, bool ignoreCase, bool useA1Style, bool compactChanges, bool colorAlternateRows, bool colorPreciseOnReport, bool ensureWorksInternationally, WorkbookSession.FormatKind numericMode, double absoluteTolerance, double relativeTolerance,
                              int decimalPlaces, bool roundAwayFromZero, WorkbookSession.EncodingKind whitespaceHandling, bool ignoreSmartCharDiffs, bool compareNames, bool addHyperlinks, bool compareComments, bool compareVisualBasic)
    {
        // Set before InitializeComponent because control events can fire as soon as the controls
        // exist.
        this.bJustConstructed = true;

        // Creates every control; no control field may be touched before this call.
        this.InitializeComponent();
        this.showSheetNamesCheckBox.Checked = ignoreCase;
        this.includeNewSheetsCheckBox.Checked = ignoreSmartCharDiffs;
        this.addSheetNameCheckBox.Checked = compactChanges;
        this.freshModeCheckBox.Checked = colorAlternateRows;
        this.quickModeCheckBox.Checked = colorPreciseOnReport;
        this.showDiffCountCheckBox.Checked = ensureWorksInternationally;
        this.removeFrequentRowsCheckBox.Checked = compareNames;
        this.removeFrequentColumnsCheckBox.Checked = addHyperlinks;
        this.extractMinorCheckBox.Checked = compareComments;
        this.ignoreEmptyCellsCheckBox.Checked = compareVisualBasic;
        // No default case. An unlisted value leaves all three backup radio buttons unchecked, and
        // WhitespaceHandling then reports TrimWhitespace.
        switch (whitespaceHandling)
        {
            case WorkbookSession.EncodingKind.TrimWhitespace:
                this.backupRuleRadioButton.Checked = true;
                break;  
            case WorkbookSession.EncodingKind.KeepWhitespace:
                this.leaveBackupRadioButton.Checked = true;
                break; 
            case WorkbookSession.EncodingKind.RemoveWhitespace:
                this.removeBackupRadioButton.Checked = true;
                break; 
        }//end switch
        if (compareFormulas == true)
        {
            this.grammarUp2RadioButton.Checked = true;
            this.grammarUp1RadioButton.Checked = false;
        }
        else
        {
            this.grammarUp2RadioButton.Checked = false;
            this.grammarUp1RadioButton.Checked = true;
        }
        if (useA1Style == true)
        {
            this.macroModeRadioButton.Checked = true;
            this.normalModeRadioButton.Checked = false;
        }
        else
        {
            this.macroModeRadioButton.Checked = false;
            this.normalModeRadioButton.Checked = true;
        }
        // Limits are set before Value, because assigning a Value outside Minimum..Maximum throws
        // ArgumentOutOfRangeException.
        this.cellCountUpDown.Minimum = 0;
        this.cellCountUpDown.Maximum = 15;
        // An out-of-range decimalPlaces, for example 20 or -1, is ignored and the counter keeps
        // the value it already holds.
        if (decimalPlaces >= 0 && decimalPlaces <= 15)
        {
            this.cellCountUpDown.Value = decimalPlaces;
        }
        // The >= test is false for NaN, zero and negatives, so those show Double.Epsilon's text.
        // This matches the floor AbsoluteTolerance applies when reading back.
        if (absoluteTolerance >= Double.Epsilon)
        {
            // This assignment raises TextChanged, which would call SelectUpToWidth; the flag keeps
            // it from checking upToWidth here. The numericMode switch below sets the final choice
            // either way.
            this.widthTextBox.Text = absoluteTolerance.ToString();
        }
        else
        {
            this.widthTextBox.Text = Double.Epsilon.ToString();
        }
        if (relativeTolerance >= Double.Epsilon)
        {
            this.pxTextBox.Text = relativeTolerance.ToString();
        }
        else
        {
            this.pxTextBox.Text = Double.Epsilon.ToString();
        }
        // Runs after the text and counter assignments, so the radio choice here is the one left
        // standing. Unknown values fall back to sameWidth, the same as Exact.
        switch (numericMode)
        {
            case WorkbookSession.FormatKind.Exact:
                this.sameWidthRadioButton.Checked = true;
                this.widthReviseRadioButton.Checked = false;
                this.upToWidthRadioButton.Checked = false;
                this.hyperlinksRadioButton.Checked = false;
                break;
            case WorkbookSession.FormatKind.RoundedDigits:
                this.sameWidthRadioButton.Checked = false;
                this.widthReviseRadioButton.Checked = true;
                this.upToWidthRadioButton.Checked = false;
                this.hyperlinksRadioButton.Checked = false;
                break;
            case WorkbookSession.FormatKind.AbsoluteDifference:
                this.sameWidthRadioButton.Checked = false;
                this.widthReviseRadioButton.Checked = false;
                this.upToWidthRadioButton.Checked = true;
                this.hyperlinksRadioButton.Checked = false;
                break;
            case WorkbookSession.FormatKind.PercentDifference:
                this.sameWidthRadioButton.Checked = false;
                this.widthReviseRadioButton.Checked = false;
                this.upToWidthRadioButton.Checked = false;
                this.hyperlinksRadioButton.Checked = true;
                break;
            default:
                this.sameWidthRadioButton.Checked = true;
                this.widthReviseRadioButton.Checked = false;
                this.upToWidthRadioButton.Checked = false;
                this.hyperlinksRadioButton.Checked = false;
                break;
        }
        if (roundAwayFromZero == true)
        {
            this.dontAdjustRadioButton.Checked = true;
            this.adjustWiderRadioButton.Checked= false;
        }
        else
        {
            this.dontAdjustRadioButton.Checked = false;
            this.adjustWiderRadioButton.Checked = true;
        }
        // Called explicitly because widthReviseRadioButton_CheckedChanged only fires on a change.
        // If width-revise stays unchecked, the rounding pair would otherwise keep its
        // designer-enabled state.
        this.UpdateAdjustOptionsEnabled();
        // From here on, user edits trigger the notices and auto-selection in the handlers below.
        this.bJustConstructed = false;
    }

    /// <summary>
    /// Clean up resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Disposes the component container, which holds the ToolTip, only on an explicit dispose,
        // then lets Form release its controls.
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    #region Assistant for InitializeComponent()
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsDialog));
        this.extractButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.detailedBehaviorGroupBox = new System.Windows.Forms.GroupBox();
        this.ignoreEmptyCellsCheckBox = new System.Windows.Forms.CheckBox();
        this.extractMinorCheckBox = new System.Windows.Forms.CheckBox();
        this.removeFrequentColumnsCheckBox = new System.Windows.Forms.CheckBox();
        this.removeFrequentRowsCheckBox = new System.Windows.Forms.CheckBox();
        this.quickModeCheckBox = new System.Windows.Forms.CheckBox();
        this.freshModeCheckBox = new System.Windows.Forms.CheckBox();
        this.addSheetNameCheckBox = new System.Windows.Forms.CheckBox();
        this.normalModeRadioButton = new System.Windows.Forms.RadioButton();
        this.macroModeRadioButton = new System.Windows.Forms.RadioButton();
        this.diffLabelsLabel = new System.Windows.Forms.Label();
        this.operationControlGroupBox = new System.Windows.Forms.GroupBox();
        this.includeNewSheetsCheckBox = new System.Windows.Forms.CheckBox();
        this.backupFilesGroupBox = new System.Windows.Forms.GroupBox();
        this.removeBackupRadioButton = new System.Windows.Forms.RadioButton();
        this.leaveBackupRadioButton = new System.Windows.Forms.RadioButton();
        this.backupRuleRadioButton = new System.Windows.Forms.RadioButton();
        this.grammarUp1RadioButton = new System.Windows.Forms.RadioButton();
        this.grammarUp2RadioButton = new System.Windows.Forms.RadioButton();
        this.grammarLabel = new System.Windows.Forms.Label();
        this.showSheetNamesCheckBox = new System.Windows.Forms.CheckBox();
        this.resultLogGroupBox = new System.Windows.Forms.GroupBox();
        this.showDiffCountCheckBox = new System.Windows.Forms.CheckBox();
        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
        this.hyperlinksRadioButton = new System.Windows.Forms.RadioButton();
        this.columnWidthGroupBox = new System.Windows.Forms.GroupBox();
        this.dontAdjustNoteLabel = new System.Windows.Forms.Label();
        this.adjustPanel = new System.Windows.Forms.Panel();
        this.adjustWiderRadioButton = new System.Windows.Forms.RadioButton();
        this.dontAdjustRadioButton = new System.Windows.Forms.RadioButton();
        this.widthModePanel = new System.Windows.Forms.Panel();
        this.pxLabel = new System.Windows.Forms.Label();
        this.pxTextBox = new System.Windows.Forms.TextBox();
        this.widthTextBox = new System.Windows.Forms.TextBox();
        this.upToWidthRadioButton = new System.Windows.Forms.RadioButton();
        this.cellsAtMostLabel = new System.Windows.Forms.Label();
        this.sameWidthRadioButton = new System.Windows.Forms.RadioButton();
        this.cellCountUpDown = new System.Windows.Forms.NumericUpDown();
        this.widthReviseRadioButton = new System.Windows.Forms.RadioButton();
        this.recommendationLabel = new System.Windows.Forms.Label();
        this.columnWidthDescriptionLabel = new System.Windows.Forms.Label();
        this.helpButton = new System.Windows.Forms.Button();
        this.detailedBehaviorGroupBox.SuspendLayout();
        this.operationControlGroupBox.SuspendLayout();
        this.backupFilesGroupBox.SuspendLayout();
        this.resultLogGroupBox.SuspendLayout();
        this.columnWidthGroupBox.SuspendLayout();
        this.adjustPanel.SuspendLayout();
        this.widthModePanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.cellCountUpDown)).BeginInit();
        this.SuspendLayout();
        // 
        // extractButton
        // 
        this.extractButton.Location = new System.Drawing.Point(395, 559);
        this.extractButton.Name = "extractButton";
        this.extractButton.Size = new System.Drawing.Size(75, 23);
        this.extractButton.TabIndex = 4;
        this.extractButton.Text = "Extract";
        this.extractButton.Click += new System.EventHandler(this.extractButton_Click);
        // 
        // cancelButton
        // 
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(476, 559);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.TabIndex = 5;
        this.cancelButton.Text = "Cancel";
        // 
        // detailedBehaviorGroupBox
        // 
        this.detailedBehaviorGroupBox.Controls.Add(this.ignoreEmptyCellsCheckBox);
        this.detailedBehaviorGroupBox.Controls.Add(this.extractMinorCheckBox);
        this.detailedBehaviorGroupBox.Controls.Add(this.removeFrequentColumnsCheckBox);
        this.detailedBehaviorGroupBox.Controls.Add(this.removeFrequentRowsCheckBox);
        this.detailedBehaviorGroupBox.Controls.Add(this.quickModeCheckBox);
        this.detailedBehaviorGroupBox.Controls.Add(this.freshModeCheckBox);
        this.detailedBehaviorGroupBox.Controls.Add(this.addSheetNameCheckBox);
        this.detailedBehaviorGroupBox.Controls.Add(this.normalModeRadioButton);
        this.detailedBehaviorGroupBox.Controls.Add(this.macroModeRadioButton);
        this.detailedBehaviorGroupBox.Controls.Add(this.diffLabelsLabel);
        this.detailedBehaviorGroupBox.Location = new System.Drawing.Point(16, 16);
        this.detailedBehaviorGroupBox.Name = "detailedBehaviorGroupBox";
        this.detailedBehaviorGroupBox.Size = new System.Drawing.Size(296, 537);
        this.detailedBehaviorGroupBox.TabIndex = 0;
        this.detailedBehaviorGroupBox.TabStop = false;
        this.detailedBehaviorGroupBox.Text = "Detailed Behavior";
        // 
        // ignoreEmptyCellsCheckBox
        // 
        this.ignoreEmptyCellsCheckBox.AutoSize = true;
        this.ignoreEmptyCellsCheckBox.Location = new System.Drawing.Point(16, 240);
        this.ignoreEmptyCellsCheckBox.Name = "ignoreEmptyCellsCheckBox";
        this.ignoreEmptyCellsCheckBox.Size = new System.Drawing.Size(202, 17);
        this.ignoreEmptyCellsCheckBox.TabIndex = 6;
        this.ignoreEmptyCellsCheckBox.Text = "Ignore Empty Cells at The End Of Rows";
        this.ignoreEmptyCellsCheckBox.UseVisualStyleBackColor = true;
        this.ignoreEmptyCellsCheckBox.CheckedChanged += new System.EventHandler(this.ignoreEmptyCellsCheckBox_CheckedChanged);
        // 
        // extractMinorCheckBox
        // 
        this.extractMinorCheckBox.AutoSize = true;
        this.extractMinorCheckBox.Location = new System.Drawing.Point(16, 208);
        this.extractMinorCheckBox.Name = "extractMinorCheckBox";
        this.extractMinorCheckBox.Size = new System.Drawing.Size(120, 17);
        this.extractMinorCheckBox.TabIndex = 5;
        this.extractMinorCheckBox.Text = "Extract Minor Original";
        this.toolTip.SetToolTip(this.extractMinorCheckBox, "Speed up processing");
        this.extractMinorCheckBox.UseVisualStyleBackColor = true;
        // 
        // removeFrequentColumnsCheckBox
        // 
        this.removeFrequentColumnsCheckBox.AutoSize = true;
        this.removeFrequentColumnsCheckBox.Location = new System.Drawing.Point(16, 176);
        this.removeFrequentColumnsCheckBox.Name = "removeFrequentColumnsCheckBox";
        this.removeFrequentColumnsCheckBox.Size = new System.Drawing.Size(178, 17);
        this.removeFrequentColumnsCheckBox.TabIndex = 4;
        this.removeFrequentColumnsCheckBox.Text = "Remove All Frequent Columns";
        this.toolTip.SetToolTip(this.removeFrequentColumnsCheckBox, "Speed up processing");
        this.removeFrequentColumnsCheckBox.UseVisualStyleBackColor = true;
        this.removeFrequentColumnsCheckBox.CheckedChanged += new System.EventHandler(this.removeFrequentColumnsCheckBox_CheckedChanged);
        // 
        // removeFrequentRowsCheckBox
        // 
        this.removeFrequentRowsCheckBox.AutoSize = true;
        this.removeFrequentRowsCheckBox.Location = new System.Drawing.Point(16, 144);
        this.removeFrequentRowsCheckBox.Name = "removeFrequentRowsCheckBox";
        this.removeFrequentRowsCheckBox.Size = new System.Drawing.Size(173, 17);
        this.removeFrequentRowsCheckBox.TabIndex = 3;
        this.removeFrequentRowsCheckBox.Text = "Remove All Frequent Rows";
        this.toolTip.SetToolTip(this.removeFrequentRowsCheckBox, "Speed up processing");
        this.removeFrequentRowsCheckBox.UseVisualStyleBackColor = true;
        // 
        // quickModeCheckBox
        // 
        this.quickModeCheckBox.Location = new System.Drawing.Point(16, 88);
        this.quickModeCheckBox.Name = "quickModeCheckBox";
        this.quickModeCheckBox.Size = new System.Drawing.Size(272, 48);
        this.quickModeCheckBox.TabIndex = 2;
        this.quickModeCheckBox.Text = "Quick Mode ( Underline Only ) ( Makes up only 80～85% of the right results)";
        this.toolTip.SetToolTip(this.quickModeCheckBox, "Do not check cell format true or false when comparing. Just underline a cell.");
        this.quickModeCheckBox.CheckedChanged += new System.EventHandler(this.quickModeCheckBox_CheckedChanged);
        // 
        // freshModeCheckBox
        // 
        this.freshModeCheckBox.Location = new System.Drawing.Point(16, 56);
        this.freshModeCheckBox.Name = "freshModeCheckBox";
        this.freshModeCheckBox.Size = new System.Drawing.Size(208, 24);
        this.freshModeCheckBox.TabIndex = 1;
        this.freshModeCheckBox.Text = "Fresh Mode ( Ignore no-change cells )";
        this.addSheetNameCheckBox.Location = new System.Drawing.Point(16, 24);
        this.addSheetNameCheckBox.Name = "addSheetNameCheckBox";
        this.addSheetNameCheckBox.Size = new System.Drawing.Size(232, 24);
        this.addSheetNameCheckBox.TabIndex = 0;
        this.addSheetNameCheckBox.Text = "Add a Sheet Name for Each Extracted Work Sheet";
        this.toolTip.SetToolTip(this.addSheetNameCheckBox, resources.GetString("agt.ToolTip"));
        this.normalModeRadioButton.Location = new System.Drawing.Point(16, 344);
        this.normalModeRadioButton.Name = "normalModeRadioButton";
        this.normalModeRadioButton.Size = new System.Drawing.Size(104, 24);
        this.normalModeRadioButton.TabIndex = 9;
        this.normalModeRadioButton.Text = "Normal Mode";
        this.macroModeRadioButton.Location = new System.Drawing.Point(16, 304);
        this.macroModeRadioButton.Name = "macroModeRadioButton";
        this.macroModeRadioButton.Size = new System.Drawing.Size(104, 24);
        this.macroModeRadioButton.TabIndex = 8;
        this.macroModeRadioButton.Text = "Macro Mode";
        this.diffLabelsLabel.Location = new System.Drawing.Point(16, 280);
        this.diffLabelsLabel.Name = "diffLabelsLabel";
        this.diffLabelsLabel.Size = new System.Drawing.Size(200, 23);
        this.diffLabelsLabel.TabIndex = 7;
        this.diffLabelsLabel.Text = "Labels for Differences";
        // 
        // operationControlGroupBox
        // 
        this.operationControlGroupBox.Controls.Add(this.includeNewSheetsCheckBox);
        this.operationControlGroupBox.Controls.Add(this.backupFilesGroupBox);
        this.operationControlGroupBox.Controls.Add(this.grammarUp1RadioButton);
        this.operationControlGroupBox.Controls.Add(this.grammarUp2RadioButton);
        this.operationControlGroupBox.Controls.Add(this.grammarLabel);
        this.operationControlGroupBox.Controls.Add(this.showSheetNamesCheckBox);
        this.operationControlGroupBox.Location = new System.Drawing.Point(324, 16);
        this.operationControlGroupBox.Name = "operationControlGroupBox";
        this.operationControlGroupBox.Size = new System.Drawing.Size(296, 315);
        this.operationControlGroupBox.TabIndex = 1;
        this.operationControlGroupBox.TabStop = false;
        this.operationControlGroupBox.Text = "Operation Control";
        // 
        // includeNewSheetsCheckBox
        // 
        this.includeNewSheetsCheckBox.AutoSize = true;
        this.includeNewSheetsCheckBox.Location = new System.Drawing.Point(16, 62);
        this.includeNewSheetsCheckBox.Name = "includeNewSheetsCheckBox";
        this.includeNewSheetsCheckBox.Size = new System.Drawing.Size(192, 17);
        this.includeNewSheetsCheckBox.TabIndex = 1;
        this.includeNewSheetsCheckBox.Text = "Include New Work Sheets to Compare";
        this.toolTip.SetToolTip(this.includeNewSheetsCheckBox, "New ws not present at another path means the tab's been just added.");
        this.includeNewSheetsCheckBox.UseVisualStyleBackColor = true;
        // 
        // backupFilesGroupBox
        // 
        this.backupFilesGroupBox.Controls.Add(this.removeBackupRadioButton);
        this.backupFilesGroupBox.Controls.Add(this.leaveBackupRadioButton);
        this.backupFilesGroupBox.Controls.Add(this.backupRuleRadioButton);
        this.backupFilesGroupBox.Location = new System.Drawing.Point(16, 96);
        this.backupFilesGroupBox.Name = "backupFilesGroupBox";
        this.backupFilesGroupBox.Size = new System.Drawing.Size(272, 109);
        this.backupFilesGroupBox.TabIndex = 2;
        this.backupFilesGroupBox.TabStop = false;
        this.backupFilesGroupBox.Text = "Handling of backup Files";
        // 
        // removeBackupRadioButton
        // 
        this.removeBackupRadioButton.AutoSize = true;
        this.removeBackupRadioButton.Location = new System.Drawing.Point(14, 73);
        this.removeBackupRadioButton.Name = "removeBackupRadioButton";
        this.removeBackupRadioButton.Size = new System.Drawing.Size(209, 17);
        this.removeBackupRadioButton.TabIndex = 2;
        this.removeBackupRadioButton.TabStop = true;
        this.removeBackupRadioButton.Text = "Remove all backup files from tree display";
        this.toolTip.SetToolTip(this.removeBackupRadioButton, "Removes all 'Bak_' folders, 'Bak_' files or 'Backup of' files completely");
        this.removeBackupRadioButton.UseVisualStyleBackColor = true;
        // 
        // leaveBackupRadioButton
        // 
        this.leaveBackupRadioButton.AutoSize = true;
        this.leaveBackupRadioButton.Location = new System.Drawing.Point(14, 49);
        this.leaveBackupRadioButton.Name = "leaveBackupRadioButton";
        this.leaveBackupRadioButton.Size = new System.Drawing.Size(180, 17);
        this.leaveBackupRadioButton.TabIndex = 1;
        this.leaveBackupRadioButton.TabStop = true;
        this.leaveBackupRadioButton.Text = "Leave all  backup  files in the list";
        this.toolTip.SetToolTip(this.leaveBackupRadioButton, "\'Bak_\' Dirs will be 100% extracted. Very time consuming.");
        this.leaveBackupRadioButton.UseVisualStyleBackColor = true;
        // 
        // backupRuleRadioButton
        // 
        this.backupRuleRadioButton.AutoSize = true;
        this.backupRuleRadioButton.Location = new System.Drawing.Point(14, 25);
        this.backupRuleRadioButton.Name = "backupRuleRadioButton";
        this.backupRuleRadioButton.Size = new System.Drawing.Size(157, 17);
        this.backupRuleRadioButton.TabIndex = 0;
        this.backupRuleRadioButton.TabStop = true;
        this.backupRuleRadioButton.Text = "Handle as a backup file rule";
        this.backupRuleRadioButton.UseVisualStyleBackColor = true;
        // 
        // grammarUp1RadioButton
        // 
        this.grammarUp1RadioButton.Location = new System.Drawing.Point(16, 276);
        this.grammarUp1RadioButton.Name = "grammarUp1RadioButton";
        this.grammarUp1RadioButton.Size = new System.Drawing.Size(256, 24);
        this.grammarUp1RadioButton.TabIndex = 5;
        this.grammarUp1RadioButton.Text = "Use up1 Grammar (Pre-9.00.00)";
        this.grammarUp2RadioButton.Location = new System.Drawing.Point(16, 242);
        this.grammarUp2RadioButton.Name = "grammarUp2RadioButton";
        this.grammarUp2RadioButton.Size = new System.Drawing.Size(272, 24);
        this.grammarUp2RadioButton.TabIndex = 4;
        this.grammarUp2RadioButton.Text = "Use up2 Grammar (9.00.00 And Afterwards)";
        this.grammarLabel.Location = new System.Drawing.Point(16, 218);
        this.grammarLabel.Name = "grammarLabel";
        this.grammarLabel.Size = new System.Drawing.Size(224, 23);
        this.grammarLabel.TabIndex = 3;
        this.grammarLabel.Text = "Select up Grammar Available for This Tool";
        // 
        // showSheetNamesCheckBox
        // 
        this.showSheetNamesCheckBox.Location = new System.Drawing.Point(16, 24);
        this.showSheetNamesCheckBox.Name = "showSheetNamesCheckBox";
        this.showSheetNamesCheckBox.Size = new System.Drawing.Size(256, 24);
        this.showSheetNamesCheckBox.TabIndex = 0;
        this.showSheetNamesCheckBox.Text = "Show Sheet Names";
        this.toolTip.SetToolTip(this.showSheetNamesCheckBox, "Sheet Tab Names of Two Different Files Being Compared May Differ.");
        // 
        // resultLogGroupBox
        // 
        this.resultLogGroupBox.Controls.Add(this.showDiffCountCheckBox);
        this.resultLogGroupBox.Location = new System.Drawing.Point(324, 343);
        this.resultLogGroupBox.Name = "resultLogGroupBox";
        this.resultLogGroupBox.Size = new System.Drawing.Size(296, 210);
        this.resultLogGroupBox.TabIndex = 2;
        this.resultLogGroupBox.TabStop = false;
        this.resultLogGroupBox.Text = "Result Log";
        // 
        // showDiffCountCheckBox
        // 
        this.showDiffCountCheckBox.Location = new System.Drawing.Point(16, 19);
        this.showDiffCountCheckBox.Name = "showDiffCountCheckBox";
        this.showDiffCountCheckBox.Size = new System.Drawing.Size(274, 40);
        this.showDiffCountCheckBox.TabIndex = 0;
        this.showDiffCountCheckBox.Text = "Show Number of Differences for Each Work Sheet in the Result Book";
        // 
        // toolTip
        // 
        this.toolTip.AutoPopDelay = 40000;
        this.toolTip.InitialDelay = 500;
        this.toolTip.ReshowDelay = 100;
        // 
        // hyperlinksRadioButton
        // 
        this.hyperlinksRadioButton.AutoSize = true;
        this.hyperlinksRadioButton.Location = new System.Drawing.Point(14, 107);
        this.hyperlinksRadioButton.Name = "hyperlinksRadioButton";
        this.hyperlinksRadioButton.Size = new System.Drawing.Size(181, 17);
        this.hyperlinksRadioButton.TabIndex = 6;
        this.hyperlinksRadioButton.TabStop = true;
        this.hyperlinksRadioButton.Text = "Assign m hyperlinks to n sheets";
        this.toolTip.SetToolTip(this.hyperlinksRadioButton, resources.GetString("ahz.ToolTip"));
        this.hyperlinksRadioButton.UseVisualStyleBackColor = true;
        // 
        // columnWidthGroupBox
        // 
        this.columnWidthGroupBox.Controls.Add(this.dontAdjustNoteLabel);
        this.columnWidthGroupBox.Controls.Add(this.adjustPanel);
        this.columnWidthGroupBox.Controls.Add(this.widthModePanel);
        this.columnWidthGroupBox.Controls.Add(this.recommendationLabel);
        this.columnWidthGroupBox.Controls.Add(this.columnWidthDescriptionLabel);
        this.columnWidthGroupBox.Location = new System.Drawing.Point(631, 16);
        this.columnWidthGroupBox.Name = "columnWidthGroupBox";
        this.columnWidthGroupBox.Size = new System.Drawing.Size(303, 537);
        this.columnWidthGroupBox.TabIndex = 3;
        this.columnWidthGroupBox.TabStop = false;
        this.columnWidthGroupBox.Text = "Column Width Revise Mode";
        // 
        // dontAdjustNoteLabel
        // 
        this.dontAdjustNoteLabel.Location = new System.Drawing.Point(16, 441);
        this.dontAdjustNoteLabel.Name = "dontAdjustNoteLabel";
        this.dontAdjustNoteLabel.Size = new System.Drawing.Size(270, 64);
        this.dontAdjustNoteLabel.TabIndex = 4;
        this.dontAdjustNoteLabel.Text = "\'Don\'t adjust\' is recommended when the page layout options and grid settings of a sheet, highlytuned or hidden, are not consistent with several other sheets. It also slows down processing time since most columns should be revised one by one in this option.";
        // 
        // adjustPanel
        // 
        this.adjustPanel.Controls.Add(this.adjustWiderRadioButton);
        this.adjustPanel.Controls.Add(this.dontAdjustRadioButton);
        this.adjustPanel.Location = new System.Drawing.Point(6, 339);
        this.adjustPanel.Name = "adjustPanel";
        this.adjustPanel.Size = new System.Drawing.Size(292, 71);
        this.adjustPanel.TabIndex = 3;
        // 
        // adjustWiderRadioButton
        // 
        this.adjustWiderRadioButton.AutoSize = true;
        this.adjustWiderRadioButton.Location = new System.Drawing.Point(14, 41);
        this.adjustWiderRadioButton.Name = "adjustWiderRadioButton";
        this.adjustWiderRadioButton.Size = new System.Drawing.Size(213, 17);
        this.adjustWiderRadioButton.TabIndex = 1;
        this.adjustWiderRadioButton.TabStop = true;
        this.adjustWiderRadioButton.Text = "Adjust all a little wider automatically";
        this.adjustWiderRadioButton.UseVisualStyleBackColor = true;
        // 
        // dontAdjustRadioButton
        // 
        this.dontAdjustRadioButton.AutoSize = true;
        this.dontAdjustRadioButton.Location = new System.Drawing.Point(14, 7);
        this.dontAdjustRadioButton.Name = "dontAdjustRadioButton";
        this.dontAdjustRadioButton.Size = new System.Drawing.Size(248, 17);
        this.dontAdjustRadioButton.TabIndex = 0;
        this.dontAdjustRadioButton.TabStop = true;
        this.dontAdjustRadioButton.Text = "Don\'t adjust  auto-fitted columns over width 255";
        this.dontAdjustRadioButton.UseVisualStyleBackColor = true;
        // 
        // widthModePanel
        // 
        this.widthModePanel.Controls.Add(this.pxLabel);
        this.widthModePanel.Controls.Add(this.pxTextBox);
        this.widthModePanel.Controls.Add(this.hyperlinksRadioButton);
        this.widthModePanel.Controls.Add(this.widthTextBox);
        this.widthModePanel.Controls.Add(this.upToWidthRadioButton);
        this.widthModePanel.Controls.Add(this.cellsAtMostLabel);
        this.widthModePanel.Controls.Add(this.sameWidthRadioButton);
        this.widthModePanel.Controls.Add(this.cellCountUpDown);
        this.widthModePanel.Controls.Add(this.widthReviseRadioButton);
        this.widthModePanel.Location = new System.Drawing.Point(2, 118);
        this.widthModePanel.Name = "widthModePanel";
        this.widthModePanel.Size = new System.Drawing.Size(292, 140);
        this.widthModePanel.TabIndex = 1;
        // 
        // pxLabel
        // 
        this.pxLabel.AutoSize = true;
        this.pxLabel.Location = new System.Drawing.Point(253, 109);
        this.pxLabel.Name = "pxLabel";
        this.pxLabel.Size = new System.Drawing.Size(15, 13);
        this.pxLabel.TabIndex = 8;
        this.pxLabel.Text = "px";
        this.pxLabel.Click += new System.EventHandler(this.pxLabel_Click);
        // 
        // pxTextBox
        // 
        this.pxTextBox.Location = new System.Drawing.Point(200, 106);
        this.pxTextBox.Name = "pxTextBox";
        this.pxTextBox.Size = new System.Drawing.Size(47, 20);
        this.pxTextBox.TabIndex = 7;
        this.pxTextBox.Click += new System.EventHandler(this.pxTextBox_Click);
        this.pxTextBox.TextChanged += new System.EventHandler(this.pxTextBox_TextChanged);
        // 
        // widthTextBox
        // 
        this.widthTextBox.Location = new System.Drawing.Point(144, 73);
        this.widthTextBox.Name = "widthTextBox";
        this.widthTextBox.Size = new System.Drawing.Size(100, 20);
        this.widthTextBox.TabIndex = 5;
        this.widthTextBox.Click += new System.EventHandler(this.widthTextBox_Click);
        this.widthTextBox.TextChanged += new System.EventHandler(this.widthTextBox_TextChanged);
        // 
        // upToWidthRadioButton
        // 
        this.upToWidthRadioButton.AutoSize = true;
        this.upToWidthRadioButton.Location = new System.Drawing.Point(14, 73);
        this.upToWidthRadioButton.Name = "upToWidthRadioButton";
        this.upToWidthRadioButton.Size = new System.Drawing.Size(124, 17);
        this.upToWidthRadioButton.TabIndex = 4;
        this.upToWidthRadioButton.TabStop = true;
        this.upToWidthRadioButton.Text = "column up to width";
        this.upToWidthRadioButton.UseVisualStyleBackColor = true;
        // 
        // cellsAtMostLabel
        // 
        this.cellsAtMostLabel.AutoSize = true;
        this.cellsAtMostLabel.Location = new System.Drawing.Point(167, 43);
        this.cellsAtMostLabel.Name = "cellsAtMostLabel";
        this.cellsAtMostLabel.Size = new System.Drawing.Size(77, 13);
        this.cellsAtMostLabel.TabIndex = 3;
        this.cellsAtMostLabel.Text = "cells at most.";
        this.cellsAtMostLabel.Click += new System.EventHandler(this.cellsAtMostLabel_Click);
        // 
        // sameWidthRadioButton
        // 
        this.sameWidthRadioButton.AutoSize = true;
        this.sameWidthRadioButton.Location = new System.Drawing.Point(14, 5);
        this.sameWidthRadioButton.Name = "sameWidthRadioButton";
        this.sameWidthRadioButton.Size = new System.Drawing.Size(177, 17);
        this.sameWidthRadioButton.TabIndex = 0;
        this.sameWidthRadioButton.TabStop = true;
        this.sameWidthRadioButton.Text = "Adjust the same width for all";
        this.sameWidthRadioButton.UseVisualStyleBackColor = true;
        // 
        // cellCountUpDown
        // 
        this.cellCountUpDown.Location = new System.Drawing.Point(114, 39);
        this.cellCountUpDown.Maximum = new decimal(new int[] {
        15,
        0,
        0,
        0});
        this.cellCountUpDown.Name = "cellCountUpDown";
        this.cellCountUpDown.Size = new System.Drawing.Size(50, 20);
        this.cellCountUpDown.TabIndex = 2;
        this.cellCountUpDown.ValueChanged += new System.EventHandler(this.cellCountUpDown_ValueChanged);
        this.cellCountUpDown.Click += new System.EventHandler(this.cellCountUpDown_Click);
        // 
        // widthReviseRadioButton
        // 
        this.widthReviseRadioButton.AutoSize = true;
        this.widthReviseRadioButton.Location = new System.Drawing.Point(14, 39);
        this.widthReviseRadioButton.Name = "widthReviseRadioButton";
        this.widthReviseRadioButton.Size = new System.Drawing.Size(94, 17);
        this.widthReviseRadioButton.TabIndex = 1;
        this.widthReviseRadioButton.TabStop = true;
        this.widthReviseRadioButton.Text = "\' width revise\'";
        this.widthReviseRadioButton.UseVisualStyleBackColor = true;
        this.widthReviseRadioButton.CheckedChanged += new System.EventHandler(this.widthReviseRadioButton_CheckedChanged);
        // 
        // recommendationLabel
        // 
        this.recommendationLabel.Location = new System.Drawing.Point(17, 274);
        this.recommendationLabel.Name = "recommendationLabel";
        this.recommendationLabel.Size = new System.Drawing.Size(269, 62);
        this.recommendationLabel.TabIndex = 2;
        this.recommendationLabel.Text = "Either \' Adjust the same width for all\' or \' Adjust up to the specified width, but upper limit shall not exceed 25.5 mm\', a default in this tool is  recommended.";
        // 
        // columnWidthDescriptionLabel
        // 
        this.columnWidthDescriptionLabel.Location = new System.Drawing.Point(16, 24);
        this.columnWidthDescriptionLabel.Name = "columnWidthDescriptionLabel";
        this.columnWidthDescriptionLabel.Size = new System.Drawing.Size(274, 81);
        this.columnWidthDescriptionLabel.TabIndex = 0;
        this.columnWidthDescriptionLabel.Text = resources.GetString("ahd.Text");
        // 
        // helpButton
        // 
        this.helpButton.Location = new System.Drawing.Point(859, 559);
        this.helpButton.Name = "helpButton";
        this.helpButton.Size = new System.Drawing.Size(75, 23);
        this.helpButton.TabIndex = 6;
        this.helpButton.Text = "Help";
        this.helpButton.UseVisualStyleBackColor = true;
        this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
        // 
        // OptionsDialog
        // 
        this.AcceptButton = this.extractButton;
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size(946, 589);
        this.Controls.Add(this.helpButton);
        this.Controls.Add(this.columnWidthGroupBox);
        this.Controls.Add(this.resultLogGroupBox);
        this.Controls.Add(this.operationControlGroupBox);
        this.Controls.Add(this.detailedBehaviorGroupBox);
        this.Controls.Add(this.cancelButton);
        this.Controls.Add(this.extractButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "OptionsDialog";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Options ( Internal Mode )";
        this.detailedBehaviorGroupBox.ResumeLayout(false);
        this.detailedBehaviorGroupBox.PerformLayout();
        this.operationControlGroupBox.ResumeLayout(false);
        this.operationControlGroupBox.PerformLayout();
        this.backupFilesGroupBox.ResumeLayout(false);
        this.backupFilesGroupBox.PerformLayout();
        this.resultLogGroupBox.ResumeLayout(false);
        this.columnWidthGroupBox.ResumeLayout(false);
        this.adjustPanel.ResumeLayout(false);
        this.adjustPanel.PerformLayout();
        this.widthModePanel.ResumeLayout(false);
        this.widthModePanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.cellCountUpDown)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Explains quick mode once each time the user turns it on. Turning it off, or the constructor
    /// setting it, shows nothing.
    /// </summary>
    private void quickModeCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (!this.bJustConstructed && this.quickModeCheckBox.Checked == true)
        {
            string info = "You can obtain most of results in this mode within 1/3 to 1/5 of the standard time, only by leaving the colors of different cells to a person  for checking out, instead of seeing into the cell format of possibly lenghty comparisons.\n(If both of formats are exactly the same, those corresponding cells of the former file will  be underlined)\n";
            MessageBox.Show(info, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }
    /// <summary>
    /// Same pattern: the notice appears only when the user ticks the box after construction.
    /// </summary>
    private void ignoreEmptyCellsCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (!this.bJustConstructed && this.ignoreEmptyCellsCheckBox.Checked == true)
        {
            string info = "Ignore empty cells at the end of rows, until the first non-empty cell comes out from right to left in a line. Slows down the time a bit for searching both of results.";
            MessageBox.Show(info, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }

    /// <summary>
    /// The two rounding radio buttons apply only to the width-revise mode, so they are enabled
    /// exactly when widthRevise is checked. Their Checked values are left untouched.
    /// </summary>
    private void UpdateAdjustOptionsEnabled()
    {
        if (this.widthReviseRadioButton.Checked == false)
        {
            this.dontAdjustRadioButton.Enabled = false;
            this.adjustWiderRadioButton.Enabled = false;
            return;
        }
        this.dontAdjustRadioButton.Enabled = true;
        this.adjustWiderRadioButton.Enabled = true;
        return;

    }

    /// <summary>
    /// Selects width-revise when the user works with its counter or label. Checking it unchecks the
    /// other radio buttons in widthModePanel and raises CheckedChanged, which re-enables the
    /// rounding pair. The flag check keeps the constructor's Value assignment from overriding
    /// numericMode.
    /// </summary>
    private void SelectWidthRevise()
    {
        if (!this.bJustConstructed)
        {
            if (this.widthReviseRadioButton.Checked == false)
            {
                this.widthReviseRadioButton.Checked = true;
            }//end if
        }//end if
        return;
    }

    /// <summary>
    /// Same as SelectWidthRevise, but for the absolute-width option tied to widthTextBox.
    /// </summary>
    private void SelectUpToWidth()
    {
        if (!this.bJustConstructed)
        {
            if (this.upToWidthRadioButton.Checked == false)
            {
                this.upToWidthRadioButton.Checked = true;
            }//end if
        }//end if
        return;
    }

    /// <summary>
    /// Same as SelectWidthRevise, but for the option tied to pxTextBox and its px label.
    /// </summary>
    private void SelectHyperlinks()
    {
        if (!this.bJustConstructed)
        {
            if (this.hyperlinksRadioButton.Checked == false)
            {
                this.hyperlinksRadioButton.Checked = true;
            }//end if
        }//end if
        return;
    }

    /// <summary>
    /// Clicking the px label, clicking the px box or editing its text all route to
    /// SelectHyperlinks, so entering a value there also picks that mode.
    /// </summary>
    private void pxLabel_Click(object sender, EventArgs e)
    {
        this.SelectHyperlinks();
    }

    private void pxTextBox_TextChanged(object sender, EventArgs e)
    {
        this.SelectHyperlinks();
    }

    private void pxTextBox_Click(object sender, EventArgs e)
    {
        this.SelectHyperlinks();
    }

    /// <summary>
    /// Editing or clicking the width box picks the up-to-width mode.
    /// </summary>
    private void widthTextBox_TextChanged(object sender, EventArgs e)
    {
        this.SelectUpToWidth();
    }

    private void widthTextBox_Click(object sender, EventArgs e)
    {
        this.SelectUpToWidth();
    }

    /// <summary>
    /// Changing or clicking the counter, or clicking its label, picks the width-revise mode.
    /// </summary>
    private void cellCountUpDown_ValueChanged(object sender, EventArgs e)
    {
        this.SelectWidthRevise();
    }

    private void cellsAtMostLabel_Click(object sender, EventArgs e)
    {
        this.SelectWidthRevise();
    }

    private void cellCountUpDown_Click(object sender, EventArgs e)
    {
        this.SelectWidthRevise();
    }

    /// <summary>
    /// Keeps the rounding pair's enabled state in step with width-revise. This fires both when
    /// width-revise gains and when it loses its check.
    /// </summary>
    private void widthReviseRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        this.UpdateAdjustOptionsEnabled();
    }

    /// <summary>
    /// Warns each time the user ticks this box. The option stays ticked, and the getter
    /// AddHyperlinks reports it as true.
    /// </summary>
    private void removeFrequentColumnsCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if ((!this.bJustConstructed) && (this.removeFrequentColumnsCheckBox.Checked))
        {
            MessageBox.Show("Since its identification of a column deletion mostly leads to a mistake of regarding it as a row deletion, the correct result cannot be obtained. It is not recommended to activate this function.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

    }

    /// <summary>
    /// Opens the local help file at a keyword when AppHelpers returns a non-empty path, and
    /// otherwise opens the online manual page. Any exception from either path is caught and shown
    /// as a warning built from a resource string.
    /// </summary>
    private void helpButton_Click(object sender, EventArgs e)
    {
        try
        {
            string helpFile = AppHelpers.GetHelpFilePath();
            if (helpFile != "")
            {
                Help.ShowHelp(this, helpFile, HelpNavigator.KeywordIndex, "pelsarix/extraction/top");
            }
            else
            {
                AppHelpers.OpenAddress("https://manuals.example/p/diffengine-x-manual-en.html#h1d6bbb5b0d2a52b26e56bc3a41e83e");
            }
        }
        catch
        {
            AppHelpers.ShowWarning(ResourceStrings.GetString(58906));
        }
    }

    /// <summary>
    /// True from field initialization until the constructor's last line; the handlers above test it
    /// to ignore events raised by the constructor's own assignments.
    /// </summary>
    bool bJustConstructed = true;

    /// <summary>
    /// extractButton has no DialogResult of its own, so the dialog closes only when this handler
    /// assigns DialogResult.OK. Only the text box belonging to the selected mode is checked: "0",
    /// "-1" or "x" keeps the dialog open with an error, while "0.5" closes it.
    /// </summary>
    private void extractButton_Click(object sender, EventArgs e)
    {
        if (this.upToWidthRadioButton.Checked == true)
        {
            bool bError= false;
            double tolerance;
            try
            { 
                tolerance = Double.Parse(this.widthTextBox.Text.Trim());
                if (tolerance < Double.Epsilon)
                {
                    bError = true;
                }
            }
            catch (System.Exception)
            {
                bError = true;
            }

            // Returning without setting DialogResult leaves the modal dialog open so the user can
            // correct the box.
            if (bError)
            {
                string msg = "Please enter some number (px) in this box.\n(It should be a number equal to or more than " + Double.Epsilon.ToString() + " px)";
                MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
        else if (this.hyperlinksRadioButton.Checked == true)
        {
            bool bError=false;
            double tolerance;
            try
            {
                tolerance = Double.Parse(this.pxTextBox.Text.Trim());
                if (tolerance < Double.Epsilon)
                {
                    bError = true;
                }
            }
            catch (System.Exception)
            {
                bError = true;
            }
            if (bError)
            {
                string msg = "Please enter a number (px) in this box.\n(It should be a number equal to or more than " + Double.Epsilon.ToString() + " px)";
                MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
        else
        {
            // Exact and width-revise need no text input; the counter is already bounded by its
            // Minimum and Maximum.
            this.DialogResult = DialogResult.OK;
        }
        return;
    }
}//end OptionsDialog

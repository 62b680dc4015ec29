/*
 * A modal options dialog that loads five colors, three yes/no choices, a row-hiding mode and one
 * checkbox from its constructor arguments, lets the user change them, and returns them through
 * read-only properties. Colors arrive as Win32 integers: the constructor turns them into the
 * swatch labels' BackColor, each Change button can replace a swatch through a picker dialog, and
 * the properties convert back with ColorTranslator.ToWin32. The properties read the controls
 * directly and keep no copy, so they report the current control state whether the dialog closed
 * with OK or Cancel. The Help button opens a local help file if one is found, and otherwise opens
 * an address.
 */
#nullable disable
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class ColorOptionsForm : Form {
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label modeLabel;
    private System.Windows.Forms.RadioButton modeYesRadioButton;
    private System.Windows.Forms.RadioButton modeNoRadioButton;
    private System.Windows.Forms.Label optionLabel;
    private System.Windows.Forms.RadioButton optionYesRadioButton;
    private System.Windows.Forms.RadioButton optionNoRadioButton;
    private System.Windows.Forms.GroupBox colorsGroupBox;
    private System.Windows.Forms.Label colorsLabel;
    private System.Windows.Forms.Button color5Button;
    private System.Windows.Forms.Label color5CaptionLabel;
    private System.Windows.Forms.Label color5SwatchLabel;
    private System.Windows.Forms.Button color4Button;
    private System.Windows.Forms.Button color3Button;
    private System.Windows.Forms.Button color2Button;
    private System.Windows.Forms.Button color1Button;
    private System.Windows.Forms.Label color4CaptionLabel;
    private System.Windows.Forms.Label color4SwatchLabel;
    private System.Windows.Forms.Label color3CaptionLabel;
    private System.Windows.Forms.Label color3SwatchLabel;
    private System.Windows.Forms.Label color2CaptionLabel;
    private System.Windows.Forms.Label color2SwatchLabel;
    private System.Windows.Forms.Label color1CaptionLabel;
    private System.Windows.Forms.Label color1SwatchLabel;
    private System.Windows.Forms.GroupBox modeGroupBox;
    private System.Windows.Forms.GroupBox optionGroupBox;
    private System.Windows.Forms.GroupBox kindGroupBox;
    private System.Windows.Forms.RadioButton kind1RadioButton;
    private System.Windows.Forms.RadioButton kind2RadioButton;
    private System.Windows.Forms.RadioButton kind5RadioButton;
    private System.Windows.Forms.RadioButton kind4RadioButton;
    private System.Windows.Forms.RadioButton kind3RadioButton;
    private System.Windows.Forms.CheckBox optionCheckBox;
    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.Button helpButton;
    private System.Windows.Forms.GroupBox altOptionGroupBox;
    private System.Windows.Forms.Label altOptionLabel;
    private System.Windows.Forms.RadioButton altNoRadioButton;
    private System.Windows.Forms.RadioButton altYesRadioButton;
    private System.Windows.Forms.Label kindLabel;

    /// <summary>
    /// ToWin32 packs the color as 0x00BBGGRR, so a pure red swatch (255, 0, 0) yields 0x0000FF,
    /// which is 255.
    /// </summary>
    public int ModifiedColor => ColorTranslator.ToWin32(color1SwatchLabel.BackColor);

    public int DeletedColor => ColorTranslator.ToWin32(color2SwatchLabel.BackColor);

    public int AddedColor => ColorTranslator.ToWin32(color3SwatchLabel.BackColor);

    public int AlignRowColor => ColorTranslator.ToWin32(color4SwatchLabel.BackColor);

    public int AlignColumnColor => ColorTranslator.ToWin32(color5SwatchLabel.BackColor);

    /// <summary>
    /// The constructor always checks exactly one button of this pair, so false here means the No
    /// button is selected.
    /// </summary>
    public bool RemoveExistingColor => modeYesRadioButton.Checked;

    public bool UnhideSheetsRowsColumns => optionYesRadioButton.Checked;

    /// <summary>
    /// The result starts at HideChangedRowsWithMargin, so if no kind button is checked the getter
    /// returns the same value as kind5. Each kind button maps to one enum member, the reverse of
    /// the constructor's switch.
    /// </summary>
    public WorkbookSession.ImportKind HideRows {
        get {
            WorkbookSession.ImportKind kind = WorkbookSession.ImportKind.HideChangedRowsWithMargin;
            if (kind1RadioButton.Checked) {
                kind = WorkbookSession.ImportKind.KeepAllRows;
            } else if (kind2RadioButton.Checked) {
                kind = WorkbookSession.ImportKind.HideUnchangedRows;
            } else if (kind3RadioButton.Checked) {
                kind = WorkbookSession.ImportKind.HideUnchangedRowsWithMargin;
            } else if (kind4RadioButton.Checked) {
                kind = WorkbookSession.ImportKind.HideChangedRows;
            } else if (kind5RadioButton.Checked) {
                kind = WorkbookSession.ImportKind.HideChangedRowsWithMargin;
            }
            return kind;
        }
    }

    /// <summary>
    /// This is read even when the checkbox is disabled, so a locked option still returns the value
    /// passed to the constructor.
    /// </summary>
    public bool AlignmentPlus => optionCheckBox.Checked;

    public bool UnhideWorkbooks => altYesRadioButton.Checked;

    /// <summary>
    /// InitializeComponent must run first because it creates every control, and each assignment
    /// below would throw on a null field without it.
    /// </summary>
    public ColorOptionsForm(
        int modifiedColor,
        int deletedColor,
        int addedColor,
        int alignRowColor,
        int alignColumnColor,
        bool removeExistingColor,
        bool unhideSheetsRowsColumns,
        WorkbookSession.ImportKind hideRows,
        bool alignmentPlus,
        bool alignmentPlusLocked,
        bool unhideWorkbooks) {
        InitializeComponent();
        color1SwatchLabel.BackColor = ColorTranslator.FromWin32(modifiedColor);
        color2SwatchLabel.BackColor = ColorTranslator.FromWin32(deletedColor);
        color3SwatchLabel.BackColor = ColorTranslator.FromWin32(addedColor);
        color4SwatchLabel.BackColor = ColorTranslator.FromWin32(alignRowColor);
        color5SwatchLabel.BackColor = ColorTranslator.FromWin32(alignColumnColor);
        // Both buttons are set explicitly, so exactly one of the pair ends up checked whatever the
        // designer defaults were. The next two blocks follow the same rule.
        if (removeExistingColor) {
            modeYesRadioButton.Checked = true;
            modeNoRadioButton.Checked = false;
        } else {
            modeYesRadioButton.Checked = false;
            modeNoRadioButton.Checked = true;
        }
        if (unhideSheetsRowsColumns) {
            optionYesRadioButton.Checked = true;
            optionNoRadioButton.Checked = false;
        } else {
            optionYesRadioButton.Checked = false;
            optionNoRadioButton.Checked = true;
        }
        if (unhideWorkbooks) {
            altYesRadioButton.Checked = true;
            altNoRadioButton.Checked = false;
        } else {
            altYesRadioButton.Checked = false;
            altNoRadioButton.Checked = true;
        }
        // There is no default case. A value not listed here leaves all five kind buttons
        // unchecked, and HideRows then falls back to HideChangedRowsWithMargin.
        switch (hideRows) {
            case WorkbookSession.ImportKind.KeepAllRows:
                kind1RadioButton.Checked = true;
                break;
            case WorkbookSession.ImportKind.HideUnchangedRows:
                kind2RadioButton.Checked = true;
                break;
            case WorkbookSession.ImportKind.HideUnchangedRowsWithMargin:
                kind3RadioButton.Checked = true;
                break;
            case WorkbookSession.ImportKind.HideChangedRows:
                kind4RadioButton.Checked = true;
                break;
            case WorkbookSession.ImportKind.HideChangedRowsWithMargin:
                kind5RadioButton.Checked = true;
                break;
        }
        optionCheckBox.Checked = alignmentPlus;
        // When locked, the checkbox still shows the passed value but cannot be toggled.
        optionCheckBox.Enabled = !alignmentPlusLocked;
    }

    /// <summary>
    /// The components container owns the tooltip, which is created with it, so disposing the
    /// container releases the tooltip. The base call disposes the form and its child controls.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (disposing
            && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the fixed-size layout. Names and captions come from ResourceStrings by numeric key,
    /// while two label texts and the icon come from the form's embedded resources. Layout is
    /// suspended while properties are set and resumed at the end, so layout is not recalculated
    /// after each change. AcceptButton and CancelButton make Enter and Escape close the dialog with
    /// OK or Cancel.
    /// </summary>
    private void InitializeComponent() {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager s
            = new System.ComponentModel.ComponentResourceManager(typeof(ColorOptionsForm));
        okButton = new System.Windows.Forms.Button();
        cancelButton = new System.Windows.Forms.Button();
        modeLabel = new System.Windows.Forms.Label();
        modeYesRadioButton = new System.Windows.Forms.RadioButton();
        modeNoRadioButton = new System.Windows.Forms.RadioButton();
        optionLabel = new System.Windows.Forms.Label();
        optionNoRadioButton = new System.Windows.Forms.RadioButton();
        optionYesRadioButton = new System.Windows.Forms.RadioButton();
        kindLabel = new System.Windows.Forms.Label();
        kind1RadioButton = new System.Windows.Forms.RadioButton();
        kind2RadioButton = new System.Windows.Forms.RadioButton();
        kind5RadioButton = new System.Windows.Forms.RadioButton();
        colorsGroupBox = new System.Windows.Forms.GroupBox();
        optionCheckBox = new System.Windows.Forms.CheckBox();
        colorsLabel = new System.Windows.Forms.Label();
        color5Button = new System.Windows.Forms.Button();
        color5CaptionLabel = new System.Windows.Forms.Label();
        color5SwatchLabel = new System.Windows.Forms.Label();
        color4Button = new System.Windows.Forms.Button();
        color3Button = new System.Windows.Forms.Button();
        color2Button = new System.Windows.Forms.Button();
        color1Button = new System.Windows.Forms.Button();
        color4CaptionLabel = new System.Windows.Forms.Label();
        color4SwatchLabel = new System.Windows.Forms.Label();
        color3CaptionLabel = new System.Windows.Forms.Label();
        color3SwatchLabel = new System.Windows.Forms.Label();
        color2CaptionLabel = new System.Windows.Forms.Label();
        color2SwatchLabel = new System.Windows.Forms.Label();
        color1CaptionLabel = new System.Windows.Forms.Label();
        color1SwatchLabel = new System.Windows.Forms.Label();
        modeGroupBox = new System.Windows.Forms.GroupBox();
        optionGroupBox = new System.Windows.Forms.GroupBox();
        kindGroupBox = new System.Windows.Forms.GroupBox();
        kind4RadioButton = new System.Windows.Forms.RadioButton();
        kind3RadioButton = new System.Windows.Forms.RadioButton();
        toolTip = new System.Windows.Forms.ToolTip(components);
        helpButton = new System.Windows.Forms.Button();
        altOptionGroupBox = new System.Windows.Forms.GroupBox();
        altNoRadioButton = new System.Windows.Forms.RadioButton();
        altYesRadioButton = new System.Windows.Forms.RadioButton();
        altOptionLabel = new System.Windows.Forms.Label();
        colorsGroupBox.SuspendLayout();
        modeGroupBox.SuspendLayout();
        optionGroupBox.SuspendLayout();
        kindGroupBox.SuspendLayout();
        altOptionGroupBox.SuspendLayout();
        SuspendLayout();
        okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        okButton.Location = new System.Drawing.Point(292, 614);
        okButton.Name = ResourceStrings.GetString(53917);
        okButton.Size = new System.Drawing.Size(75, 23);
        okButton.TabIndex = 5;
        okButton.Text = ResourceStrings.GetString(53892);
        cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        cancelButton.Location = new System.Drawing.Point(373, 614);
        cancelButton.Name = ResourceStrings.GetString(53889);
        cancelButton.Size = new System.Drawing.Size(75, 23);
        cancelButton.TabIndex = 6;
        cancelButton.Text = ResourceStrings.GetString(53940);
        modeLabel.Location = new System.Drawing.Point(16, 24);
        modeLabel.Name = ResourceStrings.GetString(53949);
        modeLabel.Size = new System.Drawing.Size(295, 53);
        modeLabel.TabIndex = 0;
        modeLabel.Text = ResourceStrings.GetString(53926);
        modeYesRadioButton.Location = new System.Drawing.Point(19, 91);
        modeYesRadioButton.Name = ResourceStrings.GetString(53782);
        modeYesRadioButton.Size = new System.Drawing.Size(104, 24);
        modeYesRadioButton.TabIndex = 1;
        modeYesRadioButton.Text = ResourceStrings.GetString(53765);
        modeNoRadioButton.Location = new System.Drawing.Point(19, 121);
        modeNoRadioButton.Name = ResourceStrings.GetString(53761);
        modeNoRadioButton.Size = new System.Drawing.Size(104, 24);
        modeNoRadioButton.TabIndex = 2;
        modeNoRadioButton.Text = ResourceStrings.GetString(53809);
        optionLabel.Location = new System.Drawing.Point(16, 24);
        optionLabel.Name = ResourceStrings.GetString(53822);
        optionLabel.Size = new System.Drawing.Size(295, 108);
        optionLabel.TabIndex = 0;
        optionLabel.Text
            = s.GetString(ResourceStrings.GetString(53799));
        optionNoRadioButton.Location = new System.Drawing.Point(19, 165);
        optionNoRadioButton.Name = ResourceStrings.GetString(53803);
        optionNoRadioButton.Size = new System.Drawing.Size(104, 24);
        optionNoRadioButton.TabIndex = 2;
        optionNoRadioButton.Text = ResourceStrings.GetString(53809);
        optionYesRadioButton.Location = new System.Drawing.Point(19, 135);
        optionYesRadioButton.Name = ResourceStrings.GetString(53826);
        optionYesRadioButton.Size = new System.Drawing.Size(104, 24);
        optionYesRadioButton.TabIndex = 1;
        optionYesRadioButton.Text = ResourceStrings.GetString(53765);
        kindLabel.Location = new System.Drawing.Point(16, 24);
        kindLabel.Name = ResourceStrings.GetString(53880);
        kindLabel.Size = new System.Drawing.Size(345, 61);
        kindLabel.TabIndex = 0;
        kindLabel.Text
            = s.GetString(ResourceStrings.GetString(53857));
        kind1RadioButton.Location = new System.Drawing.Point(16, 100);
        kind1RadioButton.Name = ResourceStrings.GetString(53653);
        kind1RadioButton.Size = new System.Drawing.Size(345, 24);
        kind1RadioButton.TabIndex = 1;
        kind1RadioButton.Text = ResourceStrings.GetString(53647);
        kind2RadioButton.Location = new System.Drawing.Point(16, 128);
        kind2RadioButton.Name = ResourceStrings.GetString(53692);
        kind2RadioButton.Size = new System.Drawing.Size(345, 24);
        kind2RadioButton.TabIndex = 2;
        kind2RadioButton.Text = ResourceStrings.GetString(53723);
        kind5RadioButton.Location = new System.Drawing.Point(16, 212);
        kind5RadioButton.Name = ResourceStrings.GetString(53533);
        kind5RadioButton.Size = new System.Drawing.Size(345, 24);
        kind5RadioButton.TabIndex = 5;
        kind5RadioButton.Text = ResourceStrings.GetString(53504);
        colorsGroupBox.Controls.Add(optionCheckBox);
        colorsGroupBox.Controls.Add(colorsLabel);
        colorsGroupBox.Controls.Add(color5Button);
        colorsGroupBox.Controls.Add(color5CaptionLabel);
        colorsGroupBox.Controls.Add(color5SwatchLabel);
        colorsGroupBox.Controls.Add(color4Button);
        colorsGroupBox.Controls.Add(color3Button);
        colorsGroupBox.Controls.Add(color2Button);
        colorsGroupBox.Controls.Add(color1Button);
        colorsGroupBox.Controls.Add(color4CaptionLabel);
        colorsGroupBox.Controls.Add(color4SwatchLabel);
        colorsGroupBox.Controls.Add(color3CaptionLabel);
        colorsGroupBox.Controls.Add(color3SwatchLabel);
        colorsGroupBox.Controls.Add(color2CaptionLabel);
        colorsGroupBox.Controls.Add(color2SwatchLabel);
        colorsGroupBox.Controls.Add(color1CaptionLabel);
        colorsGroupBox.Controls.Add(color1SwatchLabel);
        colorsGroupBox.Location = new System.Drawing.Point(16, 16);
        colorsGroupBox.Name = ResourceStrings.GetString(53543);
        colorsGroupBox.Size = new System.Drawing.Size(384, 313);
        colorsGroupBox.TabIndex = 0;
        colorsGroupBox.TabStop = false;
        colorsGroupBox.Text = ResourceStrings.GetString(53549);
        optionCheckBox.Location = new System.Drawing.Point(16, 234);
        optionCheckBox.Name = ResourceStrings.GetString(53590);
        optionCheckBox.Size = new System.Drawing.Size(346, 62);
        optionCheckBox.TabIndex = 16;
        optionCheckBox.Text = ResourceStrings.GetString(53582);
        toolTip.SetToolTip(optionCheckBox, ResourceStrings.GetString(53445));
        optionCheckBox.UseVisualStyleBackColor = true;
        colorsLabel.Location = new System.Drawing.Point(16, 24);
        colorsLabel.Name = ResourceStrings.GetString(53276);
        colorsLabel.Size = new System.Drawing.Size(336, 40);
        colorsLabel.TabIndex = 0;
        colorsLabel.Text = ResourceStrings.GetString(53253);
        color5Button.Location = new System.Drawing.Point(287, 205);
        color5Button.Name = ResourceStrings.GetString(53346);
        color5Button.Size = new System.Drawing.Size(75, 23);
        color5Button.TabIndex = 15;
        color5Button.Text = ResourceStrings.GetString(55184);
        color5Button.Click += color5Button_Click;
        color5CaptionLabel.Location = new System.Drawing.Point(103, 205);
        color5CaptionLabel.Name = ResourceStrings.GetString(55174);
        color5CaptionLabel.Size = new System.Drawing.Size(168, 23);
        color5CaptionLabel.TabIndex = 14;
        color5CaptionLabel.Text = ResourceStrings.GetString(55183);
        color5SwatchLabel.BorderStyle = BorderStyle.FixedSingle;
        color5SwatchLabel.Location = new System.Drawing.Point(16, 205);
        color5SwatchLabel.Name = ResourceStrings.GetString(55207);
        color5SwatchLabel.Size = new System.Drawing.Size(65, 18);
        color5SwatchLabel.TabIndex = 13;
        color4Button.Location = new System.Drawing.Point(287, 173);
        color4Button.Name = ResourceStrings.GetString(55209);
        color4Button.Size = new System.Drawing.Size(75, 23);
        color4Button.TabIndex = 12;
        color4Button.Text = ResourceStrings.GetString(55184);
        color4Button.Click += color4Button_Click;
        color3Button.Location = new System.Drawing.Point(287, 141);
        color3Button.Name = ResourceStrings.GetString(55258);
        color3Button.Size = new System.Drawing.Size(75, 23);
        color3Button.TabIndex = 9;
        color3Button.Text = ResourceStrings.GetString(55184);
        color3Button.Click += color3Button_Click;
        color2Button.Location = new System.Drawing.Point(287, 109);
        color2Button.Name = ResourceStrings.GetString(55246);
        color2Button.Size = new System.Drawing.Size(75, 23);
        color2Button.TabIndex = 6;
        color2Button.Text = ResourceStrings.GetString(55184);
        color2Button.Click += color2Button_Click;
        color1Button.Location = new System.Drawing.Point(287, 77);
        color1Button.Name = ResourceStrings.GetString(55280);
        color1Button.Size = new System.Drawing.Size(75, 23);
        color1Button.TabIndex = 3;
        color1Button.Text = ResourceStrings.GetString(55184);
        color1Button.Click += color1Button_Click;
        color4CaptionLabel.Location = new System.Drawing.Point(103, 173);
        color4CaptionLabel.Name = ResourceStrings.GetString(55265);
        color4CaptionLabel.Size = new System.Drawing.Size(168, 23);
        color4CaptionLabel.TabIndex = 11;
        color4CaptionLabel.Text = ResourceStrings.GetString(55274);
        color4SwatchLabel.BorderStyle = BorderStyle.FixedSingle;
        color4SwatchLabel.Location = new System.Drawing.Point(16, 173);
        color4SwatchLabel.Name = ResourceStrings.GetString(55045);
        color4SwatchLabel.Size = new System.Drawing.Size(65, 18);
        color4SwatchLabel.TabIndex = 10;
        color3CaptionLabel.Location = new System.Drawing.Point(103, 141);
        color3CaptionLabel.Name = ResourceStrings.GetString(55050);
        color3CaptionLabel.Size = new System.Drawing.Size(136, 23);
        color3CaptionLabel.TabIndex = 8;
        color3CaptionLabel.Text = ResourceStrings.GetString(55091);
        color3SwatchLabel.BorderStyle = BorderStyle.FixedSingle;
        color3SwatchLabel.Location = new System.Drawing.Point(16, 141);
        color3SwatchLabel.Name = ResourceStrings.GetString(55083);
        color3SwatchLabel.Size = new System.Drawing.Size(65, 18);
        color3SwatchLabel.TabIndex = 7;
        color3SwatchLabel.Text = ResourceStrings.GetString(55123);
        color2CaptionLabel.Location = new System.Drawing.Point(103, 109);
        color2CaptionLabel.Name = ResourceStrings.GetString(55133);
        color2CaptionLabel.Size = new System.Drawing.Size(144, 23);
        color2CaptionLabel.TabIndex = 5;
        color2CaptionLabel.Text = ResourceStrings.GetString(55110);
        color2SwatchLabel.BorderStyle = BorderStyle.FixedSingle;
        color2SwatchLabel.Location = new System.Drawing.Point(16, 109);
        color2SwatchLabel.Name = ResourceStrings.GetString(55162);
        color2SwatchLabel.Size = new System.Drawing.Size(65, 18);
        color2SwatchLabel.TabIndex = 4;
        color2SwatchLabel.Text = ResourceStrings.GetString(55123);
        color1CaptionLabel.Location = new System.Drawing.Point(103, 77);
        color1CaptionLabel.Name = ResourceStrings.GetString(55136);
        color1CaptionLabel.Size = new System.Drawing.Size(100, 23);
        color1CaptionLabel.TabIndex = 2;
        color1CaptionLabel.Text = ResourceStrings.GetString(55145);
        color1SwatchLabel.BorderStyle = BorderStyle.FixedSingle;
        color1SwatchLabel.Location = new System.Drawing.Point(16, 77);
        color1SwatchLabel.Name = ResourceStrings.GetString(54938);
        color1SwatchLabel.Size = new System.Drawing.Size(65, 18);
        color1SwatchLabel.TabIndex = 1;
        color1SwatchLabel.Text = ResourceStrings.GetString(55123);
        modeGroupBox.Controls.Add(modeLabel);
        modeGroupBox.Controls.Add(modeYesRadioButton);
        modeGroupBox.Controls.Add(modeNoRadioButton);
        modeGroupBox.Location = new System.Drawing.Point(410, 418);
        modeGroupBox.Name = ResourceStrings.GetString(54927);
        modeGroupBox.Size = new System.Drawing.Size(317, 178);
        modeGroupBox.TabIndex = 4;
        modeGroupBox.TabStop = false;
        modeGroupBox.Text = ResourceStrings.GetString(54965);
        optionGroupBox.Controls.Add(optionLabel);
        optionGroupBox.Controls.Add(optionYesRadioButton);
        optionGroupBox.Controls.Add(optionNoRadioButton);
        optionGroupBox.Location = new System.Drawing.Point(411, 16);
        optionGroupBox.Name = ResourceStrings.GetString(54958);
        optionGroupBox.Size = new System.Drawing.Size(317, 202);
        optionGroupBox.TabIndex = 2;
        optionGroupBox.TabStop = false;
        optionGroupBox.Text = ResourceStrings.GetString(54996);
        kindGroupBox.Controls.Add(kind4RadioButton);
        kindGroupBox.Controls.Add(kind3RadioButton);
        kindGroupBox.Controls.Add(kindLabel);
        kindGroupBox.Controls.Add(kind1RadioButton);
        kindGroupBox.Controls.Add(kind2RadioButton);
        kindGroupBox.Controls.Add(kind5RadioButton);
        kindGroupBox.Location = new System.Drawing.Point(16, 341);
        kindGroupBox.Name = ResourceStrings.GetString(55031);
        kindGroupBox.Size = new System.Drawing.Size(384, 255);
        kindGroupBox.TabIndex = 1;
        kindGroupBox.TabStop = false;
        kindGroupBox.Text = ResourceStrings.GetString(55037);
        kind4RadioButton.Location = new System.Drawing.Point(16, 184);
        kind4RadioButton.Name = ResourceStrings.GetString(54811);
        kind4RadioButton.Size = new System.Drawing.Size(345, 24);
        kind4RadioButton.TabIndex = 4;
        kind4RadioButton.TabStop = true;
        kind4RadioButton.Text = ResourceStrings.GetString(54841);
        kind4RadioButton.UseVisualStyleBackColor = true;
        kind3RadioButton.Location = new System.Drawing.Point(16, 156);
        kind3RadioButton.Name = ResourceStrings.GetString(54904);
        kind3RadioButton.Size = new System.Drawing.Size(345, 24);
        kind3RadioButton.TabIndex = 3;
        kind3RadioButton.TabStop = true;
        kind3RadioButton.Text = ResourceStrings.GetString(54673);
        kind3RadioButton.UseVisualStyleBackColor = true;
        helpButton.Location = new System.Drawing.Point(653, 614);
        helpButton.Name = ResourceStrings.GetString(54669);
        helpButton.Size = new System.Drawing.Size(75, 23);
        helpButton.TabIndex = 7;
        helpButton.Text = ResourceStrings.GetString(54706);
        helpButton.UseVisualStyleBackColor = true;
        helpButton.Click += helpButton_Click;
        altOptionGroupBox.Controls.Add(altNoRadioButton);
        altOptionGroupBox.Controls.Add(altYesRadioButton);
        altOptionGroupBox.Controls.Add(altOptionLabel);
        altOptionGroupBox.Location = new System.Drawing.Point(411, 234);
        altOptionGroupBox.Name = ResourceStrings.GetString(54716);
        altOptionGroupBox.Size = new System.Drawing.Size(317, 174);
        altOptionGroupBox.TabIndex = 3;
        altOptionGroupBox.TabStop = false;
        altOptionGroupBox.Text = ResourceStrings.GetString(54690);
        altNoRadioButton.AutoSize = true;
        altNoRadioButton.Location = new System.Drawing.Point(19, 121);
        altNoRadioButton.Name = ResourceStrings.GetString(54744);
        altNoRadioButton.Size = new System.Drawing.Size(39, 17);
        altNoRadioButton.TabIndex = 2;
        altNoRadioButton.TabStop = true;
        altNoRadioButton.Text = ResourceStrings.GetString(53809);
        altNoRadioButton.UseVisualStyleBackColor = true;
        altYesRadioButton.AutoSize = true;
        altYesRadioButton.Location = new System.Drawing.Point(19, 93);
        altYesRadioButton.Name = ResourceStrings.GetString(54772);
        altYesRadioButton.Size = new System.Drawing.Size(43, 17);
        altYesRadioButton.TabIndex = 1;
        altYesRadioButton.TabStop = true;
        altYesRadioButton.Text = ResourceStrings.GetString(53765);
        altYesRadioButton.UseVisualStyleBackColor = true;
        altOptionLabel.Location = new System.Drawing.Point(16, 24);
        altOptionLabel.Name = ResourceStrings.GetString(54767);
        altOptionLabel.Size = new System.Drawing.Size(295, 66);
        altOptionLabel.TabIndex = 0;
        altOptionLabel.Text = ResourceStrings.GetString(54551);
        AcceptButton = okButton;
        AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        CancelButton = cancelButton;
        ClientSize = new System.Drawing.Size(740, 649);
        Controls.Add(altOptionGroupBox);
        Controls.Add(helpButton);
        Controls.Add(kindGroupBox);
        Controls.Add(optionGroupBox);
        Controls.Add(modeGroupBox);
        Controls.Add(colorsGroupBox);
        Controls.Add(cancelButton);
        Controls.Add(okButton);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        Icon = (System.Drawing.Icon)s.GetObject(ResourceStrings.GetString(54654));
        MaximizeBox = false;
        MinimizeBox = false;
        Name = ResourceStrings.GetString(54627);
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = ResourceStrings.GetString(54407);
        colorsGroupBox.ResumeLayout(false);
        modeGroupBox.ResumeLayout(false);
        optionGroupBox.ResumeLayout(false);
        kindGroupBox.ResumeLayout(false);
        altOptionGroupBox.ResumeLayout(false);
        altOptionGroupBox.PerformLayout();
        this.ResumeLayout(false);
    }

    /// <summary>
    /// The picker opens with the swatch's current color, and the swatch changes only if the picker
    /// returns OK. Refresh repaints the swatch right away. A form shown with ShowDialog is not
    /// disposed when it closes, so the finally block disposes it even if ShowDialog throws.
    /// </summary>
    private void PickColor(Label s) {
        ColorPickerForm picker = null;
        try {
            picker = new ColorPickerForm();
            picker.PreviewColor = s.BackColor;
            var result = picker.ShowDialog();
            if (DialogResult.OK == result) {
                s.BackColor = picker.PreviewColor;
                s.Refresh();
            }
        } finally {
            if (picker != null) {
                picker.Dispose();
            }
        }
    }

    /// <summary>
    /// Each button edits the swatch with the same number. Swatches 1 to 5 back ModifiedColor,
    /// DeletedColor, AddedColor, AlignRowColor and AlignColumnColor, in that order.
    /// </summary>
    private void color1Button_Click(
        object sender,
        EventArgs e) {
        PickColor(color1SwatchLabel);
    }

    private void color2Button_Click(
        object sender,
        EventArgs e) {
        PickColor(color2SwatchLabel);
    }

    private void color3Button_Click(
        object sender,
        EventArgs e) {
        PickColor(color3SwatchLabel);
    }

    private void color4Button_Click(
        object sender,
        EventArgs e) {
        PickColor(color4SwatchLabel);
    }

    private void color5Button_Click(
        object sender,
        EventArgs e) {
        PickColor(color5SwatchLabel);
    }

    private void helpButton_Click(
        object sender,
        EventArgs e) {
        // Any exception from either branch is caught and shown as a warning, so it does not escape
        // the Click handler.
        try {
            string helpFile = AppHelpers.GetHelpFilePath();
            // An empty path means no local help file, so the address is opened instead. Any other
            // path, null included, goes to Help.ShowHelp with a keyword-index lookup.
            if ("" != helpFile) {
                Help.ShowHelp(
                    this,
                    helpFile,
                    HelpNavigator.KeywordIndex,
                    ResourceStrings.GetString(54400));
            } else {
                AppHelpers.OpenAddress(ResourceStrings.GetString(54410));
            }
        } catch {
            AppHelpers.ShowWarning(ResourceStrings.GetString(54494));
        }
    }
}

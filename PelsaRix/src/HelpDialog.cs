using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Form with the first steps of using the program; shown at the first start, from the Help menu,
/// and at every start while its "show at start-up" box is checked.
/// </summary>
internal class HelpDialog : Form
{
  private TextBox helpTextBox;
  private CheckBox showAtStartupCheckBox;
  private Button okButton;

  /// <summary>
  /// Constructor.
  /// </summary>
  /// <param name="firstRun">
  /// Whether this is the program's first start.
  /// </param>
  public HelpDialog(bool firstRun)
  {
    InitializeComponent();
    Text = (firstRun ? "Welcome to " : "Getting Started with ") + Application.ProductName;
    helpTextBox.Text = string.Join(Environment.NewLine + Environment.NewLine, new string[] {
      Application.ProductName + " compares two Excel workbooks (also .csv and .tsv files) cell by cell and writes " +
      "the differences into a report workbook, which is shown in Excel.",
      "1. Load the two workbooks with the Browse buttons of the left and right sides, or drag one or two files " +
      "onto the window. Each side then lists the sheets of its workbook.",
      "2. Choose \"Make b base (left)\" to compare the whole workbooks, or \"Make a base (left)\" to compare " +
      "only the sheets selected in the two lists.",
      "3. Optionally check \"Exclude all b_s\" to align the rows on key columns, or \"Exclude a_s\" to align the " +
      "columns on key rows; you are asked for the keys when you compare.",
      "4. Press Compare. A progress window is shown, then the report opens in Excel and both sides are cleared; " +
      "when all went well no message is shown. A message comes up when a selected sheet is protected (nothing is " +
      "compared), when the comparison is cancelled or fails, or when rows or columns could not be inserted, hidden " +
      "or shown.",
      "The Compare menu sets how cells are compared (Options), the marking colours (Set Colors), the unprotecting " +
      "of protected sheets (Set Mixed Cell Output Sensitivity) and how Excel is run (Set Delimiters for " +
      "Comparison Method 2a); the settings are kept for the next start.",
      "View > Current Options lists the settings and compares the workbooks of two folders." });
    showAtStartupCheckBox.Checked = UserSettings.ShowHelpAtStartup;
  }

  /// <summary>
  /// Handle the FormClosed event: keep the start-up choice.
  /// </summary>
  private void OnFormClosed(object sender, FormClosedEventArgs e)
  {
    UserSettings.ShowHelpAtStartup = showAtStartupCheckBox.Checked;
  }

  /// <summary>
  /// Initialize this form's design-time controls and variables.
  /// </summary>
  private void InitializeComponent()
  {
    helpTextBox = new TextBox();
    showAtStartupCheckBox = new CheckBox();
    okButton = new Button();
    SuspendLayout();

    helpTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    helpTextBox.Location = new Point(16, 16);
    helpTextBox.Multiline = true;
    helpTextBox.Name = "helpTextBox";
    helpTextBox.ReadOnly = true;
    helpTextBox.ScrollBars = ScrollBars.Vertical;
    helpTextBox.Size = new Size(480, 300);
    helpTextBox.TabIndex = 2;
    showAtStartupCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
    showAtStartupCheckBox.Location = new Point(16, 328);
    showAtStartupCheckBox.Name = "showAtStartupCheckBox";
    showAtStartupCheckBox.Size = new Size(300, 24);
    showAtStartupCheckBox.TabIndex = 1;
    showAtStartupCheckBox.Text = "Show this window at start-up";
    okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    okButton.DialogResult = DialogResult.OK;
    okButton.Location = new Point(421, 329);
    okButton.Name = "okButton";
    okButton.Size = new Size(75, 23);
    okButton.TabIndex = 0;
    okButton.Text = "OK";

    AcceptButton = okButton;
    CancelButton = okButton;
    ClientSize = new Size(512, 364);
    Controls.Add(helpTextBox);
    Controls.Add(showAtStartupCheckBox);
    Controls.Add(okButton);
    MinimizeBox = false;
    Name = "HelpDialog";
    ShowInTaskbar = false;
    StartPosition = FormStartPosition.CenterParent;
    FormClosed += new FormClosedEventHandler(OnFormClosed);
    ResumeLayout(false);
    PerformLayout();
  }
}

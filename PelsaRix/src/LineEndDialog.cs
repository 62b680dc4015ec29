using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Form to get the worksheet unprotection settings: whether protected worksheets are
/// unprotected when a workbook is opened, and the password used for that.
/// </summary>
internal class LineEndDialog : Form
{
  /// <summary>
  /// Unprotect worksheets check box.
  /// </summary>
  private CheckBox unprotectCheckBox;

  /// <summary>
  /// Password label.
  /// </summary>
  private Label passwordLabel;

  /// <summary>
  /// Password text box.
  /// </summary>
  private TextBox passwordTextBox;

  /// <summary>
  /// OK button.
  /// </summary>
  private Button okButton;

  /// <summary>
  /// Cancel button.
  /// </summary>
  private Button cancelButton;

  /// <summary>
  /// Gets a value indicating whether protected worksheets are unprotected on open.
  /// </summary>
  public bool UnprotectWorksheets { get { return unprotectCheckBox.Checked; } }

  /// <summary>
  /// Gets the password used to unprotect the worksheets.
  /// </summary>
  public string UnprotectPassword { get { return passwordTextBox.Text; } }

  /// <summary>
  /// Constructor.
  /// </summary>
  /// <param name="unprotect">
  /// The initial unprotect state.
  /// </param>
  /// <param name="password">
  /// The initial password.
  /// </param>
  public LineEndDialog(bool unprotect, string password)
  {
    InitializeComponent();
    unprotectCheckBox.Checked = unprotect;
    passwordTextBox.Text = (password != null) ? password : "";
    OnUnprotectChanged(this, EventArgs.Empty);
  }

  /// <summary>
  /// Handle the CheckedChanged event of the unprotect check box.
  /// </summary>
  private void OnUnprotectChanged(object sender, EventArgs e)
  {
    passwordTextBox.Enabled = unprotectCheckBox.Checked;
  }

  /// <summary>
  /// Initialize this form's design-time controls and variables.
  /// </summary>
  private void InitializeComponent()
  {
    unprotectCheckBox = new CheckBox();
    passwordLabel = new Label();
    passwordTextBox = new TextBox();
    okButton = new Button();
    cancelButton = new Button();
    SuspendLayout();

    unprotectCheckBox.Location = new Point(16, 12);
    unprotectCheckBox.Name = "unprotectCheckBox";
    unprotectCheckBox.Size = new Size(330, 36);
    unprotectCheckBox.TabIndex = 0;
    unprotectCheckBox.Text = "Unprotect protected worksheets when a workbook is opened";
    unprotectCheckBox.CheckedChanged += new EventHandler(OnUnprotectChanged);
    passwordLabel.Location = new Point(16, 52);
    passwordLabel.Name = "passwordLabel";
    passwordLabel.Size = new Size(330, 16);
    passwordLabel.TabIndex = 1;
    passwordLabel.Text = "Password of the worksheets (empty if they have none):";
    passwordTextBox.Location = new Point(16, 72);
    passwordTextBox.Name = "passwordTextBox";
    passwordTextBox.Size = new Size(330, 20);
    passwordTextBox.TabIndex = 2;
    passwordTextBox.UseSystemPasswordChar = true;
    okButton.DialogResult = DialogResult.OK;
    okButton.Location = new Point(190, 112);
    okButton.Name = "okButton";
    okButton.Size = new Size(75, 23);
    okButton.TabIndex = 3;
    okButton.Text = "OK";
    cancelButton.DialogResult = DialogResult.Cancel;
    cancelButton.Location = new Point(271, 112);
    cancelButton.Name = "cancelButton";
    cancelButton.Size = new Size(75, 23);
    cancelButton.TabIndex = 4;
    cancelButton.Text = "Cancel";

    AcceptButton = okButton;
    CancelButton = cancelButton;
    ClientSize = new Size(362, 150);
    Controls.Add(unprotectCheckBox);
    Controls.Add(passwordLabel);
    Controls.Add(passwordTextBox);
    Controls.Add(okButton);
    Controls.Add(cancelButton);
    FormBorderStyle = FormBorderStyle.FixedDialog;
    MaximizeBox = false;
    MinimizeBox = false;
    Name = "LineEndDialog";
    ShowInTaskbar = false;
    StartPosition = FormStartPosition.CenterParent;
    Text = "Protected Worksheets";
    ResumeLayout(false);
    PerformLayout();
  }
}

using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Form to get where the update package is downloaded from: its address and an optional proxy server.
/// </summary>
internal class StartupDialog : Form
{
  /// <summary>
  /// What the user chose; Download (0) means proceed.
  /// </summary>
  public enum StartupAction { Download = 0, Cancel = 1 }

  private Label urlLabel;
  private TextBox urlTextBox;
  private GroupBox proxyGroupBox;
  private Label proxyLabel;
  private TextBox proxyTextBox;
  private Label userLabel;
  private TextBox userTextBox;
  private Label passwordLabel;
  private TextBox passwordTextBox;
  private Button downloadButton;
  private Button cancelButton;

  /// <summary>
  /// The choice; Cancel unless the Download button was pressed.
  /// </summary>
  public StartupAction Action = StartupAction.Cancel;

  /// <summary>
  /// Address of the update package; empty for the default address.
  /// </summary>
  public string PackageUrl;

  /// <summary>
  /// Addresses of further files to download with the package (none).
  /// </summary>
  public string ScoreFileUrl, SourceDictFileUrl, TargetDictFileUrl;

  /// <summary>
  /// Browser whose settings are used (none).
  /// </summary>
  public string UserAgent;

  /// <summary>
  /// Proxy server:port, proxy user name and proxy password; empty when no proxy is used.
  /// </summary>
  public string ProxyServerPort, ProxyUser, ProxyPassword;

  /// <summary>
  /// Constructor.
  /// </summary>
  public StartupDialog()
  {
    InitializeComponent();
  }

  /// <summary>
  /// Handle the Click event on the Download button.
  /// </summary>
  private void OnDownloadClick(object sender, EventArgs e)
  {
    PackageUrl = urlTextBox.Text.Trim();
    ProxyServerPort = proxyTextBox.Text.Trim();
    ProxyUser = userTextBox.Text.Trim();
    ProxyPassword = passwordTextBox.Text;
    Action = StartupAction.Download;
    DialogResult = DialogResult.OK;
  }

  /// <summary>
  /// Initialize this form's design-time controls and variables.
  /// </summary>
  private void InitializeComponent()
  {
    urlLabel = new Label();
    urlTextBox = new TextBox();
    proxyGroupBox = new GroupBox();
    proxyLabel = new Label();
    proxyTextBox = new TextBox();
    userLabel = new Label();
    userTextBox = new TextBox();
    passwordLabel = new Label();
    passwordTextBox = new TextBox();
    downloadButton = new Button();
    cancelButton = new Button();
    proxyGroupBox.SuspendLayout();
    SuspendLayout();

    urlLabel.Location = new Point(16, 16);
    urlLabel.Name = "urlLabel";
    urlLabel.Size = new Size(400, 16);
    urlLabel.TabIndex = 0;
    urlLabel.Text = "Address of the update package (leave empty for the default address):";
    urlTextBox.Location = new Point(16, 36);
    urlTextBox.Name = "urlTextBox";
    urlTextBox.Size = new Size(400, 20);
    urlTextBox.TabIndex = 1;
    proxyGroupBox.Controls.Add(proxyLabel);
    proxyGroupBox.Controls.Add(proxyTextBox);
    proxyGroupBox.Controls.Add(userLabel);
    proxyGroupBox.Controls.Add(userTextBox);
    proxyGroupBox.Controls.Add(passwordLabel);
    proxyGroupBox.Controls.Add(passwordTextBox);
    proxyGroupBox.Location = new Point(16, 68);
    proxyGroupBox.Name = "proxyGroupBox";
    proxyGroupBox.Size = new Size(400, 112);
    proxyGroupBox.TabIndex = 2;
    proxyGroupBox.TabStop = false;
    proxyGroupBox.Text = "Proxy server (optional)";
    proxyLabel.Location = new Point(12, 24);
    proxyLabel.Name = "proxyLabel";
    proxyLabel.Size = new Size(110, 16);
    proxyLabel.Text = "Server:port";
    proxyTextBox.Location = new Point(128, 20);
    proxyTextBox.Name = "proxyTextBox";
    proxyTextBox.Size = new Size(260, 20);
    proxyTextBox.TabIndex = 0;
    userLabel.Location = new Point(12, 52);
    userLabel.Name = "userLabel";
    userLabel.Size = new Size(110, 16);
    userLabel.Text = "User name";
    userTextBox.Location = new Point(128, 48);
    userTextBox.Name = "userTextBox";
    userTextBox.Size = new Size(260, 20);
    userTextBox.TabIndex = 1;
    passwordLabel.Location = new Point(12, 80);
    passwordLabel.Name = "passwordLabel";
    passwordLabel.Size = new Size(110, 16);
    passwordLabel.Text = "Password";
    passwordTextBox.Location = new Point(128, 76);
    passwordTextBox.Name = "passwordTextBox";
    passwordTextBox.Size = new Size(260, 20);
    passwordTextBox.TabIndex = 2;
    passwordTextBox.UseSystemPasswordChar = true;
    downloadButton.Location = new Point(260, 196);
    downloadButton.Name = "downloadButton";
    downloadButton.Size = new Size(75, 23);
    downloadButton.TabIndex = 3;
    downloadButton.Text = "Download";
    downloadButton.Click += new EventHandler(OnDownloadClick);
    cancelButton.DialogResult = DialogResult.Cancel;
    cancelButton.Location = new Point(341, 196);
    cancelButton.Name = "cancelButton";
    cancelButton.Size = new Size(75, 23);
    cancelButton.TabIndex = 4;
    cancelButton.Text = "Cancel";

    AcceptButton = downloadButton;
    CancelButton = cancelButton;
    ClientSize = new Size(432, 234);
    Controls.Add(urlLabel);
    Controls.Add(urlTextBox);
    Controls.Add(proxyGroupBox);
    Controls.Add(downloadButton);
    Controls.Add(cancelButton);
    FormBorderStyle = FormBorderStyle.FixedDialog;
    MaximizeBox = false;
    MinimizeBox = false;
    Name = "StartupDialog";
    ShowInTaskbar = false;
    StartPosition = FormStartPosition.CenterParent;
    Text = Application.ProductName + " Update";
    proxyGroupBox.ResumeLayout(false);
    proxyGroupBox.PerformLayout();
    ResumeLayout(false);
    PerformLayout();
  }
}

using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Form showing the product, its version and its maker.
/// </summary>
internal class AboutDialog : Form
{
  private Label productLabel;
  private Label versionLabel;
  private LinkLabel siteLinkLabel;
  private Button okButton;

  /// <summary>
  /// Constructor.
  /// </summary>
  public AboutDialog()
  {
    InitializeComponent();
    Text = "About " + Application.ProductName;
    productLabel.Text = AppConstants.ProductName;
    versionLabel.Text = "Version " + Application.ProductVersion + Environment.NewLine +
      "Copyright \u00a9 " + Application.CompanyName;
    siteLinkLabel.Text = AppConstants.VendorSite;
  }

  /// <summary>
  /// Handle the LinkClicked event: open the maker's site.
  /// </summary>
  private void OnSiteLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
  {
    try
    {
      AppHelpers.OpenAddress("http://" + AppConstants.VendorSite);
    }
    catch
    {
      AppHelpers.ShowWarning("Couldn't start the browser.");
    }
  }

  /// <summary>
  /// Initialize this form's design-time controls and variables.
  /// </summary>
  private void InitializeComponent()
  {
    productLabel = new Label();
    versionLabel = new Label();
    siteLinkLabel = new LinkLabel();
    okButton = new Button();
    SuspendLayout();

    productLabel.Font = new Font(Font.FontFamily, 12F, FontStyle.Bold);
    productLabel.Location = new Point(16, 16);
    productLabel.Name = "productLabel";
    productLabel.Size = new Size(300, 24);
    productLabel.TabIndex = 0;
    versionLabel.Location = new Point(16, 48);
    versionLabel.Name = "versionLabel";
    versionLabel.Size = new Size(300, 32);
    versionLabel.TabIndex = 1;
    siteLinkLabel.Location = new Point(16, 88);
    siteLinkLabel.Name = "siteLinkLabel";
    siteLinkLabel.Size = new Size(300, 16);
    siteLinkLabel.TabIndex = 2;
    siteLinkLabel.TabStop = true;
    siteLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(OnSiteLinkClicked);
    okButton.DialogResult = DialogResult.OK;
    okButton.Location = new Point(241, 116);
    okButton.Name = "okButton";
    okButton.Size = new Size(75, 23);
    okButton.TabIndex = 3;
    okButton.Text = "OK";

    AcceptButton = okButton;
    CancelButton = okButton;
    ClientSize = new Size(332, 152);
    Controls.Add(productLabel);
    Controls.Add(versionLabel);
    Controls.Add(siteLinkLabel);
    Controls.Add(okButton);
    FormBorderStyle = FormBorderStyle.FixedDialog;
    MaximizeBox = false;
    MinimizeBox = false;
    Name = "AboutDialog";
    ShowInTaskbar = false;
    StartPosition = FormStartPosition.CenterParent;
    ResumeLayout(false);
  }
}

/*
 * Shows a fixed-size dialog with a message label and two buttons: Continue returns
 * DialogResult.Yes and Exit returns DialogResult.No, and Enter and Escape map to them through
 * AcceptButton and CancelButton. The caller reads the result after showing the form.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Generic form for displaying a message to the user with buttons to continue or exit.
/// </summary>
class ConfirmationDialog:System.Windows.Forms.Form
{
    private System.Windows.Forms.Label IntegrityWarningMessageLabel;
    private System.Windows.Forms.Button ContinueButton;
    private System.Windows.Forms.Button ExitButton;
    private System.ComponentModel.Container components;

    /// <summary>
    /// Constructor with the detailed message to be shown to the user.
    /// </summary>
    /// <param name="detail">Message to be shown to the user.</param>
    public ConfirmationDialog(string detail)
    {
        // This must run first because it creates the label; setting its text earlier would throw a
        // NullReferenceException.
        InitializeComponent();
        // Replaces the resource title set during initialization with the application's company and
        // product names around a resource string.
        this.Text = (System.Windows.Forms.Application.CompanyName) + ResourceStrings.GetString(106311) + (System.Windows.Forms.Application.ProductName);
        IntegrityWarningMessageLabel.Text = detail;
    }

    /// <summary>
    /// Method to dispose the form's resources and process.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose( bool disposing )
    {
        // Owned components are released only on explicit disposal, while base.Dispose runs in both
        // cases.
        if( disposing )
        {
            if(components != null)
                components.Dispose();
        }
        base.Dispose( disposing );
    }

    /// <summary>
    /// Method for initializing the components of this form.
    /// </summary>
    private void InitializeComponent()
    {
        this.IntegrityWarningMessageLabel = new System.Windows.Forms.Label();
        this.ContinueButton = new System.Windows.Forms.Button();
        this.ExitButton = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // IntegrityWarningMessageLabel
        // 
        this.IntegrityWarningMessageLabel.Location = new System.Drawing.Point(16, 16);
        this.IntegrityWarningMessageLabel.Name = ResourceStrings.GetString(106309);
        this.IntegrityWarningMessageLabel.Size = new System.Drawing.Size(360, 260);
        this.IntegrityWarningMessageLabel.TabIndex = 0;
        this.IntegrityWarningMessageLabel.Text = ResourceStrings.GetString(106309);
        // 
        // ContinueButton
        // 
        this.ContinueButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
        this.ContinueButton.Location = new System.Drawing.Point(113, 291);
        this.ContinueButton.Name = ResourceStrings.GetString(106318);
        this.ContinueButton.Size = new System.Drawing.Size(75, 23);
        this.ContinueButton.TabIndex = 1;
        this.ContinueButton.Text = ResourceStrings.GetString(106356);
        // 
        // ExitButton
        // 
        this.ExitButton.DialogResult = System.Windows.Forms.DialogResult.No;
        this.ExitButton.Location = new System.Drawing.Point(201, 291);
        this.ExitButton.Name = ResourceStrings.GetString(106352);
        this.ExitButton.Size = new System.Drawing.Size(75, 23);
        this.ExitButton.TabIndex = 2;
        this.ExitButton.Text = ResourceStrings.GetString(106343);
        // 
        // ConfirmationDialog
        // 
        this.AcceptButton = this.ContinueButton;
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        this.CancelButton = this.ExitButton;
        this.ClientSize = new System.Drawing.Size(388, 326);
        this.Controls.Add(this.ExitButton);
        this.Controls.Add(this.ContinueButton);
        this.Controls.Add(this.IntegrityWarningMessageLabel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = ResourceStrings.GetString(106340);
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = ResourceStrings.GetString(106340);
        this.ResumeLayout(false);

    }
}

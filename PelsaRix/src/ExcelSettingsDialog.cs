using System;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Form to get the Excel settings that are turned off during a comparison.
/// </summary>
internal class ExcelSettingsDialog : Form
{
  /// <summary>
  /// Design variable.
  /// </summary>
  private IContainer components;

  /// <summary>
  /// Label to provide instructions to the user.
  /// </summary>
  private Label instructionsLabel;

  /// <summary>
  /// Form's specified user option check box.
  /// </summary>
  private CheckBox optionOneCheckBox;

  /// <summary>
  /// Form's specified user option check box.
  /// </summary>
  private CheckBox optionTwoCheckBox;

  /// <summary>
  /// Form's specified user option check box.
  /// </summary>
  private CheckBox optionThreeCheckBox;

  /// <summary>
  /// Form's specified user option check box.
  /// </summary>
  private CheckBox optionFourCheckBox;

  /// <summary>
  /// Reset to defaults button.
  /// </summary>
  private Button defaultsButton;

  /// <summary>
  /// OK button.
  /// </summary>
  private Button okButton;

  /// <summary>
  /// Cancel button.
  /// </summary>
  private Button cancelButton;

  /// <summary>
  /// Help button.
  /// </summary>
  private Button helpButton;

  /// <summary>
  /// Gets a value indicating whether the specified user option was enabled.
  /// </summary>
  public bool TurnOffScreenUpdating { get { return optionOneCheckBox.Checked; } }

  /// <summary>
  /// Gets a value indicating whether the specified user option was enabled.
  /// </summary>
  public bool TurnOffEvents { get { return optionTwoCheckBox.Checked; } }

  /// <summary>
  /// Gets a value indicating whether the specified user option was enabled.
  /// </summary>
  public bool TurnOffAutoCalc { get { return optionThreeCheckBox.Checked; } }

  /// <summary>
  /// Gets a value indicating whether the specified user option was enabled.
  /// </summary>
  public bool TurnOffUpdateLinks { get { return optionFourCheckBox.Checked; } }

  /// <summary>
  /// Constructor.
  /// </summary>
  /// <param name="turnOffScreenUpdating">
  /// The initial state of "turn off screen updating".
  /// </param>
  /// <param name="turnOffEvents">
  /// The initial state of "turn off events".
  /// </param>
  /// <param name="turnOffAutoCalc">
  /// The initial state of "turn off automatic calculation".
  /// </param>
  /// <param name="turnOffUpdateLinks">
  /// The initial state of "turn off link updates".
  /// </param>
  public ExcelSettingsDialog(bool turnOffScreenUpdating, bool turnOffEvents, bool turnOffAutoCalc, bool turnOffUpdateLinks)
  {
    InitializeComponent();
    optionOneCheckBox.Checked = turnOffScreenUpdating;
    optionTwoCheckBox.Checked = turnOffEvents;
    optionThreeCheckBox.Checked = turnOffAutoCalc;
    optionFourCheckBox.Checked = turnOffUpdateLinks;
  }

  /// <summary>
  /// Handle the Click event on the Default button.
  /// </summary>
  /// <param name="sender">
  /// Who called the event.
  /// </param>
  /// <param name="e">
  /// Event arguments.
  /// </param>
  private void OnDefaultsClick(object sender, EventArgs e)
  {
    // Restore the default options
    optionOneCheckBox.Checked = false;
    optionTwoCheckBox.Checked = true;
    optionThreeCheckBox.Checked = true;
    optionFourCheckBox.Checked = true;
  }

  /// <summary>
  /// Handle the Click event on the Help button.
  /// </summary>
  /// <param name="sender">
  /// Who called the event.
  /// </param>
  /// <param name="e">
  /// Event arguments.
  /// </param>
  private void OnHelpClick(object sender, EventArgs e)
  {
    // Service the request
    try
    {
      string helpFile = AppHelpers.GetHelpFilePath();
      if (helpFile != ResourceStrings.GetString(12988)) { Help.ShowHelp(this, helpFile, HelpNavigator.KeywordIndex, ResourceStrings.GetString(37937)); }
      else { AppHelpers.OpenAddress(ResourceStrings.GetString(37944)); }
    }
    catch { MessageBox.Show(ResourceStrings.GetString(37964)); }
  }

  /// <summary>
  /// Handle the Dispose event.
  /// </summary>
  /// <param name="disposing">
  /// Indicates that managed resources should be disposed.
  /// </param>
  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null) { components.Dispose(); }
    base.Dispose(disposing);
  }

  /// <summary>
  /// Initialize this form's design-time controls and variables.
  /// </summary>
  private void InitializeComponent()
  {
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExcelSettingsDialog));
    instructionsLabel = new System.Windows.Forms.Label();
    optionOneCheckBox = new System.Windows.Forms.CheckBox();
    optionTwoCheckBox = new System.Windows.Forms.CheckBox();
    optionThreeCheckBox = new System.Windows.Forms.CheckBox();
    optionFourCheckBox = new System.Windows.Forms.CheckBox();
    defaultsButton = new System.Windows.Forms.Button();
    okButton = new System.Windows.Forms.Button();
    cancelButton = new System.Windows.Forms.Button();
    helpButton = new System.Windows.Forms.Button();
    this.SuspendLayout();

    instructionsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
    instructionsLabel.Location = new System.Drawing.Point(12, 9);
    instructionsLabel.Name = ResourceStrings.GetString(37997);
    instructionsLabel.Size = new System.Drawing.Size(499, 134);
    instructionsLabel.TabIndex = 0;
    instructionsLabel.Text = resources.GetString(ResourceStrings.GetString(43922));
    optionOneCheckBox.AutoSize = true;
    optionOneCheckBox.Location = new System.Drawing.Point(12, 152);
    optionOneCheckBox.Name = ResourceStrings.GetString(43906);
    optionOneCheckBox.Size = new System.Drawing.Size(148, 17);
    optionOneCheckBox.TabIndex = 1;
    optionOneCheckBox.Text = ResourceStrings.GetString(43953);
    optionOneCheckBox.UseVisualStyleBackColor = true;
    optionTwoCheckBox.AutoSize = true;
    optionTwoCheckBox.Location = new System.Drawing.Point(12, 181);
    optionTwoCheckBox.Name = ResourceStrings.GetString(43944);
    optionTwoCheckBox.Size = new System.Drawing.Size(137, 17);
    optionTwoCheckBox.TabIndex = 2;
    optionTwoCheckBox.Text = ResourceStrings.GetString(43993);
    optionTwoCheckBox.UseVisualStyleBackColor = true;
    optionThreeCheckBox.AutoSize = true;
    optionThreeCheckBox.Location = new System.Drawing.Point(12, 210);
    optionThreeCheckBox.Name = ResourceStrings.GetString(44018);
    optionThreeCheckBox.Size = new System.Drawing.Size(170, 17);
    optionThreeCheckBox.TabIndex = 3;
    optionThreeCheckBox.Text = ResourceStrings.GetString(44007);
    optionThreeCheckBox.UseVisualStyleBackColor = true;
    optionFourCheckBox.AutoSize = true;
    optionFourCheckBox.Location = new System.Drawing.Point(12, 239);
    optionFourCheckBox.Name = ResourceStrings.GetString(43800);
    optionFourCheckBox.Size = new System.Drawing.Size(168, 17);
    optionFourCheckBox.TabIndex = 4;
    optionFourCheckBox.Text = ResourceStrings.GetString(43786);
    optionFourCheckBox.UseVisualStyleBackColor = true;
    defaultsButton.Location = new System.Drawing.Point(12, 310);
    defaultsButton.Name = ResourceStrings.GetString(43821);
    defaultsButton.Size = new System.Drawing.Size(113, 23);
    defaultsButton.TabIndex = 5;
    defaultsButton.Text = ResourceStrings.GetString(43857);
    defaultsButton.UseVisualStyleBackColor = true;
    defaultsButton.Click += new System.EventHandler(OnDefaultsClick);
    okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
    okButton.Location = new System.Drawing.Point(180, 310);
    okButton.Name = ResourceStrings.GetString(43854);
    okButton.Size = new System.Drawing.Size(75, 23);
    okButton.TabIndex = 6;
    okButton.Text = ResourceStrings.GetString(43893);
    okButton.UseVisualStyleBackColor = true;
    cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    cancelButton.Location = new System.Drawing.Point(261, 310);
    cancelButton.Name = ResourceStrings.GetString(43890);
    cancelButton.Size = new System.Drawing.Size(75, 23);
    cancelButton.TabIndex = 7;
    cancelButton.Text = ResourceStrings.GetString(43877);
    cancelButton.UseVisualStyleBackColor = true;
    helpButton.Location = new System.Drawing.Point(436, 310);
    helpButton.Name = ResourceStrings.GetString(43886);
    helpButton.Size = new System.Drawing.Size(75, 23);
    helpButton.TabIndex = 8;
    helpButton.Text = ResourceStrings.GetString(43667);
    helpButton.UseVisualStyleBackColor = true;
    helpButton.Click += new System.EventHandler(OnHelpClick);

    this.AcceptButton = okButton;
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.CancelButton = cancelButton;
    this.ClientSize = new System.Drawing.Size(523, 347);
    this.Controls.Add(helpButton);
    this.Controls.Add(cancelButton);
    this.Controls.Add(okButton);
    this.Controls.Add(defaultsButton);
    this.Controls.Add(optionFourCheckBox);
    this.Controls.Add(optionThreeCheckBox);
    this.Controls.Add(optionTwoCheckBox);
    this.Controls.Add(optionOneCheckBox);
    this.Controls.Add(instructionsLabel);
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
    this.Icon = ((System.Drawing.Icon)(resources.GetObject(ResourceStrings.GetString(43677))));
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = ResourceStrings.GetString(43650);
    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
    this.Text = ResourceStrings.GetString(43698);
    this.ResumeLayout(false);
    this.PerformLayout();
  }
}

/*
 * Shows the product name and version, a trial or status message with a clickable link, a read-only
 * hashed signature and a box for a key, then registers the typed key. The constructor reads the
 * trial state once, and the text and button steps branch on it. Register sends keys accepted by
 * LicenseRegistry.ValidateKey through an online check that may fall back to a proxy, and validates
 * and saves other keys locally through LicenseChecker. On success DialogResult becomes OK, which
 * closes the form when it is shown modally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JaldaRel {
	internal class AboutForm : Form {
		private Button registerButton;
		private Button cancelButton;
		private Label productLabel;
		private Label versionLabel;
		private Label infoLabel;
		private System.ComponentModel.Container components = null;
		private Label signatureLabel;
		private Label keyLabel;
		private TextBox signatureTextBox;
		private TextBox keyTextBox;
		private LinkLabel infoLinkLabel;
		private PictureBox logoPictureBox;
		private bool trialValid;

		public AboutForm() {
			this.InitializeComponent();
			this.productLabel.Text = System.Windows.Forms.Application.CompanyName + ResourceStrings.GetString(26151) + System.Windows.Forms.Application.ProductName;
			this.versionLabel.Text = ResourceStrings.GetString(26149) + System.Windows.Forms.Application.ProductVersion;
			// Read before SetInfoText and UpdateButtons, which branch on it. SetLinkData comes
			// after SetInfoText because assigning LinkArea replaces the link collection.
			this.trialValid = TrialManager.IsTrialValid();
			this.SetInfoText();
			this.ShowSignature();
			this.UpdateButtons();
			this.SetLinkData();
		}

		/// <summary>
		/// Any failure, such as a missing first link, is swallowed and leaves the link without
		/// data.
		/// </summary>
		private void SetLinkData() {
			try {
				this.infoLinkLabel.Links[0].LinkData = ResourceStrings.GetString(26156);
			} catch(Exception) {
			}
		}

		private void ShowSignature() {
			try {
				string s1 = LicenseChecker.GetHashedSignature();
				this.signatureTextBox.Text = s1;
			} catch(Exception) {
			}
		}

		private void ClearLinkArea() {
			this.infoLinkLabel.LinkArea = new LinkArea(0, 0);
		}

		/// <summary>
		/// Links the first occurrence of a resource substring in the current text, so it must run
		/// after the text is set.
		/// </summary>
		private void SetLinkArea() {
			int i1 = this.infoLinkLabel.Text.IndexOf(ResourceStrings.GetString(26227));
			LinkArea linkArea1 = new LinkArea(i1, ResourceStrings.GetString(26227).Length);
			this.infoLinkLabel.LinkArea = linkArea1;
		}

		/// <summary>
		/// Any exception while building the text or its link replaces both with a fixed message and
		/// no link.
		/// </summary>
		private void SetInfoText() {
			try {
				string s1 = null;
				if(this.trialValid) {
					s1 = MessageTemplates.BuildPurchaseText();
				} else {
					s1 = MessageTemplates.BuildStatusText();
				}

				s1 += MessageTemplates.BuildSupportText();
				this.infoLinkLabel.Text = s1;
				this.SetLinkArea();
			} catch(Exception) {
				this.infoLinkLabel.Text = ResourceStrings.GetString(26010);
				this.ClearLinkArea();
			}
		}

		private void UpdateButtons() {
			if(this.trialValid) {
				this.cancelButton.Enabled = false;
			}
		}

		protected override void Dispose(bool z) {
			if(z && this.components != null) {
				this.components.Dispose();
			}

			base.Dispose(z);
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager componentResourceManager1 = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
			this.registerButton = new Button();
			this.cancelButton = new Button();
			this.productLabel = new Label();
			this.versionLabel = new Label();
			this.infoLabel = new Label();
			this.signatureLabel = new Label();
			this.signatureTextBox = new TextBox();
			this.keyLabel = new Label();
			this.keyTextBox = new TextBox();
			this.infoLinkLabel = new LinkLabel();
			this.logoPictureBox = new PictureBox();
			((System.ComponentModel.ISupportInitialize)this.logoPictureBox).BeginInit();
			this.SuspendLayout();
			this.registerButton.Location = new Point(109, 493);
			this.registerButton.Name = ResourceStrings.GetString(26068);
			this.registerButton.Size = new Size(104, 23);
			this.registerButton.TabIndex = 8;
			this.registerButton.Text = ResourceStrings.GetString(26050);
			this.registerButton.Click += new EventHandler(this.RegisterButton_Click);
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(229, 493);
			this.cancelButton.Name = ResourceStrings.GetString(26100);
			this.cancelButton.Size = new Size(104, 23);
			this.cancelButton.TabIndex = 9;
			this.cancelButton.Text = ResourceStrings.GetString(26080);
			this.productLabel.Location = new Point(16, 16);
			this.productLabel.Name = ResourceStrings.GetString(25872);
			this.productLabel.Size = new Size(308, 23);
			this.productLabel.TabIndex = 0;
			this.productLabel.Text = ResourceStrings.GetString(25858);
			this.versionLabel.Location = new Point(16, 48);
			this.versionLabel.Name = ResourceStrings.GetString(25915);
			this.versionLabel.Size = new Size(308, 23);
			this.versionLabel.TabIndex = 1;
			this.versionLabel.Text = ResourceStrings.GetString(25889);
			this.infoLabel.Location = new Point(16, 80);
			this.infoLabel.Name = ResourceStrings.GetString(25937);
			this.infoLabel.Size = new Size(308, 23);
			this.infoLabel.TabIndex = 2;
			this.infoLabel.Text = ResourceStrings.GetString(25925);
			this.signatureLabel.Location = new Point(16, 397);
			this.signatureLabel.Name = ResourceStrings.GetString(25961);
			this.signatureLabel.Size = new Size(136, 23);
			this.signatureLabel.TabIndex = 4;
			this.signatureLabel.Text = ResourceStrings.GetString(25746);
			this.signatureTextBox.Location = new Point(184, 397);
			this.signatureTextBox.Name = ResourceStrings.GetString(25731);
			this.signatureTextBox.ReadOnly = true;
			this.signatureTextBox.Size = new Size(168, 20);
			this.signatureTextBox.TabIndex = 5;
			this.keyLabel.Location = new Point(16, 429);
			this.keyLabel.Name = ResourceStrings.GetString(25781);
			this.keyLabel.Size = new Size(136, 23);
			this.keyLabel.TabIndex = 6;
			this.keyLabel.Text = ResourceStrings.GetString(25790);
			this.keyTextBox.Location = new Point(184, 429);
			this.keyTextBox.Name = ResourceStrings.GetString(25771);
			this.keyTextBox.Size = new Size(168, 20);
			this.keyTextBox.TabIndex = 7;
			this.infoLinkLabel.Location = new Point(16, 120);
			this.infoLinkLabel.Name = ResourceStrings.GetString(25817);
			this.infoLinkLabel.Size = new Size(410, 263);
			this.infoLinkLabel.TabIndex = 3;
			this.infoLinkLabel.TabStop = true;
			this.infoLinkLabel.Text = ResourceStrings.GetString(25817);
			this.infoLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.InfoLinkLabel_LinkClicked);
			this.logoPictureBox.Image = (Image)componentResourceManager1.GetObject(ResourceStrings.GetString(25801));
			this.logoPictureBox.Location = new Point(330, 12);
			this.logoPictureBox.Name = ResourceStrings.GetString(25831);
			this.logoPictureBox.Size = new Size(101, 99);
			this.logoPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
			this.logoPictureBox.TabIndex = 10;
			this.logoPictureBox.TabStop = false;
			this.AcceptButton = this.registerButton;
			this.AutoScaleBaseSize = new Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(442, 530);
			this.Controls.Add(this.logoPictureBox);
			this.Controls.Add(this.infoLinkLabel);
			this.Controls.Add(this.keyTextBox);
			this.Controls.Add(this.signatureTextBox);
			this.Controls.Add(this.keyLabel);
			this.Controls.Add(this.signatureLabel);
			this.Controls.Add(this.infoLabel);
			this.Controls.Add(this.versionLabel);
			this.Controls.Add(this.productLabel);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.registerButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = (Icon)componentResourceManager1.GetObject(ResourceStrings.GetString(25835));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = ResourceStrings.GetString(25616);
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = ResourceStrings.GetString(25603);
			((System.ComponentModel.ISupportInitialize)this.logoPictureBox).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// On the activation dialog, Yes passes false to SaveKey, No passes true, and any other
		/// result returns before any network call. After TryRegister, z3 set means the attempt
		/// ended with no verdict, and z1 means the server accepted the key.
		/// </summary>
		private void RegisterOnline(string s) {
			bool z2 = false;
			switch(LicenseChecker.ShowActivationDialog()) {
			case DialogResult.Yes:
				z2 = false;
				break;
			case DialogResult.No:
				z2 = true;
				break;
			default:
				return;
			}

			string s1 = string.Format(ResourceStrings.GetString(25650), LicenseRegistry.GetTimeoutText());
			AppHelpers.ShowInfoDialog(s1);
			bool z3 = false;
			bool z1 = LicenseRegistry.GetInstance().TryRegister(s, out z3);
			if(!z3) {
				if(z1) {
					string s3 = LicenseChecker.BuildActivationRequest();
					if(LicenseChecker.SaveKey(s3, z2)) {
						MessageBox.Show(ResourceStrings.GetString(31698) + System.Windows.Forms.Application.ProductName + ResourceStrings.GetString(31690), ResourceStrings.GetString(31688), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						this.DialogResult = DialogResult.OK;
					} else {
						string s5 = MessageTemplates.BuildFooterText();
						AppHelpers.ShowWarning(s5);
						// Must come before ClearSaved, since SubmitKey reuses the proxy settings
						// TryRegister may have stored.
						LicenseRegistry.GetInstance().SubmitKey(s);
					}
				} else {
					string s2 = MessageTemplates.FormatTitle();
					AppHelpers.ShowWarning(s2);
				}
			} else {
				string s4 = MessageTemplates.BuildNoticeText();
				AppHelpers.ShowWarning(s4);
			}

			// Reached on every path past the dialog, and drops the proxy credentials kept in
			// static fields.
			LicenseRegistry.GetInstance().ClearSaved();
		}

		/// <summary>
		/// Keys with the rejected prefix stop first, keys in the online format never reach the
		/// local validator, and all other keys are checked locally. A valid local key first tries
		/// SaveMachineKey; if that fails, the activation dialog picks the SaveKey flag as in
		/// RegisterOnline.
		/// </summary>
		private void RegisterButton_Click(object sender, EventArgs args) {
			string s1 = this.keyTextBox.Text;
			s1 = s1.Trim();
			bool z1 = false;
			DateTime dateTime1;
			string s2 = ResourceStrings.GetString(31728);
			if(LicenseChecker.IsPrefixed(s1)) {
				AppHelpers.ShowWarning(s2);
				return;
			} else if(LicenseRegistry.ValidateKey(s1)) {
				this.RegisterOnline(s1);
				return;
			} else {
				if(LicenseChecker.ValidateKey(s1, out z1, out dateTime1)) {
					if(LicenseChecker.SaveMachineKey(s1)) {
						MessageBox.Show(ResourceStrings.GetString(31489) + System.Windows.Forms.Application.ProductName + ResourceStrings.GetString(31545), ResourceStrings.GetString(31527), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						this.DialogResult = DialogResult.OK;
						return;
					} else {
						bool z2 = false;
						switch(LicenseChecker.ShowActivationDialog()) {
						case DialogResult.Yes:
							z2 = false;
							break;
						case DialogResult.No:
							z2 = true;
							break;
						default:
							return;
						}

						if(LicenseChecker.SaveKey(s1, z2)) {
							MessageBox.Show(ResourceStrings.GetString(31489) + System.Windows.Forms.Application.ProductName + ResourceStrings.GetString(31545), ResourceStrings.GetString(31527), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							this.DialogResult = DialogResult.OK;
						} else {
							string s3 = MessageTemplates.BuildFooterText();
							AppHelpers.ShowWarning(s3);
						}
					}
				} else {
					AppHelpers.ShowWarning(s2);
				}

				return;
			}
		}

		/// <summary>
		/// Only link data that is a string starting with a resource prefix is opened; any other
		/// link is just marked visited.
		/// </summary>
		private void InfoLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs args) {
			this.infoLinkLabel.Links[this.infoLinkLabel.Links.IndexOf(args.Link)].Visited = true;
			string s1 = args.Link.LinkData as string;
			if(s1 != null && s1.StartsWith(ResourceStrings.GetString(31535))) {
				AppHelpers.OpenAddress(s1);
			}
		}
	}
}

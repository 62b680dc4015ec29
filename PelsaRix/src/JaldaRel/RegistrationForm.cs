/*
 * Collects an address (Url), user name, password and license key in Create or Edit mode; the mode
 * only changes the title and one piece of the intro text. The public properties return trimmed
 * field text, which callers read after ShowDialog returns OK. OK is set only once the address and
 * credential checks pass.
 */
using System;

namespace JaldaRel {
	internal class RegistrationForm : System.Windows.Forms.Form {
		private DialogMode mode;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label introLabel;
		private System.Windows.Forms.Label urlLabel;
		private System.Windows.Forms.TextBox urlTextBox;
		private System.Windows.Forms.Label userNameLabel;
		private System.Windows.Forms.TextBox userNameTextBox;
		private System.Windows.Forms.Label passwordLabel;
		private System.Windows.Forms.TextBox passwordTextBox;
		private System.Windows.Forms.CheckBox showPasswordCheckBox;
		private System.Windows.Forms.Label licenseKeyLabel;
		private System.Windows.Forms.TextBox licenseKeyTextBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		public string Url {
			get {
				return this.urlTextBox.Text.Trim();
			}
		}

		public string UserName {
			get {
				return this.userNameTextBox.Text.Trim();
			}
		}

		public string Password {
			get {
				return this.passwordTextBox.Text.Trim();
			}
		}

		public string LicenseKey {
			get {
				return this.licenseKeyTextBox.Text.Trim();
			}
		}

		public RegistrationForm(DialogMode o) {
			this.mode = o;
			this.InitializeComponent();
			this.UpdateTexts();
		}

		private void UpdateTexts() {
			string s1 = null;
			if(this.mode == DialogMode.Create) {
				this.Text = ResourceStrings.GetString(27726);
				s1 = ResourceStrings.GetString(25502);
			} else {
				this.Text = ResourceStrings.GetString(25512);
				s1 = ResourceStrings.GetString(25599);
			}

			System.Text.StringBuilder stringBuilder1 = new System.Text.StringBuilder();
			stringBuilder1.Append(ResourceStrings.GetString(25359));
			stringBuilder1.Append(s1);
			stringBuilder1.Append(ResourceStrings.GetString(25463));
			stringBuilder1.Append(ResourceStrings.GetString(25332));
			stringBuilder1.Append(ResourceStrings.GetString(25329));
			stringBuilder1.Append(ResourceStrings.GetString(25332));
			stringBuilder1.Append(ResourceStrings.GetString(25023));
			this.introLabel.Text = stringBuilder1.ToString();
		}

		/// <summary>
		/// The password is masked unless the box is checked; masking is on at start.
		/// </summary>
		private void ShowPasswordCheckBox_CheckedChanged(object sender, EventArgs args) {
			if(this.showPasswordCheckBox.Checked) {
				this.passwordTextBox.UseSystemPasswordChar = false;
			} else {
				this.passwordTextBox.UseSystemPasswordChar = true;
			}
		}

		/// <summary>
		/// The address must parse as an absolute URI with a valid scheme name, so an empty or
		/// relative address fails. A parse failure shows one of two warnings, depending on whether
		/// the text starts with a resource prefix. With an empty user name, the password and key
		/// must also be empty, so credentials never come without a name.
		/// </summary>
		private void OkButton_Click(object sender, EventArgs args) {
			string s1 = this.Url;
			string s2 = this.UserName;
			string s3 = this.Password;
			string s4 = this.LicenseKey;

			try {
				Uri uri1 = new Uri(s1);
				if(!Uri.CheckSchemeName(uri1.Scheme)) {
					AppHelpers.ShowWarning(ResourceStrings.GetString(25034));
					return;
				}
			} catch(Exception) {
				if(!s1.StartsWith(ResourceStrings.GetString(24857))) {
					AppHelpers.ShowWarning(ResourceStrings.GetString(25034));
				} else {
					AppHelpers.ShowWarning(ResourceStrings.GetString(24833));
				}

				return;
			}

			if(s2.Length < 1) {
				if(s3.Length > 0) {
					AppHelpers.ShowWarning(ResourceStrings.GetString(24871));
					return;
				}

				if(s4.Length > 0) {
					AppHelpers.ShowWarning(ResourceStrings.GetString(24898));
					return;
				}
			}

			// Setting DialogResult closes the modal form; Cancel closes it through its button's
			// DialogResult.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		protected override void Dispose(bool z) {
			if(z && this.components != null) {
				this.components.Dispose();
			}

			base.Dispose(z);
		}

		private void InitializeComponent() {
			this.introLabel = new System.Windows.Forms.Label();
			this.urlLabel = new System.Windows.Forms.Label();
			this.urlTextBox = new System.Windows.Forms.TextBox();
			this.userNameLabel = new System.Windows.Forms.Label();
			this.userNameTextBox = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.showPasswordCheckBox = new System.Windows.Forms.CheckBox();
			this.licenseKeyLabel = new System.Windows.Forms.Label();
			this.licenseKeyTextBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.introLabel.Location = new System.Drawing.Point(16, 14);
			this.introLabel.Name = ResourceStrings.GetString(24943);
			this.introLabel.Size = new System.Drawing.Size(480, 170);
			this.introLabel.TabIndex = 0;
			this.introLabel.Text = ResourceStrings.GetString(24724);
			this.urlLabel.AutoSize = true;
			this.urlLabel.Location = new System.Drawing.Point(18, 222);
			this.urlLabel.Name = ResourceStrings.GetString(24809);
			this.urlLabel.Size = new System.Drawing.Size(48, 13);
			this.urlLabel.TabIndex = 1;
			this.urlLabel.Text = ResourceStrings.GetString(24594);
			this.urlTextBox.Location = new System.Drawing.Point(97, 218);
			this.urlTextBox.Name = ResourceStrings.GetString(24601);
			this.urlTextBox.Size = new System.Drawing.Size(229, 20);
			this.urlTextBox.TabIndex = 2;
			this.userNameLabel.AutoSize = true;
			this.userNameLabel.Location = new System.Drawing.Point(18, 255);
			this.userNameLabel.Name = ResourceStrings.GetString(24591);
			this.userNameLabel.Size = new System.Drawing.Size(58, 13);
			this.userNameLabel.TabIndex = 3;
			this.userNameLabel.Text = ResourceStrings.GetString(24584);
			this.userNameTextBox.Location = new System.Drawing.Point(97, 251);
			this.userNameTextBox.Name = ResourceStrings.GetString(24638);
			this.userNameTextBox.Size = new System.Drawing.Size(229, 20);
			this.userNameTextBox.TabIndex = 4;
			this.passwordLabel.AutoSize = true;
			this.passwordLabel.Location = new System.Drawing.Point(18, 288);
			this.passwordLabel.Name = ResourceStrings.GetString(24611);
			this.passwordLabel.Size = new System.Drawing.Size(56, 13);
			this.passwordLabel.TabIndex = 5;
			this.passwordLabel.Text = ResourceStrings.GetString(24620);
			this.passwordTextBox.Location = new System.Drawing.Point(97, 284);
			this.passwordTextBox.Name = ResourceStrings.GetString(24658);
			this.passwordTextBox.Size = new System.Drawing.Size(229, 20);
			this.passwordTextBox.TabIndex = 6;
			this.passwordTextBox.UseSystemPasswordChar = true;
			this.showPasswordCheckBox.AutoSize = true;
			this.showPasswordCheckBox.Location = new System.Drawing.Point(352, 286);
			this.showPasswordCheckBox.Name = ResourceStrings.GetString(24647);
			this.showPasswordCheckBox.Size = new System.Drawing.Size(107, 17);
			this.showPasswordCheckBox.TabIndex = 7;
			this.showPasswordCheckBox.Text = ResourceStrings.GetString(24691);
			this.showPasswordCheckBox.UseVisualStyleBackColor = true;
			this.showPasswordCheckBox.CheckedChanged += new EventHandler(this.ShowPasswordCheckBox_CheckedChanged);
			this.licenseKeyLabel.AutoSize = true;
			this.licenseKeyLabel.Location = new System.Drawing.Point(18, 321);
			this.licenseKeyLabel.Name = ResourceStrings.GetString(24675);
			this.licenseKeyLabel.Size = new System.Drawing.Size(46, 13);
			this.licenseKeyLabel.TabIndex = 8;
			this.licenseKeyLabel.Text = ResourceStrings.GetString(24684);
			this.licenseKeyTextBox.Location = new System.Drawing.Point(97, 317);
			this.licenseKeyTextBox.Name = ResourceStrings.GetString(26516);
			this.licenseKeyTextBox.Size = new System.Drawing.Size(229, 20);
			this.licenseKeyTextBox.TabIndex = 9;
			this.okButton.Location = new System.Drawing.Point(173, 377);
			this.okButton.Name = ResourceStrings.GetString(26523);
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 10;
			this.okButton.Text = ResourceStrings.GetString(26509);
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.OkButton_Click);
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(268, 377);
			this.cancelButton.Name = ResourceStrings.GetString(26549);
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 11;
			this.cancelButton.Text = ResourceStrings.GetString(26552);
			this.cancelButton.UseVisualStyleBackColor = true;
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(516, 412);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.licenseKeyTextBox);
			this.Controls.Add(this.licenseKeyLabel);
			this.Controls.Add(this.showPasswordCheckBox);
			this.Controls.Add(this.passwordTextBox);
			this.Controls.Add(this.passwordLabel);
			this.Controls.Add(this.userNameTextBox);
			this.Controls.Add(this.userNameLabel);
			this.Controls.Add(this.urlTextBox);
			this.Controls.Add(this.urlLabel);
			this.Controls.Add(this.introLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = ResourceStrings.GetString(26529);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = ResourceStrings.GetString(26591);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// LicenseRegistry opens the form with Create.
		/// </summary>
		public enum DialogMode {
			Create = 0,
			Edit = 1
		}
	}
}

/*
 * Three-choice dialog whose Yes, No and Cancel buttons close it with the matching DialogResult.
 * Enter picks Yes and Escape picks Cancel, and the message is joined from three resource strings.
 */
using System;

namespace JaldaRel {
	internal class ConfirmPromptForm : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Button yesButton;
		private System.Windows.Forms.Button noButton;
		private System.Windows.Forms.Button cancelButton;

		public ConfirmPromptForm() {
			this.InitializeComponent();
			this.SetMessageText();
		}

		private void SetMessageText() {
			string s1 = ResourceStrings.GetString(26607);
			s1 += ResourceStrings.GetString(26439);
			s1 += ResourceStrings.GetString(26436);
			this.messageLabel.Text = s1;
		}

		/// <summary>
		/// On Windows Vista or later, the No button is passed to NativeButtons.DisableButtonRedraw
		/// once the form loads.
		/// </summary>
		private void ConfirmPromptForm_Load(object sender, EventArgs args) {
			if(AppHelpers.IsWindowsVistaOrLater()) {
				NativeButtons.DisableButtonRedraw(this.noButton);
			}
		}

		protected override void Dispose(bool z) {
			if(z && this.components != null) {
				this.components.Dispose();
			}

			base.Dispose(z);
		}

		private void InitializeComponent() {
			this.messageLabel = new System.Windows.Forms.Label();
			this.yesButton = new System.Windows.Forms.Button();
			this.noButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.messageLabel.Location = new System.Drawing.Point(16, 16);
			this.messageLabel.Name = ResourceStrings.GetString(26296);
			this.messageLabel.Size = new System.Drawing.Size(378, 144);
			this.messageLabel.TabIndex = 0;
			this.messageLabel.Text = ResourceStrings.GetString(26287);
			this.yesButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.yesButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.yesButton.Location = new System.Drawing.Point(32, 196);
			this.yesButton.Name = ResourceStrings.GetString(26280);
			this.yesButton.Size = new System.Drawing.Size(104, 23);
			this.yesButton.TabIndex = 1;
			this.yesButton.Text = ResourceStrings.GetString(26331);
			this.yesButton.UseVisualStyleBackColor = true;
			this.noButton.DialogResult = System.Windows.Forms.DialogResult.No;
			this.noButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.noButton.Location = new System.Drawing.Point(150, 196);
			this.noButton.Name = ResourceStrings.GetString(26306);
			this.noButton.Size = new System.Drawing.Size(104, 23);
			this.noButton.TabIndex = 2;
			this.noButton.Text = ResourceStrings.GetString(26355);
			this.noButton.UseVisualStyleBackColor = true;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(268, 196);
			this.cancelButton.Name = ResourceStrings.GetString(26361);
			this.cancelButton.Size = new System.Drawing.Size(104, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = ResourceStrings.GetString(26348);
			this.cancelButton.UseVisualStyleBackColor = true;
			this.AcceptButton = this.yesButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(404, 239);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.noButton);
			this.Controls.Add(this.yesButton);
			this.Controls.Add(this.messageLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = ResourceStrings.GetString(26133);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = ResourceStrings.GetString(26112);
			this.Load += new EventHandler(this.ConfirmPromptForm_Load);
			this.ResumeLayout(false);
		}
	}
}

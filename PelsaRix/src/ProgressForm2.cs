using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Management;

#region class ProgressForm2
/// <summary>
/// This class is used to display the progress of a comparison,
/// and it allows the user to cancel at any time.
/// </summary>
class ProgressForm2 : Form
{
	//---------------------------------------------------------------------
	private volatile ComparisonJob job;
	private volatile bool aborted = false;
	private MethodInvoker completionCallback = null;
	private volatile bool cancelPending = false;
	private volatile bool completed = false;
	private bool handleCreated = false;
	private bool shown = false;

	//---------------------------------------------------------------------
	private System.ComponentModel.IContainer components = null;
	private Label label1;
	private ProgressBar progressBar1;
	private ProgressBar progressBar2;
	private Button btnCancel;
	private System.Windows.Forms.Timer timer1;

	//---------------------------------------------------------------------
	public ProgressForm2()
	{
		this.InitializeComponent();
		HandleCreated += StartProcessIfHandleCreated;
		StartTimer();
	}

	//---------------------------------------------------------------------
	public MethodInvoker CompletionCallback
	{
		set { completionCallback = value; }
	}

	//---------------------------------------------------------------------
	private void StartTimer()
	{
		timer1.Interval = 200;
		timer1.Enabled = true;
		timer1.Tick += AdvanceMarquee;
	}
	//---------------------------------------------------------------------
	private void AdvanceMarquee(object sender, EventArgs e)
	{
		// STYLE: this makes the progress bar go up by 20%,
		// but you can make the percent value larger or smaller:
		int temp = progressBar2.Value + 20;
		if (temp > progressBar2.Maximum)
		{
			temp = progressBar2.Minimum;
		}
		progressBar2.Value = temp;
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// Called after the form is created, but before it gets shown.
	/// </summary>
	private void StartProcessIfHandleCreated(object sender, EventArgs e)
	{
		handleCreated = true;
		if (handleCreated && shown && (completionCallback != null))
		{
			completionCallback();
			completionCallback = null;
		}
	}
	//---------------------------------------------------------------------
	/// <summary>
	/// Called when the form is shown, so that you're assured
	/// that the handle has finished creating.
	/// </summary>
	private void StartProcessIfShown(object sender, System.EventArgs e)
	{
		shown = true;
		if (handleCreated && shown && (completionCallback != null))
		{
			completionCallback();
			completionCallback = null;
		}
	}
	//---------------------------------------------------------------------
	/// <summary>
	/// Marks the work as finished and closes the form, unless it was
	/// already aborted.
	/// </summary>
	public void MarkWorkerDone()
	{
		lock (this)
		{
			completed = true;
			if (!aborted)
			{
				this.BeginInvoke((MethodInvoker) this.ImplTimeToQuit);
			}
		}
	}
	//---------------------------------------------------------------------
	/// <summary>
	/// This method is invoked when this form can quit because
	/// either an abort has occurred or the completion routine
	/// has finished.
	/// </summary>
	private void ImplTimeToQuit()
	{
		lock (this)
		{
			if (!aborted)
			{
				DialogResult = DialogResult.OK;
				aborted = true;
			}
		}
	}
	//---------------------------------------------------------------------
	/// <summary>
	/// This allows you to receive progress events from the job
	/// in order to update the progress bars displayed on this Form.
	/// </summary>
	public void UpdateProgress(string text, int rawPercent)
	{
		lock (this)
		{
			if (!aborted)
			{
				ProgressDelegate del = this.ImplProgressSetting;
				this.BeginInvoke(del, new object[] { text, rawPercent });
			}
		}
	}
	//---------------------------------------------------------------------
	/// <summary>
	/// This method is invoked by UpdateProgress,
	/// and it handles all the actual updating of this Form's UI from the
	/// UI thread.
	/// </summary>
	private void ImplProgressSetting(string text, int rawPercent)
	{
		lock (this)
		{
			if (aborted)
			{
				return;
			}
			label1.Text = text;
			if ((rawPercent >= 0) && (rawPercent <= 100))
			{
				progressBar1.Value = (progressBar1.Maximum * rawPercent) / 100;
			}
		}
	}
	//---------------------------------------------------------------------
	/// <summary>
	/// Registers the job that is updating the progress bars
	/// on this form, cancelling it if the user already asked to cancel.
	/// </summary>
	public void SetJob(ComparisonJob job)
	{
		lock (this)
		{
			this.job = job;
			if (cancelPending)
			{
				job.Cancel();
			}
		}
	}
	//---------------------------------------------------------------------
	private void ProgressForm2_FormClosing(object sender, FormClosingEventArgs e)
	{
		lock (this)
		{
			label1.Text = ResourceStrings.GetString(37144);
			if (job == null)
			{
				cancelPending = true;
			}
			else
			{
				job.Cancel();
			}
			if (!completed)
			{
				e.Cancel = true;
				return;
			}
			else
			{
				timer1.Enabled = false;
				aborted = true;
			}
		}
	}
	//---------------------------------------------------------------------
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	//---------------------------------------------------------------------
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.label1 = new Label();
		this.progressBar1 = new ProgressBar();
		this.progressBar2 = new ProgressBar();
		this.btnCancel = new Button();
		this.timer1 = new System.Windows.Forms.Timer(this.components);
		this.SuspendLayout();
		//
		// label1
		//
		this.label1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		this.label1.Location = new Point(12, 9);
		this.label1.Name = ResourceStrings.GetString(37158);
		this.label1.Size = new Size(310, 61);
		this.label1.TabIndex = 0;
		this.label1.Text = ResourceStrings.GetString(37163);
		//
		// progressBar1
		//
		this.progressBar1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		this.progressBar1.Location = new Point(12, 80);
		this.progressBar1.Name = ResourceStrings.GetString(37214);
		this.progressBar1.Size = new Size(310, 23);
		this.progressBar1.TabIndex = 1;
		//
		// progressBar2
		//
		this.progressBar2.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		this.progressBar2.Location = new Point(12, 120);
		this.progressBar2.Name = ResourceStrings.GetString(37198);
		this.progressBar2.Size = new Size(310, 23);
		this.progressBar2.Style = ProgressBarStyle.Marquee;
		this.progressBar2.TabIndex = 2;
		//
		// btnCancel
		//
		this.btnCancel.Anchor = AnchorStyles.Bottom;
		this.btnCancel.DialogResult = DialogResult.Cancel;
		this.btnCancel.Location = new Point(130, 158);
		this.btnCancel.Name = ResourceStrings.GetString(37241);
		this.btnCancel.Size = new Size(75, 23);
		this.btnCancel.TabIndex = 3;
		this.btnCancel.Text = ResourceStrings.GetString(37228);
		this.btnCancel.UseVisualStyleBackColor = true;
		//
		// ProgressForm2
		//
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.CancelButton = this.btnCancel;
		this.ClientSize = new Size(334, 184);
		this.Controls.Add(this.btnCancel);
		this.Controls.Add(this.progressBar2);
		this.Controls.Add(this.progressBar1);
		this.Controls.Add(this.label1);
		this.FormBorderStyle = FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = ResourceStrings.GetString(37013);
		this.StartPosition = FormStartPosition.CenterParent;
		this.Text = ResourceStrings.GetString(37016);
		this.FormClosing += new FormClosingEventHandler(this.ProgressForm2_FormClosing);
		this.Shown += new EventHandler(this.StartProcessIfShown);
		this.ResumeLayout(false);
	}
	//---------------------------------------------------------------------
	/// <summary>
	/// A wrapper for the ImplProgressSetting method, just so that it gets invoked
	/// in the main thread, rather than the caller's thread.
	/// </summary>
	private delegate void ProgressDelegate(string s, int i);
}
#endregion

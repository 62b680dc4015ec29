/*
 * Runs a comparison of two folders and shows its results in a list. The Compare button checks both
 * folders and the key column and key row boxes, then opens a modal ProgressForm2 whose completion
 * callback, StartWorker, copies the inputs into a ComparisonRequest and starts a new thread
 * running a ComparisonRun with that progress form. PostResults moves the results onto the UI
 * thread to fill the list and write a report file. The job and pf fields are shared between the UI
 * and worker threads. List rows must line up with comparisonItems, because double-clicking or
 * pressing Enter on a row compares that pair through the main form.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Threading;
using System.Diagnostics;
using System.Management;
using System.Windows.Forms;

#region class CompareForm
/// <summary>
/// This class represents the folder comparison window of the application.
/// </summary>
class CompareForm : Form
{
	//---------------------------------------------------------------------
	private const string CancelFolderComparisonMessage =
		"User cancelled folder comparison.";
	//---------------------------------------------------------------------
	private const string CancelComparisonOfWorkbooksMessage =
		"User cancelled comparison of a pair of Excel workbooks.";
	//---------------------------------------------------------------------
	private volatile ComparisonJob job = null;
	/// <summary>
	/// Volatile because the worker thread reads it in RunWorker while the UI thread creates it and
	/// later clears it; it is null outside a running comparison.
	/// </summary>
	private volatile ProgressForm2 pf = null;
	/// <summary>
	/// Holds one entry per result row, indexed like the list view, so a selected row index picks
	/// its pair; null until results arrive, and cleared at the start of each comparison.
	/// </summary>
	private List<FilePair> comparisonItems = null;
	/// <summary>
	/// Passed unchanged into each ComparisonRequest built by StartWorker.
	/// </summary>
	private List<string> optionLines = null;
	private List<string> secondSideOptionLines = null;
	private ComparisonForm.SummaryFlags options;
	/// <summary>
	/// Shown by DoCompareImpl when a job reports cancellation; CompareFolders and
	/// CompareSelectedPair each set it before starting, so the text fits the action that ran.
	/// </summary>
	private string cancelMessage;
	/// <summary>
	/// Receives single-pair comparisons from CompareWorkbooks and ComparePair.
	/// </summary>
	private ComparisonForm mainForm = null;

	//---------------------------------------------------------------------
	private System.ComponentModel.IContainer components = null;
	private TextBox txtLeftFolder;
	private TextBox txtRightFolder;
	private Button btnBrowseLeftFolder;
	private Button btnBrowseRightFolder;
	private Button btnCompare;
	private Label lblLeftFolder;
	private Label lblRightFolder;
	/// <summary>
	/// MultiSelect is turned off for this list, so CompareSelectedPair sees at most one selected
	/// row.
	/// </summary>
	private ListView lvList;
	private ColumnHeader colMessage;
	private Label lblKeyColumns;
	private TextBox txtKeyColumns;
	private Label lblKeyRows;
	private TextBox txtKeyRows;
	private Label lblIntro;
	private ToolTip toolTip;
	private Button btnUserGuide;

	//---------------------------------------------------------------------
	public CompareForm(
		List<string> optionLines,
		List<string> secondSideOptionLines,
		ComparisonForm.SummaryFlags options,
		ComparisonForm mainForm)
	{
		this.optionLines = optionLines;
		this.secondSideOptionLines = secondSideOptionLines;
		this.options = options;
		this.cancelMessage = ResourceStrings.GetString(40414);
		this.mainForm = mainForm;
		InitializeComponent();
		// Must come after InitializeComponent, because it writes into the text boxes that
		// InitializeComponent creates.
		FillControlsFromStorage();
	}
	//---------------------------------------------------------------------
	public void PostResults(
		List<string> messages,
		List<FilePair> comparisonItems,
		List<RowHighlight> highlights)
	{
		ResultsDelegate d = new ResultsDelegate
			(FolderComparisonFinishedImpl);
		// BeginInvoke queues the call on the form's UI thread and returns at once, so a caller on
		// the worker thread neither waits nor touches the controls itself.
		this.BeginInvoke(d, new object[] { messages, comparisonItems, highlights });
	}
	//---------------------------------------------------------------------
	private void FolderComparisonFinishedImpl(
		List<string> messages,
		List<FilePair> comparisonItems,
		List<RowHighlight> highlights)
	{
		StreamWriter sw = null;
		try
		{
			// The report goes to a fixed file name in the application data folder, and that folder
			// is created here if it is missing.
			string storageFolder = AppHelpers.BuildDataFolderPath();
			String fileName =
				storageFolder + ResourceStrings.GetString(40444);
			DirectoryInfo di = new DirectoryInfo(storageFolder);
			if (di.Exists == false)
			{
				di.Create();
			}
			sw = AppHelpers.CreateFileWriter(fileName);
			string left = txtLeftFolder.Text.Trim();
			string right = txtRightFolder.Text.Trim();
			// The header holds both folder paths, a blank line, the run time formatted with a
			// resource format string and another blank line; after it each message goes to the
			// list and the file in the same order.
			sw.WriteLine(ResourceStrings.GetString(40211) +
				left + ResourceStrings.GetString(40207) + right);
			sw.WriteLine();
			string s = ResourceStrings.GetString(40201) +
				DateTime.Now.ToString(ResourceStrings.GetString(40253)) +
				ResourceStrings.GetString(40251);
			sw.WriteLine(s);
			sw.WriteLine();
			// Kept so that CompareSelectedPair can map a selected row back to its file pair.
			this.comparisonItems = comparisonItems;
			ListView.ListViewItemCollection items = this.lvList.Items;
			// BeginUpdate stops redrawing while many rows are added; EndUpdate below repaints
			// once.
			this.lvList.BeginUpdate();
			foreach (string m in messages)
			{
				items.Add(m);
				sw.WriteLine(m);
			}
			// Each RowIndex addresses a row just added from messages, since CompareFolders cleared
			// the list; a new Font keeps the row's style and adds bold and underline.
			foreach (RowHighlight cm in highlights)
			{
				ListViewItem lvi = items[cm.RowIndex];
				lvi.ForeColor = cm.HighlightColor;
				lvi.Font = new Font(lvi.Font,
					lvi.Font.Style | FontStyle.Bold | FontStyle.Underline);
			}
			// Widens the single column to fit its longest message.
			this.lvList.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
			this.lvList.EndUpdate();
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message);
		}
		finally
		{
			// The writer is flushed and closed even when filling the list throws, so the report
			// file is not left open.
			if (sw != null)
			{
				sw.Flush();
				sw.Close();
				sw = null;
			}
		}
	}
	//---------------------------------------------------------------------
	private void CompareFolders(object sender, EventArgs e)
	{
		try
		{
			cancelMessage = ResourceStrings.GetString(40286);
			comparisonItems = null;
			// Old results are removed before validation, so a failed check leaves an empty list
			// rather than stale rows.
			this.lvList.Items.Clear();
			// Each check shows its own message box when it fails, so this method only returns.
			if (CheckValidFolders() == false ||
				CheckValidKeys() == false)
			{
				return;
			}
			DoCompare();
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message);
		}
	}
	//---------------------------------------------------------------------
	private void CompareWorkbooks(string leftPath, string rightPath)
	{
		CacheFolders.CollectGarbage();
		int[] keyColumns;
		int[] keyRows;
		// Keys are parsed again from the text boxes at the moment of the request, so edits made
		// since the folder comparison apply to this pair; a parse error has already been shown.
		if (ParseKeyLists(out keyColumns, out keyRows) == false)
		{
			return;
		}
		mainForm.CompareFiles
			(leftPath, rightPath, keyColumns, keyRows);
	}
	//---------------------------------------------------------------------
	/// <summary>
	/// Compares one pair of the folder comparison; called on the worker thread.
	/// </summary>
	public int ComparePair(string leftPath, string rightPath, int[] keyColumns, int[] keyRows)
	{
		// Forwards unchanged to the main form and returns its integer result.
		return mainForm.ComparePair(leftPath, rightPath, keyColumns, keyRows);
	}
	//---------------------------------------------------------------------
	private void DoCompare()
	{
		CacheFolders.CollectGarbage();
		// StartWorker is not called here; it is handed to the progress form, which runs it once
		// its window is both created and shown.
		DoCompareImpl(new MethodInvoker(StartWorker));
	}
	//---------------------------------------------------------------------
	/// <summary>
	/// This method is supposed to be run in the main UI thread.
	/// </summary>
	public void StartWorker()
	{
		// Reading the controls here, on the UI thread, lets the worker work only from the request;
		// key column text is upper-cased, so "a" is sent as "A".
		string left = txtLeftFolder.Text.Trim();
		string right = txtRightFolder.Text.Trim();
		string keyColumnText = txtKeyColumns.Text.ToUpper().Trim();
		string keyRowText = txtKeyRows.Text.Trim();
		ComparisonRequest request = new ComparisonRequest(left, right, keyColumnText, keyRowText,
			optionLines, options);
		// Each run gets its own new thread, started with the request as its argument.
		Thread t = new Thread(new ParameterizedThreadStart(RunWorker));
		t.Start(request);
	}
	/// <summary>
	/// This method is supposed to be run in a new, temporary
	/// thread specifically for the folder comparison.
	/// </summary>
	public void RunWorker(object obj)
	{
		// Assigned on the worker thread; because the field is volatile, the UI thread sees it once
		// ShowDialog returns in DoCompareImpl.
		job = new ComparisonRun(this, (ComparisonRequest) obj);
		// The job receives the progress form that DoCompareImpl opened.
		job.Start(pf);
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// Display the progress form, which will run until it is cancelled,
	/// or it completes successfully.
	/// </summary>
	/// <param name="methodInvoker">The method to invoke when the
	/// form is displayed.</param>
	private void DoCompareImpl(MethodInvoker methodInvoker)
	{
		try
		{
			pf = new ProgressForm2();
			pf.CompletionCallback = methodInvoker;
			// ShowDialog blocks until the progress form closes; its FormClosing handler refuses to
			// close before the work is marked complete, so a Cancel click only asks the job to
			// cancel.
			pf.ShowDialog();
			// If the worker has not set job yet, no result message is shown.
			if (job != null)
			{
				if ( job.Completed )
				{
					ComparisonJob.JobResult result = job.Result;
					// Cancellation takes precedence: a cancelled job shows only cancelMessage, not
					// errors or warnings.
					if ( result.Cancelled )
					{
						MessageBox.Show(cancelMessage);
					}
					else
					{
						// An error and warnings can both appear, one message box each, error
						// first.
						if ( result.Erroneous )
						{
							string line = result.ExceptionType +
								ResourceStrings.GetString(40316) +
								result.ExceptionMessage +
								ResourceStrings.GetString(40313) +
								result.StackTrace;
							MessageBox.Show(line);
						}
						if ( result.Warnings != null )
						{
							MessageBox.Show(result.Warnings);
						}
					}
				}
				else
				{
					// Reached when a job exists but has not completed.
					MessageBox.Show(ResourceStrings.GetString(40295));
				}
			}
		}
		catch (Exception e)
		{
			// Failures on the UI side are shown as type, message and stack trace joined by
			// resource separators, in the same layout as a job error above.
			string message = e.GetType().ToString() +
				ResourceStrings.GetString(40316) +
				e.Message +
				ResourceStrings.GetString(40313) +
				e.StackTrace;
			MessageBox.Show(message);
		}
		finally
		{
			// Clearing pf and job lets the next run start fresh, so an old result is never
			// reported again.
			if (pf != null)
			{
				pf.Dispose();
			}
			pf = null;
			job = null;
		}
	}
	//---------------------------------------------------------------------
	private void btnBrowseLeftFolder_Click(object sender, EventArgs e)
	{
		// The dialog is disposed whether or not a folder was chosen; cancelling it leaves the text
		// box unchanged.
		FolderBrowserDialog dialog = new FolderBrowserDialog();
		try
		{
			dialog.Description = ResourceStrings.GetString(40081);
			DialogResult result = dialog.ShowDialog();
			if ( result == DialogResult.OK )
			{
				txtLeftFolder.Text = dialog.SelectedPath;
			}
		}
		finally
		{
			if (dialog != null)
			{
				dialog.Dispose();
			}
		}
	}
	//---------------------------------------------------------------------
	private void btnBrowseRightFolder_Click(object sender, EventArgs e)
	{
		// Works the same way as the left-hand browse button, but for the right-hand box.
		FolderBrowserDialog dialog = new FolderBrowserDialog();
		try
		{
			dialog.Description = ResourceStrings.GetString(40078);
			DialogResult result = dialog.ShowDialog();
			if ( result == DialogResult.OK )
			{
				txtRightFolder.Text = dialog.SelectedPath;
			}
		}
		finally
		{
			if (dialog != null)
			{
				dialog.Dispose();
			}
		}
	}
	//---------------------------------------------------------------------
	/// <summary>
	/// Check for validity of only the key columns,
	/// because the user could enter invalid key rows.
	/// </summary>
	private bool CheckValidKeyColumns()
	{
		// Unlike ParseKeyLists, a failure here shows nothing and only returns false; the closing
		// handler uses it to decide quietly whether to save the text.
		bool success = true;
		try
		{
			string keyColumnText = txtKeyColumns.Text;
			List<string> columnNames =
				CacheFolders.SplitTrimmedNames
				(keyColumnText);
			CacheFolders.ParseKeyList(columnNames);
		}
		catch
		{
			success = false;
		}
		return success;
	}
	//---------------------------------------------------------------------
	/// <summary>
	/// Check for validity of only the key rows,
	/// because the user could enter invalid key columns.
	/// </summary>
	private bool CheckValidKeyRows()
	{
		// Quiet check of the key rows box, used the same way as CheckValidKeyColumns.
		bool success = true;
		try
		{
			string keyRowText = txtKeyRows.Text;
			List<int> rowNumbers =
				CacheFolders.ParseIntegerList
				(keyRowText);
			CacheFolders.ParseKeyList(rowNumbers);
		}
		catch
		{
			success = false;
		}
		return success;
	}
	//---------------------------------------------------------------------
	private bool CheckValidKeys()
	{
		int[] keyColumns, keyRows;
		// Only the success flag matters here; the parsed arrays are discarded and parsed again
		// when needed.
		return
			ParseKeyLists(out keyColumns, out keyRows);
	}
	//---------------------------------------------------------------------
	private bool ParseKeyLists(
		out int[] keyColumns, out int[] keyRows)
	{
		// A null array means the box was empty, so no keys were given; columns are parsed before
		// rows, and a column error stops before rows are checked.
		keyColumns = null;
		keyRows = null;
		string keyColumnText;
		List<string> columnNames;
		try
		{
			keyColumnText = txtKeyColumns.Text.Trim();
			if (String.Compare(keyColumnText, "") != 0)
			{
				columnNames =
					CacheFolders.SplitTrimmedNames
					(keyColumnText);
				keyColumns =
					CacheFolders.ParseKeyList(columnNames);
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message);
			return false;
		}
		string keyRowText;
		List<int> rowNumbers;
		try
		{
			keyRowText = txtKeyRows.Text.Trim();
			if (String.Compare(keyRowText, "") != 0)
			{
				rowNumbers =
					CacheFolders.ParseIntegerList
					(keyRowText);
				keyRows =
					CacheFolders.ParseKeyList(rowNumbers);
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message);
			return false;
		}
		return true;
	}
	//---------------------------------------------------------------------
	private bool CheckValidFolders()
	{
		string left = txtLeftFolder.Text.Trim();
		string right = txtRightFolder.Text.Trim();
		if (Directory.Exists(left) == false)
		{
			MessageBox.Show(ResourceStrings.GetString(40123));
			return false;
		}
		if (Directory.Exists(right) == false)
		{
			MessageBox.Show(ResourceStrings.GetString(40152));
			return false;
		}
		// Folders are compared without regard to case, so "C:\Data" and "c:\data" count as the
		// same folder and are rejected.
		if (String.Compare(left, right,
			StringComparison.OrdinalIgnoreCase) == 0)
		{
			MessageBox.Show(ResourceStrings.GetString(40166));
			return false;
		}
		return true;
	}
	//---------------------------------------------------------------------
	private void FillControlsFromStorage()
	{
		// Only stored values that are not null replace the designer's defaults.
		string left = UserSettings.LeftFolderPath;
		string right = UserSettings.RightFolderPath;
		if (left != null)
		{
			this.txtLeftFolder.Text = left;
		}
		if (right != null)
		{
			this.txtRightFolder.Text = right;
		}
		string keyColumnText = UserSettings.KeyColumns;
		if (keyColumnText != null)
		{
			this.txtKeyColumns.Text = keyColumnText;
		}
		string keyRowText = UserSettings.KeyRows;
		if (keyRowText != null)
		{
			this.txtKeyRows.Text = keyRowText;
		}
	}
	//---------------------------------------------------------------------
	private void CompareForm_FormClosing(object sender, FormClosingEventArgs e)
	{
		// On closing, folder paths are saved only if the folders exist, and key text only when it
		// is empty or valid, so a bad entry never replaces the last good setting.
		string left = txtLeftFolder.Text.Trim();
		string right = txtRightFolder.Text.Trim();
		SaveFolderSetting(left, true);
		SaveFolderSetting(right, false);
		string keyColumnText = txtKeyColumns.Text.ToUpper().Trim();
		string keyRowText = txtKeyRows.Text.Trim();
		// An empty box is stored as "", so clearing the keys is remembered.
		if (String.Compare(keyColumnText, "") == 0)
		{
			UserSettings.KeyColumns = "";
		}
		else if (CheckValidKeyColumns())
		{
			UserSettings.KeyColumns = keyColumnText;
		}
		if (String.Compare(keyRowText, "") == 0)
		{
			UserSettings.KeyRows = "";
		}
		else if (CheckValidKeyRows())
		{
			UserSettings.KeyRows = keyRowText;
		}
	}
	//---------------------------------------------------------------------
	private void SaveFolderSetting(
		string path, bool left)
	{
		// Errors are swallowed, so saving a setting can never stop the window from closing.
		try
		{
			if (Directory.Exists(path))
			{
				if (left)
				{
					UserSettings.LeftFolderPath = path;
				}
				else
				{
					UserSettings.RightFolderPath = path;
				}
			}
		}
		catch
		{ }
	}
	//---------------------------------------------------------------------
	private void CompareSelectedPair()
	{
		try
		{
			cancelMessage = ResourceStrings.GetString(39941);
			// Needs exactly one selected row and results present; entries in comparisonItems that
			// are null are skipped.
			if (lvList.SelectedIndices != null &&
				lvList.SelectedIndices.Count == 1 &&
				comparisonItems != null)
			{
				int index = lvList.SelectedIndices[0];
				FilePair ci = comparisonItems[index];
				if (ci != null)
				{
					CompareWorkbooks(ci.LeftPath, ci.RightPath);
				}
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message);
		}
	}
	//---------------------------------------------------------------------
	private void lvList_DoubleClick(object sender, EventArgs e)
	{
		CompareSelectedPair();
	}
	//---------------------------------------------------------------------
	private void lvList_KeyPress(object sender, KeyPressEventArgs e)
	{
		// '\r' is the Enter key, so Enter acts like a double-click.
		if (e.KeyChar == '\r')
		{
			CompareSelectedPair();
		}
	}
	//---------------------------------------------------------------------
	private void btnUserGuide_Click(object sender, EventArgs e)
	{
		try
		{
			// An empty path means there is no local help file, so the help address from the
			// resources is opened instead; any failure shows one error message.
			string helpFile = AppHelpers.GetHelpFilePath();
			if (helpFile != "")
			{
				Help.ShowHelp(this, helpFile,
					HelpNavigator.KeywordIndex, ResourceStrings.GetString(40029));
			}
			else
			{
				AppHelpers.OpenAddress(ResourceStrings.GetString(40005));
			}
		}
		catch
		{
			MessageBox.Show(ResourceStrings.GetString(40041));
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
		System.ComponentModel.ComponentResourceManager resources =
			new System.ComponentModel.ComponentResourceManager(typeof(CompareForm));
		this.txtLeftFolder = new TextBox();
		this.txtRightFolder = new TextBox();
		this.btnBrowseLeftFolder = new Button();
		this.btnBrowseRightFolder = new Button();
		this.btnCompare = new Button();
		this.lblLeftFolder = new Label();
		this.lblRightFolder = new Label();
		this.lvList = new ListView();
		this.colMessage = new ColumnHeader();
		this.lblKeyColumns = new Label();
		this.txtKeyColumns = new TextBox();
		this.lblKeyRows = new Label();
		this.txtKeyRows = new TextBox();
		this.lblIntro = new Label();
		this.toolTip = new ToolTip(this.components);
		this.btnUserGuide = new Button();
		this.SuspendLayout();
		//
		// txtLeftFolder
		//
		this.txtLeftFolder.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		this.txtLeftFolder.Location = new Point(12, 106);
		this.txtLeftFolder.Name = ResourceStrings.GetString(37770);
		this.txtLeftFolder.Size = new Size(665, 20);
		this.txtLeftFolder.TabIndex = 2;
		//
		// txtRightFolder
		//
		this.txtRightFolder.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		this.txtRightFolder.Location = new Point(12, 164);
		this.txtRightFolder.Name = ResourceStrings.GetString(37808);
		this.txtRightFolder.Size = new Size(663, 20);
		this.txtRightFolder.TabIndex = 5;
		//
		// btnBrowseLeftFolder
		//
		this.btnBrowseLeftFolder.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
		this.btnBrowseLeftFolder.Location = new Point(697, 105);
		this.btnBrowseLeftFolder.Name = ResourceStrings.GetString(37798);
		this.btnBrowseLeftFolder.Size = new Size(75, 23);
		this.btnBrowseLeftFolder.TabIndex = 3;
		this.btnBrowseLeftFolder.Text = ResourceStrings.GetString(37846);
		this.btnBrowseLeftFolder.UseVisualStyleBackColor = true;
		this.btnBrowseLeftFolder.Click += new EventHandler(this.btnBrowseLeftFolder_Click);
		//
		// btnBrowseRightFolder
		//
		this.btnBrowseRightFolder.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
		this.btnBrowseRightFolder.Location = new Point(697, 163);
		this.btnBrowseRightFolder.Name = ResourceStrings.GetString(37855);
		this.btnBrowseRightFolder.Size = new Size(75, 23);
		this.btnBrowseRightFolder.TabIndex = 6;
		this.btnBrowseRightFolder.Text = ResourceStrings.GetString(37846);
		this.btnBrowseRightFolder.UseVisualStyleBackColor = true;
		this.btnBrowseRightFolder.Click += new EventHandler(this.btnBrowseRightFolder_Click);
		//
		// btnCompare
		//
		this.btnCompare.Location = new Point(12, 319);
		this.btnCompare.Name = ResourceStrings.GetString(37839);
		this.btnCompare.Size = new Size(142, 23);
		this.btnCompare.TabIndex = 11;
		this.btnCompare.Text = ResourceStrings.GetString(37875);
		this.btnCompare.UseVisualStyleBackColor = true;
		this.btnCompare.Click += new EventHandler(this.CompareFolders);
		//
		// lblLeftFolder
		//
		this.lblLeftFolder.AutoSize = true;
		this.lblLeftFolder.Location = new Point(12, 90);
		this.lblLeftFolder.Name = ResourceStrings.GetString(37866);
		this.lblLeftFolder.Size = new Size(89, 13);
		this.lblLeftFolder.TabIndex = 1;
		this.lblLeftFolder.Text = ResourceStrings.GetString(37651);
		//
		// lblRightFolder
		//
		this.lblRightFolder.AutoSize = true;
		this.lblRightFolder.Location = new Point(12, 144);
		this.lblRightFolder.Name = ResourceStrings.GetString(37632);
		this.lblRightFolder.Size = new Size(89, 13);
		this.lblRightFolder.TabIndex = 4;
		this.lblRightFolder.Text = ResourceStrings.GetString(37641);
		//
		// lvList
		//
		this.lvList.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
			| AnchorStyles.Left) | AnchorStyles.Right)));
		this.lvList.Columns.AddRange(new ColumnHeader[] { this.colMessage });
		this.lvList.Font = new Font(ResourceStrings.GetString(37670), 12F,
			FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
		this.lvList.Location = new Point(12, 348);
		this.lvList.MultiSelect = false;
		this.lvList.Name = ResourceStrings.GetString(37674);
		this.lvList.Size = new Size(760, 371);
		this.lvList.TabIndex = 12;
		this.lvList.UseCompatibleStateImageBehavior = false;
		this.lvList.View = View.Details;
		this.lvList.DoubleClick += new EventHandler(this.lvList_DoubleClick);
		this.lvList.KeyPress += new KeyPressEventHandler(this.lvList_KeyPress);
		//
		// colMessage
		//
		this.colMessage.Text = ResourceStrings.GetString(37722);
		this.colMessage.Width = 596;
		//
		// lblKeyColumns
		//
		this.lblKeyColumns.AutoSize = true;
		this.lblKeyColumns.Location = new Point(12, 206);
		this.lblKeyColumns.Name = ResourceStrings.GetString(37699);
		this.lblKeyColumns.Size = new Size(643, 13);
		this.lblKeyColumns.TabIndex = 7;
		this.lblKeyColumns.Text = ResourceStrings.GetString(37708);
		this.toolTip.SetToolTip(this.lblKeyColumns,
			resources.GetString(ResourceStrings.GetString(37617)));
		//
		// txtKeyColumns
		//
		this.txtKeyColumns.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		this.txtKeyColumns.Location = new Point(12, 222);
		this.txtKeyColumns.Name = ResourceStrings.GetString(37602);
		this.txtKeyColumns.Size = new Size(665, 20);
		this.txtKeyColumns.TabIndex = 8;
		//
		// lblKeyRows
		//
		this.lblKeyRows.AutoSize = true;
		this.lblKeyRows.Location = new Point(12, 266);
		this.lblKeyRows.Name = ResourceStrings.GetString(37395);
		this.lblKeyRows.Size = new Size(428, 13);
		this.lblKeyRows.TabIndex = 9;
		this.lblKeyRows.Text = ResourceStrings.GetString(37404);
		this.toolTip.SetToolTip(this.lblKeyRows, ResourceStrings.GetString(37503));
		//
		// txtKeyRows
		//
		this.txtKeyRows.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		this.txtKeyRows.Location = new Point(12, 280);
		this.txtKeyRows.Name = ResourceStrings.GetString(37300);
		this.txtKeyRows.Size = new Size(665, 20);
		this.txtKeyRows.TabIndex = 10;
		//
		// lblIntro
		//
		this.lblIntro.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		this.lblIntro.AutoSize = true;
		this.lblIntro.Location = new Point(12, 9);
		this.lblIntro.Name = ResourceStrings.GetString(37282);
		this.lblIntro.Size = new Size(605, 65);
		this.lblIntro.TabIndex = 0;
		this.lblIntro.Text = resources.GetString(ResourceStrings.GetString(37291));
		//
		// toolTip
		//
		this.toolTip.AutoPopDelay = 30000;
		this.toolTip.InitialDelay = 500;
		this.toolTip.ReshowDelay = 100;
		//
		// btnUserGuide
		//
		this.btnUserGuide.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
		this.btnUserGuide.Location = new Point(697, 9);
		this.btnUserGuide.Name = ResourceStrings.GetString(37343);
		this.btnUserGuide.Size = new Size(75, 23);
		this.btnUserGuide.TabIndex = 13;
		this.btnUserGuide.Text = ResourceStrings.GetString(37316);
		this.btnUserGuide.UseVisualStyleBackColor = true;
		this.btnUserGuide.Click += new EventHandler(this.btnUserGuide_Click);
		//
		// CompareForm
		//
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.ClientSize = new Size(784, 722);
		this.Controls.Add(this.btnUserGuide);
		this.Controls.Add(this.lblIntro);
		this.Controls.Add(this.txtKeyRows);
		this.Controls.Add(this.lblKeyRows);
		this.Controls.Add(this.txtKeyColumns);
		this.Controls.Add(this.lblKeyColumns);
		this.Controls.Add(this.lvList);
		this.Controls.Add(this.lblRightFolder);
		this.Controls.Add(this.lblLeftFolder);
		this.Controls.Add(this.btnCompare);
		this.Controls.Add(this.btnBrowseRightFolder);
		this.Controls.Add(this.btnBrowseLeftFolder);
		this.Controls.Add(this.txtRightFolder);
		this.Controls.Add(this.txtLeftFolder);
		this.Icon = ((Icon)(resources.GetObject(ResourceStrings.GetString(37326))));
		this.MinimumSize = new Size(640, 480);
		this.Name = ResourceStrings.GetString(37363);
		this.StartPosition = FormStartPosition.CenterParent;
		this.Text = ResourceStrings.GetString(37359);
		this.FormClosing += new FormClosingEventHandler(this.CompareForm_FormClosing);
		this.ResumeLayout(false);
		this.PerformLayout();
	}
	//---------------------------------------------------------------------
	private delegate void ResultsDelegate(
		List<string> messages,
		List<FilePair> comparisonItems,
		List<RowHighlight> colorMessages);
}
#endregion

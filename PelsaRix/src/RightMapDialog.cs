using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Form to let the user select the key columns (a contiguous range of column letters)
/// on which the rows of the compared sheets are aligned; the twin of RangeSelectionDialog.
/// </summary>
internal class RightMapDialog : Form
{
  /// <summary>
  /// Number of selectable columns (A through GR).
  /// </summary>
  private const int MaxColumn = 200;

  /// <summary>
  /// Most key columns that can be selected.
  /// </summary>
  private const int MaxSelected = 80;

  private Label instructionsLabel;
  private GroupBox selectableGroupBox;
  private ListBox selectableListBox;
  private GroupBox selectedGroupBox;
  private ListBox selectedListBox;
  private Button addButton;
  private Button removeButton;
  private Button okButton;
  private Button cancelButton;

  /// <summary>
  /// Get the selected column numbers (A = 1), in increasing order.
  /// </summary>
  public int[] KeyColumns
  {
    get
    {
      ListBox.ObjectCollection items = selectedListBox.Items;
      int[] numbers = new int[items.Count];
      for (int index = 0; index < items.Count; index++)
      {
        numbers[index] = ToNumber((string)items[index]);
      }
      return numbers;
    }
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public RightMapDialog()
  {
    InitializeComponent();
    selectableListBox.BeginUpdate();
    for (int number = 1; number <= MaxColumn; number++)
    {
      selectableListBox.Items.Add(ToLetters(number));
    }
    selectableListBox.EndUpdate();
  }

  /// <summary>
  /// Column letters of a column number (1 = A, 27 = AA).
  /// </summary>
  private static string ToLetters(int number)
  {
    string letters = "";
    for (; number > 0; number = (number - 1) / 26)
    {
      letters = (char)('A' + (number - 1) % 26) + letters;
    }
    return letters;
  }

  /// <summary>
  /// Column number of column letters.
  /// </summary>
  private static int ToNumber(string letters)
  {
    int number = 0;
    foreach (char c in letters)
    {
      number = number * 26 + (c - 'A' + 1);
    }
    return number;
  }

  /// <summary>
  /// Move the selected items of one list box to the other, keeping the column order.
  /// </summary>
  private static void Move(ListBox from, ListBox to)
  {
    List<string> moved = new List<string>();
    foreach (string item in from.SelectedItems)
    {
      moved.Add(item);
    }
    foreach (string item in moved)
    {
      from.Items.Remove(item);
      int position = 0;
      while (position < to.Items.Count && ToNumber((string)to.Items[position]) < ToNumber(item))
      {
        position++;
      }
      to.Items.Insert(position, item);
    }
  }

  private void OnAddClick(object sender, EventArgs e)
  {
    Move(selectableListBox, selectedListBox);
  }

  private void OnRemoveClick(object sender, EventArgs e)
  {
    Move(selectedListBox, selectableListBox);
  }

  /// <summary>
  /// Handle the Click event on the OK button: 1 to 80 contiguous columns.
  /// </summary>
  private void OnOkClick(object sender, EventArgs e)
  {
    int[] numbers = KeyColumns;
    if (numbers.Length < 1 || numbers.Length > MaxSelected)
    {
      AppHelpers.ShowWarning("Select from 1 to " + MaxSelected.ToString() + " key columns.");
      return;
    }
    for (int index = 1; index < numbers.Length; index++)
    {
      if (numbers[index] != numbers[index - 1] + 1)
      {
        AppHelpers.ShowWarning("The key columns must be contiguous: column " + ToLetters(numbers[index]) +
                               " does not follow column " + ToLetters(numbers[index - 1]) + ".");
        return;
      }
    }
    DialogResult = DialogResult.OK;
  }

  /// <summary>
  /// Initialize this form's design-time controls and variables.
  /// </summary>
  private void InitializeComponent()
  {
    instructionsLabel = new Label();
    selectableGroupBox = new GroupBox();
    selectableListBox = new ListBox();
    selectedGroupBox = new GroupBox();
    selectedListBox = new ListBox();
    addButton = new Button();
    removeButton = new Button();
    okButton = new Button();
    cancelButton = new Button();
    selectableGroupBox.SuspendLayout();
    selectedGroupBox.SuspendLayout();
    SuspendLayout();

    instructionsLabel.Location = new Point(16, 16);
    instructionsLabel.Name = "instructionsLabel";
    instructionsLabel.Size = new Size(442, 48);
    instructionsLabel.TabIndex = 0;
    instructionsLabel.Text = "Select the key columns (1 to 80 contiguous columns). The rows of the compared sheets " +
      "are aligned on the values in these columns before the cells are compared.";
    selectableGroupBox.Controls.Add(selectableListBox);
    selectableGroupBox.Location = new Point(16, 72);
    selectableGroupBox.Name = "selectableGroupBox";
    selectableGroupBox.Size = new Size(168, 160);
    selectableGroupBox.TabIndex = 1;
    selectableGroupBox.TabStop = false;
    selectableGroupBox.Text = "Columns";
    selectableListBox.Location = new Point(12, 18);
    selectableListBox.Name = "selectableListBox";
    selectableListBox.SelectionMode = SelectionMode.MultiExtended;
    selectableListBox.Size = new Size(144, 134);
    selectableListBox.TabIndex = 0;
    addButton.Location = new Point(200, 120);
    addButton.Name = "addButton";
    addButton.Size = new Size(75, 23);
    addButton.TabIndex = 2;
    addButton.Text = ">>";
    addButton.Click += new EventHandler(OnAddClick);
    removeButton.Location = new Point(200, 152);
    removeButton.Name = "removeButton";
    removeButton.Size = new Size(75, 23);
    removeButton.TabIndex = 3;
    removeButton.Text = "<<";
    removeButton.Click += new EventHandler(OnRemoveClick);
    selectedGroupBox.Controls.Add(selectedListBox);
    selectedGroupBox.Location = new Point(290, 72);
    selectedGroupBox.Name = "selectedGroupBox";
    selectedGroupBox.Size = new Size(168, 160);
    selectedGroupBox.TabIndex = 4;
    selectedGroupBox.TabStop = false;
    selectedGroupBox.Text = "Key columns";
    selectedListBox.Location = new Point(12, 18);
    selectedListBox.Name = "selectedListBox";
    selectedListBox.SelectionMode = SelectionMode.MultiExtended;
    selectedListBox.Size = new Size(144, 134);
    selectedListBox.TabIndex = 0;
    okButton.Location = new Point(302, 248);
    okButton.Name = "okButton";
    okButton.Size = new Size(75, 23);
    okButton.TabIndex = 5;
    okButton.Text = "OK";
    okButton.Click += new EventHandler(OnOkClick);
    cancelButton.DialogResult = DialogResult.Cancel;
    cancelButton.Location = new Point(383, 248);
    cancelButton.Name = "cancelButton";
    cancelButton.Size = new Size(75, 23);
    cancelButton.TabIndex = 6;
    cancelButton.Text = "Cancel";

    AcceptButton = okButton;
    CancelButton = cancelButton;
    ClientSize = new Size(478, 286);
    Controls.Add(instructionsLabel);
    Controls.Add(selectableGroupBox);
    Controls.Add(addButton);
    Controls.Add(removeButton);
    Controls.Add(selectedGroupBox);
    Controls.Add(okButton);
    Controls.Add(cancelButton);
    FormBorderStyle = FormBorderStyle.FixedDialog;
    MaximizeBox = false;
    MinimizeBox = false;
    Name = "RightMapDialog";
    ShowInTaskbar = false;
    StartPosition = FormStartPosition.CenterParent;
    Text = "Key Columns";
    selectableGroupBox.ResumeLayout(false);
    selectedGroupBox.ResumeLayout(false);
    ResumeLayout(false);
  }
}

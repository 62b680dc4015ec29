using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Form to let the user select a contiguous range of numbers.
/// </summary>
internal class RangeSelectionDialog : Form
{
  /// <summary>
  /// Maximum selectable number.
  /// </summary>
  private const int MaxNumber = 200;

  /// <summary>
  /// Selected numbers group box.
  /// </summary>
  private GroupBox selectedGroupBox;

  /// <summary>
  /// Selectable numbers group box.
  /// </summary>
  private GroupBox selectableGroupBox;

  /// <summary>
  /// Label to provide instructions to the user.
  /// </summary>
  private Label instructionsLabel;

  /// <summary>
  /// Label to provide instructions to the user.
  /// </summary>
  private Label secondInstructionsLabel;

  /// <summary>
  /// Label to provide instructions to the user.
  /// </summary>
  private Label thirdInstructionsLabel;

  /// <summary>
  /// Right arrow button.
  /// </summary>
  private Button addButton;

  /// <summary>
  /// Left arrow button.
  /// </summary>
  private Button removeButton;

  /// <summary>
  /// Selected numbers list box.
  /// </summary>
  private ListBox selectedListBox;

  /// <summary>
  /// Selectable numbers list box.
  /// </summary>
  private ListBox selectableListBox;

  /// <summary>
  /// OK button.
  /// </summary>
  private Button okButton;

  /// <summary>
  /// Cancel button.
  /// </summary>
  private Button cancelButton;

  /// <summary>
  /// Control variable.
  /// </summary>
  private Container components;

  /// <summary>
  /// Label to provide instructions to the user.
  /// </summary>
  private Label noteLabel;

  /// <summary>
  /// Help button.
  /// </summary>
  private Button helpButton;

  /// <summary>
  /// Get the selected positive integers.
  /// </summary>
  public int[] SelectedNumbers
  {
    get
    {
      // Copy the selected items
      ListBox.ObjectCollection items = selectedListBox.Items;
      int count = items.Count;
      int[] numbers = new int[count];
      for (int index = 0; index < count; index++)
      {
        string item = (string)items[index];
        numbers[index] = int.Parse(item);
      }

      return numbers;
    }
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public RangeSelectionDialog()
  {
    // Create this form's controls
    InitializeComponent();

    // Fill the list box of selectable numbers with 1 through 200
    FillSelectableList();
  }

  /// <summary>
  /// Fill the list box of selectable numbers with 1 through 200.
  /// </summary>
  private void FillSelectableList()
  {
    try
    {
      // Prepare to update the selectable positive integers
      selectableListBox.BeginUpdate();
      ListBox.ObjectCollection items = selectableListBox.Items;
      for (int number = 1; number <= MaxNumber; number++)
      {
        string text = number.ToString();
        items.Add(text);
      }
    }
    finally
    {
      // Update the selectable positive integers
      selectableListBox.EndUpdate();
    }
  }

  /// <summary>
  /// Insert the specifed positive integer in the specified list box respecting the increasing
  /// integer order.
  /// </summary>
  /// <param name="listBox">
  /// The list box to insert the positive integer in.
  /// </param>
  /// <param name="text">
  /// The positive integer to place in the specified list box.
  /// </param>
  private void InsertOrdered(ListBox listBox, string text)
  {
    // Determine the number of items in the specified list box
    ListBox.ObjectCollection items = listBox.Items;
    int count = items.Count;

    // Determine whether the specified number is the first one
    if (count == 0) { items.Add(text); return; }

    // Determine where to insert the specified number
    int number = int.Parse(text);
    int position = -1;
    for (int index = 0; index < count; index++)
    {
      string item = (string)items[index];
      int value = int.Parse(item);
      if (number > value) { position = index; }
    }
    // Determine whether the specified number is the first one
    if (position == -1) { items.Insert(0, text); return; }

    // Determine whether the specified number is the last one
    position++;
    if (position == count) { items.Add(text); return; }

    // Insert the specified number
    items.Insert(position, text);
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
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(
      typeof(RangeSelectionDialog));
    okButton = new System.Windows.Forms.Button();
    cancelButton = new System.Windows.Forms.Button();
    instructionsLabel = new System.Windows.Forms.Label();
    secondInstructionsLabel = new System.Windows.Forms.Label();
    thirdInstructionsLabel = new System.Windows.Forms.Label();
    selectedGroupBox = new System.Windows.Forms.GroupBox();
    selectedListBox = new System.Windows.Forms.ListBox();
    selectableGroupBox = new System.Windows.Forms.GroupBox();
    selectableListBox = new System.Windows.Forms.ListBox();
    addButton = new System.Windows.Forms.Button();
    removeButton = new System.Windows.Forms.Button();
    noteLabel = new System.Windows.Forms.Label();
    helpButton = new System.Windows.Forms.Button();
    selectedGroupBox.SuspendLayout();
    selectableGroupBox.SuspendLayout();
    this.SuspendLayout();

    okButton.Location = new System.Drawing.Point(162, 328);
    okButton.Name = ResourceStrings.GetString(43733);
    okButton.Size = new System.Drawing.Size(75, 23);
    okButton.TabIndex = 8;
    okButton.Text = ResourceStrings.GetString(43740);
    okButton.Click += new System.EventHandler(OnOkClick);
    cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    cancelButton.Location = new System.Drawing.Point(242, 328);
    cancelButton.Name = ResourceStrings.GetString(43737);
    cancelButton.Size = new System.Drawing.Size(75, 23);
    cancelButton.TabIndex = 9;
    cancelButton.Text = ResourceStrings.GetString(43724);
    instructionsLabel.Location = new System.Drawing.Point(16, 16);
    instructionsLabel.Name = ResourceStrings.GetString(43765);
    instructionsLabel.Size = new System.Drawing.Size(442, 48);
    instructionsLabel.TabIndex = 0;
    instructionsLabel.Text = resources.GetString(ResourceStrings.GetString(43774));
    secondInstructionsLabel.Location = new System.Drawing.Point(16, 74);
    secondInstructionsLabel.Name = ResourceStrings.GetString(43746);
    secondInstructionsLabel.Size = new System.Drawing.Size(442, 36);
    secondInstructionsLabel.TabIndex = 1;
    secondInstructionsLabel.Text = ResourceStrings.GetString(43755);
    thirdInstructionsLabel.Location = new System.Drawing.Point(16, 150);
    thirdInstructionsLabel.Name = ResourceStrings.GetString(43400);
    thirdInstructionsLabel.Size = new System.Drawing.Size(442, 32);
    thirdInstructionsLabel.TabIndex = 3;
    thirdInstructionsLabel.Text = ResourceStrings.GetString(43441);
    selectedGroupBox.Controls.Add(this.selectedListBox);
    selectedGroupBox.Location = new System.Drawing.Point(288, 200);
    selectedGroupBox.Name = ResourceStrings.GetString(43298);
    selectedGroupBox.Size = new System.Drawing.Size(168, 112);
    selectedGroupBox.TabIndex = 7;
    selectedGroupBox.TabStop = false;
    selectedGroupBox.Text = ResourceStrings.GetString(43304);
    selectedListBox.Location = new System.Drawing.Point(12, 14);
    selectedListBox.Name = ResourceStrings.GetString(43354);
    selectedListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
    selectedListBox.Size = new System.Drawing.Size(144, 82);
    selectedListBox.TabIndex = 0;
    selectableGroupBox.Controls.Add(this.selectableListBox);
    selectableGroupBox.Location = new System.Drawing.Point(16, 200);
    selectableGroupBox.Name = ResourceStrings.GetString(43343);
    selectableGroupBox.Size = new System.Drawing.Size(168, 112);
    selectableGroupBox.TabIndex = 4;
    selectableGroupBox.TabStop = false;
    selectableGroupBox.Text = ResourceStrings.GetString(43381);
    selectableListBox.Location = new System.Drawing.Point(12, 14);
    selectableListBox.Name = ResourceStrings.GetString(43361);
    selectableListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
    selectableListBox.Size = new System.Drawing.Size(144, 82);
    selectableListBox.TabIndex = 0;
    addButton.Location = new System.Drawing.Point(200, 240);
    addButton.Name = ResourceStrings.GetString(43155);
    addButton.Size = new System.Drawing.Size(75, 23);
    addButton.TabIndex = 5;
    addButton.Text = ResourceStrings.GetString(43161);
    addButton.Click += new System.EventHandler(OnAddClick);
    removeButton.Location = new System.Drawing.Point(200, 272);
    removeButton.Name = ResourceStrings.GetString(43137);
    removeButton.Size = new System.Drawing.Size(75, 23);
    removeButton.TabIndex = 6;
    removeButton.Text = ResourceStrings.GetString(43188);
    removeButton.Click += new System.EventHandler(OnRemoveClick);
    noteLabel.Location = new System.Drawing.Point(16, 120);
    noteLabel.Name = ResourceStrings.GetString(43193);
    noteLabel.Size = new System.Drawing.Size(442, 20);
    noteLabel.TabIndex = 2;
    noteLabel.Text = ResourceStrings.GetString(43170);
    helpButton.Location = new System.Drawing.Point(381, 328);
    helpButton.Name = ResourceStrings.GetString(43025);
    helpButton.Size = new System.Drawing.Size(75, 23);
    helpButton.TabIndex = 10;
    helpButton.Text = ResourceStrings.GetString(43014);
    helpButton.UseVisualStyleBackColor = true;
    helpButton.Click += new System.EventHandler(OnHelpClick);

    this.AcceptButton = okButton;
    this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
    this.CancelButton = cancelButton;
    this.ClientSize = new System.Drawing.Size(478, 363);
    this.Controls.Add(helpButton);
    this.Controls.Add(noteLabel);
    this.Controls.Add(removeButton);
    this.Controls.Add(addButton);
    this.Controls.Add(selectableGroupBox);
    this.Controls.Add(selectedGroupBox);
    this.Controls.Add(thirdInstructionsLabel);
    this.Controls.Add(secondInstructionsLabel);
    this.Controls.Add(instructionsLabel);
    this.Controls.Add(cancelButton);
    this.Controls.Add(okButton);
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = ResourceStrings.GetString(43008);
    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
    this.Text = ResourceStrings.GetString(43068);
    selectedGroupBox.ResumeLayout(false);
    selectableGroupBox.ResumeLayout(false);
    this.ResumeLayout(false);
  }

  /// <summary>
  /// Handle the Click event on the right arrow button.
  /// </summary>
  /// <param name="sender">
  /// Who called the event.
  /// </param>
  /// <param name="e">
  /// Event arguments.
  /// </param>
  private void OnAddClick(object sender, EventArgs e)
  {
    // Transfer the selected numbers
    List<string> moved = new List<string>();
    ListBox.SelectedObjectCollection selection = selectableListBox.SelectedItems;
    foreach (string item in selection)
    {
      InsertOrdered(selectedListBox, item);
      moved.Add(item);
    }

    // Remove the selected items from the left list box            
    ListBox.ObjectCollection items = selectableListBox.Items;
    foreach (string item in moved) { items.Remove(item); }
  }

  /// <summary>
  /// Handle the Click event on the left arrow button.
  /// </summary>
  /// <param name="sender">
  /// Who called the event.
  /// </param>
  /// <param name="e">
  /// Event arguments.
  /// </param>
  private void OnRemoveClick(object sender, EventArgs e)
  {
    // Transfer the selected numbers
    List<string> moved = new List<string>();
    ListBox.SelectedObjectCollection selection = selectedListBox.SelectedItems;
    foreach (string item in selection)
    {
      InsertOrdered(selectableListBox, item);
      moved.Add(item);
    }

    // Remove the selected items from the right list box            
    ListBox.ObjectCollection items = selectedListBox.Items;
    foreach (string item in moved) { items.Remove(item); }
  }

  /// <summary>
  /// Handle the Click event on the OK button.
  /// </summary>
  /// <param name="sender">
  /// Who called the event.
  /// </param>
  /// <param name="e">
  /// Event arguments.
  /// </param>
  private void OnOkClick(object sender, EventArgs e)
  {
    // Check number count
    ListBox.ObjectCollection items = selectedListBox.Items;
    int count = items.Count;
    if (count < 1 || count > 80)
    {
      AppHelpers.ShowWarning(ResourceStrings.GetString(43054) + 80.ToString() + ResourceStrings.GetString(43122));
      return;
    }

    // Check numbers are increasing integers
    int previous = -1;
    string previousText = ResourceStrings.GetString(12988);
    int index;
    for (index = 0; index < count; index++)
    {
      string text = (string)items[index];
      int number = int.Parse(text);
      if (index != 0 && number != previous + 1)
      {
        AppHelpers.ShowWarning(ResourceStrings.GetString(43130) + text + ResourceStrings.GetString(43105) + previousText + ResourceStrings.GetString(44954));
        return;
      }
      previous = number;
      previousText = text;
    }

    DialogResult = DialogResult.OK;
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
      if (helpFile != ResourceStrings.GetString(12988)) { Help.ShowHelp(this, helpFile, HelpNavigator.KeywordIndex, ResourceStrings.GetString(44952)); }
      else { AppHelpers.OpenAddress(ResourceStrings.GetString(44928)); }
    }
    catch { AppHelpers.ShowWarning(ResourceStrings.GetString(45012)); }
  }
}

/*
 * A fixed-size dialog that shows the palette as a grid of clickable color swatches and copies the
 * last clicked swatch's color into a preview label. The constructor builds the buttons and preview
 * box first, then adds one label for each of the SwatchCount palette entries. Each swatch's click
 * handler copies its BackColor to the preview, and PreviewColor reads and writes that same preview
 * color, so the chosen color is read from it after the dialog returns OK.
 */
using System;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

class ColorPickerForm : Form
{
    const int ColumnsPerRow = 7;

    const int LeftMargin = 16;

    const int TopMargin = 16;

    const int HorizontalSpacing = 8;

    const int VerticalSpacing = 8;

    const int SwatchHeight = 40;

    const int SwatchWidth = 25;

    Button okButton;

    Button cancelButton;

    Label previewLabel;

    Label[] swatchLabels;

    Container components = null;

    GroupBox previewGroupBox;

    /// <summary>
    /// The selection is not stored separately: it is whatever the preview label shows, either set
    /// here before the dialog is shown or copied from a swatch click.
    /// </summary>
    public Color PreviewColor
    {
        get
        {
            return (previewLabel.BackColor);
        }
        set
        {
            previewLabel.BackColor = (value);
        }
    }

    public ColorPickerForm()
    {
        InitializeComponent();
        CreateSwatches();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Lays swatches out seven per row. Each step moves right by 33 px; after every seventh swatch
    /// x returns to 16 and y grows by 48. Index 6 ends the first row at x 214, and the eighth and
    /// last row sits at y 352, so the grid stays left of the preview box at x 255 and above the
    /// buttons at y 414.
    /// </summary>
    void CreateSwatches()
    {
        int x = LeftMargin;
        int y = TopMargin;
        swatchLabels = new Label[AppConstants.SwatchCount];
        var palette = AppConstants.Instance.PaletteColors;
        SuspendLayout();
        for (int index = 0; index < AppConstants.SwatchCount; index++)
        {
            var swatch = swatchLabels[index] = new Label();
            swatch.Name = ResourceStrings.GetString(18687) + index.ToString();
            // Tab indexes 0 to 55 put every swatch ahead of the OK button, Cancel button and group
            // box, which take 56, 57 and 58.
            swatch.TabIndex = index;
            swatch.Tag = index;
            swatch.Text = "";
            swatch.BackColor = ColorTranslator.FromWin32(palette[index]);
            swatch.BorderStyle = BorderStyle.FixedSingle;
            swatch.Location = new Point(x, y);
            swatch.Size = new Size(SwatchWidth, SwatchHeight);
            swatch.Click += new EventHandler(OnSwatchClick);
            Controls.Add(swatch);
            if ((index + 1) % ColumnsPerRow == 0)
            {
                x = LeftMargin;
                y += SwatchHeight + VerticalSpacing;
            }
            else
            {
                x += SwatchWidth + HorizontalSpacing;
            }
        }
        ResumeLayout(false);
    }

    void InitializeComponent()
    {
        okButton = new Button();
        cancelButton = new Button();
        previewGroupBox = new GroupBox();
        previewLabel = new Label();
        previewGroupBox.SuspendLayout();
        SuspendLayout();
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new Point(129, 414);
        okButton.Name = ResourceStrings.GetString(18660);
        okButton.Size = new Size(75, 23);
        okButton.TabIndex = 56;
        okButton.Text = ResourceStrings.GetString(18667);
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new Point(218, 414);
        cancelButton.Name = ResourceStrings.GetString(18664);
        cancelButton.Size = new Size(75, 23);
        cancelButton.TabIndex = 57;
        cancelButton.Text = ResourceStrings.GetString(18459);
        previewGroupBox.Controls.Add(previewLabel);
        previewGroupBox.Location = new Point(255, 14);
        previewGroupBox.Name = ResourceStrings.GetString(18436);
        previewGroupBox.Size = new Size(153, 130);
        previewGroupBox.TabIndex = 58;
        previewGroupBox.TabStop = false;
        previewGroupBox.Text = ResourceStrings.GetString(18442);
        previewLabel.Location = new Point(14, 20);
        previewLabel.Name = ResourceStrings.GetString(18491);
        previewLabel.Size = new Size(123, 96);
        previewLabel.TabIndex = 0;
        AcceptButton = okButton;
        AutoScaleBaseSize = new Size(5, 13);
        CancelButton = cancelButton;
        ClientSize = new Size(423, 446);
        Controls.Add(previewGroupBox);
        Controls.Add(cancelButton);
        Controls.Add(okButton);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = ResourceStrings.GetString(18475);
        StartPosition = FormStartPosition.CenterParent;
        Text = ResourceStrings.GetString(18522);
        previewGroupBox.ResumeLayout(false);
        ResumeLayout(false);
    }

    void OnSwatchClick(object sender, EventArgs e)
    {
        // Only swatch labels are wired to this handler, so the cast holds. Refresh repaints the
        // preview at once.
        Label swatch = (Label)sender;
        previewLabel.BackColor = swatch.BackColor;
        previewLabel.Refresh();
    }
}

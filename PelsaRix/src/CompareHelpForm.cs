/*
 * Shows a fixed, read-only help dialog that lists command line options, each name padded into a
 * column with its description beside it. The constructor builds the controls first, then sets the
 * window title, then measures the longest entry in optionNames to fix the column width in maxlen,
 * and only then builds the text. BuildAboutString gathers notes, section headings and option
 * entries into one StringBuilder through Add and assigns the result to the text box in a single
 * step. Most visible text comes from ResourceStrings by numeric id.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// The <see cref="CompareHelpForm"/> handles displaying the
/// command line help dialog to the user.
/// </summary>
internal class CompareHelpForm : Form
{
   /// <summary>
   /// Extra spaces added to the longest option name to get the column width. Inside this class the
   /// name resolves to this constant rather than the inherited Form.Padding property, which is why
   /// it can be added to an int.
   /// </summary>
   private const int Padding = 5;

   #region Command Line Constants
   /// <summary>
   /// Each constant spells a switch in the "/name:value" form, where the value part shows the kind
   /// of argument expected, such as a quoted file, true or false, or n.
   /// </summary>
   private const string INPUTBOOK1 = "/inbook1:\"file\"";
   private const string INPUTBOOK2 = "/inbook2:\"file\"";
   private const string REPORT = "/report:\"file\"";
   private const string OUTPUTBOOK1 = "/outbook1:\"file\"";
   private const string OUTPUTBOOK2 = "/outbook2:\"file\"";
   private const string ALIGNROWS = "/alignrows:A,B";
   private const string ALIGNCOLUMNS = "/aligncolumns:1,2";
   private const string SHEETS = "/sheets:sheet1,sheet2";
   private const string COLORDIFFERENCES = "/colordifferences:true or false";
   private const string REMOVEEXISTINGCOLOR = "/removeexistingcolor:true or false";
   private const string UNHIDESHEETSROWSCOLS = "/unhidesheetsrowscols:true or false";
   private const string HIDEROWS = "/hiderows:n";
   private const string COMPACTCHANGES = "/compactchanges:true or false";
   private const string COLORALTERNATEROWS = "/coloralternaterows:true or false";
   private const string COLORPRECISEONREPORT = "/colorpreciseondiffreport:true or false";
   private const string COLORPRECISEONWORKBOOKS = "/colorpreciseonworkbooks:true or false";
   private const string ENSUREWORKSINTERNATIONALLY = "/ensureworksinternationally:true or false";
   private const string STYLEA1 = "/stylea1:true or false";
   private const string CASEINSENSITIVE = "/caseinsensitive:true or false";
   private const string TRIMWHITESPACE = "/whitespacehandling:n";
   private const string COMPAREFORMULAE = "/compareformulae:true or false";
   private const string COMPAREFORMULAE_MINDIFF = "/compareminimumdifference:d";
   private const string COMPAREFORMULAE_MINPERDIFF = "/compareminpercentdifference:d";
   private const string COMPAREFORMULAE_DECPLACES = "/comparemaxdecimalplaces:n";
   private const string COMPAREFORMULAE_AWAYFROMZERO = "/roundawayfromzero:true or false";
   private const string COLOR_MODIFIEDCELLS = "/modifiedcolor:n";
   private const string COLOR_DELETEDCELLS = "/deletedcolor:n";
   private const string COLOR_ADDEDCELLS = "/addedcolor:n";
   private const string COLOR_ALIGNROWS = "/alignrowcolor:n";
   private const string COLOR_ALIGNCOLUMNS = "/aligncolcolor:n";
   private const string HELP = "/help or /? or /h";
   private const string INTERPRETMOD = "/interpretmodasadddel:true or false";
   private const string SHOWINEXCEL = "/show:true or false";
   private const string IGNORESMARTCHAR = "/ignoresmartchardiffs:true or false";
   private const string ALIGNMENTPLUS = "/alignmentplus:true or false";
   private const string COMPAREEXCELNAMES = "/compareexcelnames:true or false";
   private const string ADDHYPERLINKS = "/addhyperlinks:true or false";
   private const string COMPARECOMMENTS = "/comparecomments:true or false";
   private const string COMPAREVB = "/comparevisualbasic:\"directory\"";
   private const string UNHIDEWORKBOOKS = "/unhideworkbooks:true or false";
   private const string UNPROTECTWORKSHEETS = "/unprotectworksheets:true or false";
   private const string UNPROTECTWORKSHEETS_PASS = "/unprotectworksheetspassword:\"password\"";
   private const string TURNOFFSCREENUPDATING = "/turnoffscreenupdating:true or false";
   private const string TURNOFFEVENTS = "/turnoffevents:true or false";
   private const string TURNOFFAUTOCALC = "/turnoffautocalc:true or false";
   private const string TURNOFFUPDATELINKS = "/turnoffupdatelinks:true or false";
   #endregion

   /// <summary>
   /// Set by InitializeComponent as both the form's AcceptButton and CancelButton with
   /// DialogResult.OK, so Enter, Esc or a click closes a modal dialog with OK.
   /// </summary>
   private Button OKButton;
   /// <summary>
   /// Released in Dispose only when it is not null.
   /// </summary>
   private Container components;
   /// <summary>
   /// Multiline, read-only, vertically scrolling box that receives the whole help text at once in
   /// BuildAboutString.
   /// </summary>
   private TextBox AboutText;
   /// <summary>
   /// Two newlines, so appending it ends the current line and leaves one blank line before the next
   /// entry.
   /// </summary>
   private readonly string br = Environment.NewLine + Environment.NewLine;

   /// <summary>
   /// Used only to size the name column through maxStringLength. The Add calls pass their own name
   /// strings, so this list does not feed the displayed entries. As a field initializer it runs
   /// before the constructor body, so the array is filled before the constructor reads it.
   /// </summary>
   private readonly string[] optionNames = { ResourceStrings.GetString(45045),
                     ResourceStrings.GetString(45029),
                     ResourceStrings.GetString(44821),
                     ResourceStrings.GetString(44806),
                     ResourceStrings.GetString(44853),
                     ResourceStrings.GetString(44836),
                     ResourceStrings.GetString(44885),
                     ResourceStrings.GetString(44867),
                     ResourceStrings.GetString(44925),
                     ResourceStrings.GetString(44701),
                     ResourceStrings.GetString(44730),
                     ResourceStrings.GetString(44742),
                     ResourceStrings.GetString(44746),
                     ResourceStrings.GetString(44780),
                     ResourceStrings.GetString(44554),
                     ResourceStrings.GetString(44626),
                     ResourceStrings.GetString(44664),
                     ResourceStrings.GetString(44433),
                     ResourceStrings.GetString(44466),
                     ResourceStrings.GetString(44460),
                     ResourceStrings.GetString(44493),
                     ResourceStrings.GetString(44513),
                     ResourceStrings.GetString(44290),
                     ResourceStrings.GetString(44327),
                     ResourceStrings.GetString(44358),
                     ResourceStrings.GetString(44405),
                     ResourceStrings.GetString(44389),
                     ResourceStrings.GetString(44183),
                     ResourceStrings.GetString(44166),
                     ResourceStrings.GetString(44213),
                     ResourceStrings.GetString(44195),
                     ResourceStrings.GetString(44239),
                     ResourceStrings.GetString(44283),
                     ResourceStrings.GetString(44039),
                     ResourceStrings.GetString(44090),
                     ResourceStrings.GetString(44099),
                     ResourceStrings.GetString(44130),
                     ResourceStrings.GetString(41861),
                     ResourceStrings.GetString(41894),
                     ResourceStrings.GetString(41926),
                     ResourceStrings.GetString(41959),
                     ResourceStrings.GetString(41732),
                     ResourceStrings.GetString(41772),
                     ResourceStrings.GetString(41847),
                     ResourceStrings.GetString(41834),
                     ResourceStrings.GetString(41611) };

   /// <summary>
   /// Initializes a new instance of the <see cref="CompareHelpForm"/> class.
   /// </summary>
   public CompareHelpForm()
   {
      // Must run before BuildAboutString, which writes to AboutText; that control is created here,
      // and without it the assignment would throw. Setting the title afterwards replaces the
      // "AboutForm" text set inside this call.
      this.InitializeComponent();

      // Set the title
      this.Text = Application.CompanyName +
         "'s " + Application.ProductName + " Command Line Options";

      // Must precede BuildAboutString. If maxlen were still 0, PadRight would leave every name
      // unchanged and the descriptions would not line up. For example, a longest name of 25
      // characters gives 25 + 5 = 30.
      this.maxlen = this.maxStringLength(this.optionNames) + Padding;

      // Build about string
      this.BuildAboutString();
   }

   /// <summary>
   /// Returns the length of the longest string in the array, or 0 for an empty array.
   /// </summary>
   private int maxStringLength(string[] s)
   {
      int maxl = 0;

      // A single pass keeps the running maximum. For {"ab", "abcd", "a"} the value goes 2, then 4,
      // and stays 4.
      foreach (string str in s)
      {
         int l = str.Length;

         // Strict comparison, so equal lengths leave maxl unchanged; only the length is returned,
         // so this does not change the result.
         if (l > maxl)
            maxl = l;
      }

      return maxl;
   }

   /// <summary>
   /// This method handles constructing the string that will be displayed on 
   /// the screen.
   /// </summary>
   private void BuildAboutString()
   {
      // Collects the whole text so the text box is assigned only once, at the end.
      var sb = new StringBuilder();

      // Application.ProductName comes from the running assembly's attributes, so the header
      // follows the product name without editing this text.
      sb.Append(Application.ProductName + ResourceStrings.GetString(41664));
      sb.Append(this.br);

      sb.Append(ResourceStrings.GetString(41718) + Application.ProductName + ResourceStrings.GetString(41499));
      sb.Append(ResourceStrings.GetString(41550));
      sb.Append(this.br);

      // Unlike most of the text, this note is a literal and not a resource lookup; the three
      // pieces end in spaces so they join as one paragraph.
      var t = "Note: Options denoted with a double astrisk (**) may add additional time to generate a difference report.  ";
      t += "So, if optimal performance is desired these options should be set to false. ";
      t += "These options are disabled by default, since advanced users may have specific uses for them.";
      sb.Append(t);
      sb.Append(this.br);

      // These notes each end with a single newline so they sit on consecutive lines; br then
      // closes the block with a blank line.
      sb.Append("Note: Most command line parameters are not case sensitive." + Environment.NewLine);
      sb.Append("Note: All file/directory names should be surrounded by double quotes." + Environment.NewLine);
      sb.Append("Note: The command line argument tokens are: [name]:[value]" + Environment.NewLine);
      sb.Append(ResourceStrings.GetString(42906));
      sb.Append(this.br);

      // Each section opens with two lines that end in single newlines, followed by its Add
      // entries.
      sb.Append(ResourceStrings.GetString(42975) + Environment.NewLine);
      sb.Append(ResourceStrings.GetString(42957) + Environment.NewLine);
      // Each Add entry pads the name to maxlen and ends with br, so every entry is followed by a
      // blank line.
      this.Add(sb, ResourceStrings.GetString(43003), ResourceStrings.GetString(42987));
      this.Add(sb, ResourceStrings.GetString(42833), ResourceStrings.GetString(42817));

      // A second section built the same way. It repeats resource 42957 as its second heading line.
      sb.Append(ResourceStrings.GetString(42679) + Environment.NewLine);
      sb.Append(ResourceStrings.GetString(42957) + Environment.NewLine);
      this.Add(sb, ResourceStrings.GetString(42661), ResourceStrings.GetString(42708));
      this.Add(sb, ResourceStrings.GetString(42586), ResourceStrings.GetString(42569));
      this.Add(sb, ResourceStrings.GetString(42495), ResourceStrings.GetString(42464));

      // Text appended without its own newline, followed by br, as a separator before the long run
      // of option entries.
      sb.Append(ResourceStrings.GetString(42319));
      sb.Append(this.br);

      this.Add(sb, ResourceStrings.GetString(42186), ResourceStrings.GetString(42235));
      this.Add(sb, ResourceStrings.GetString(48047), ResourceStrings.GetString(48093));
      this.Add(sb, ResourceStrings.GetString(47748), ResourceStrings.GetString(47806));
      this.Add(sb, ResourceStrings.GetString(47695), ResourceStrings.GetString(47714));
      this.Add(sb, ResourceStrings.GetString(47458), ResourceStrings.GetString(47234));
      this.Add(sb, ResourceStrings.GetString(47306), ResourceStrings.GetString(47127));
      this.Add(sb, ResourceStrings.GetString(47186), ResourceStrings.GetString(47230));
      this.Add(sb, ResourceStrings.GetString(49095), ResourceStrings.GetString(49144));
      this.Add(sb, ResourceStrings.GetString(48979), ResourceStrings.GetString(48967));
      this.Add(sb, ResourceStrings.GetString(48741), ResourceStrings.GetString(48519));
      this.Add(sb, ResourceStrings.GetString(48583), ResourceStrings.GetString(48613));
      this.Add(sb, ResourceStrings.GetString(48444), ResourceStrings.GetString(48452));
      this.Add(sb, ResourceStrings.GetString(48344), ResourceStrings.GetString(48353));
      this.Add(sb, ResourceStrings.GetString(48236), ResourceStrings.GetString(45963));
      this.Add(sb, ResourceStrings.GetString(46067), ResourceStrings.GetString(45846));
      this.Add(sb, ResourceStrings.GetString(45794), ResourceStrings.GetString(45571));
      this.Add(sb, ResourceStrings.GetString(45645), ResourceStrings.GetString(45677));
      this.Add(sb, ResourceStrings.GetString(45373), ResourceStrings.GetString(45398));
      this.Add(sb, ResourceStrings.GetString(45234), ResourceStrings.GetString(45267));
      this.Add(sb, ResourceStrings.GetString(45107), ResourceStrings.GetString(45151));
      this.Add(sb, ResourceStrings.GetString(47066), ResourceStrings.GetString(47092));
      this.Add(sb, ResourceStrings.GetString(46744), ResourceStrings.GetString(46777));
      this.Add(sb, ResourceStrings.GetString(46647), ResourceStrings.GetString(46685));
      // The description is split around double.Epsilon, the smallest positive double. It is turned
      // into text by string concatenation, so its form follows the current culture. The entry
      // below uses the same prefix with a different ending.
      this.Add(sb, ResourceStrings.GetString(46510), ResourceStrings.GetString(46530) +
                                             double.Epsilon + ResourceStrings.GetString(46338));
      this.Add(sb, ResourceStrings.GetString(46250), ResourceStrings.GetString(46530) +
                                             double.Epsilon + ResourceStrings.GetString(46283));
      this.Add(sb, ResourceStrings.GetString(52108), ResourceStrings.GetString(52129));
      this.Add(sb, ResourceStrings.GetString(51856), ResourceStrings.GetString(51903));

      // These five entries share resource 51720 as their description and differ only in the name.
      this.Add(sb, ResourceStrings.GetString(51737), ResourceStrings.GetString(51720));
      this.Add(sb, ResourceStrings.GetString(51793), ResourceStrings.GetString(51720));
      this.Add(sb, ResourceStrings.GetString(51777), ResourceStrings.GetString(51720));
      this.Add(sb, ResourceStrings.GetString(51827), ResourceStrings.GetString(51720));
      this.Add(sb, ResourceStrings.GetString(51810), ResourceStrings.GetString(51720));

      this.Add(sb, ResourceStrings.GetString(51601), ResourceStrings.GetString(51645));
      this.Add(sb, ResourceStrings.GetString(51345), ResourceStrings.GetString(51341));
      this.Add(sb, ResourceStrings.GetString(51261), ResourceStrings.GetString(51290));
      this.Add(sb, ResourceStrings.GetString(53226), ResourceStrings.GetString(53042));
      this.Add(sb, ResourceStrings.GetString(52880), ResourceStrings.GetString(52923));
      this.Add(sb, ResourceStrings.GetString(52987), ResourceStrings.GetString(52766));
      this.Add(sb, ResourceStrings.GetString(52823), ResourceStrings.GetString(52808));
      this.Add(sb, ResourceStrings.GetString(52658), ResourceStrings.GetString(52688));
      // Written out instead of calling Add so the text does not end with a trailing br. It still
      // pads the name to maxlen to keep the column.
      sb.Append(ResourceStrings.GetString(52508).PadRight(this.maxlen, ' ') + ResourceStrings.GetString(52490));

      // Assigning Text replaces the empty string set in InitializeComponent.
      this.AboutText.Text = sb.ToString();
   }

   /// <summary>
   /// Appends one entry: p1 padded with spaces to maxlen, then p2 on the same line, then a blank
   /// line.
   /// </summary>
   private void Add(StringBuilder sb, string p1, string p2)
   {
      // PadRight never truncates. A name of maxlen or more characters is kept whole, and p2 starts
      // right after it without a gap. A 3-character name with maxlen 30 gets 27 spaces, so p2
      // begins after 30 characters.
      sb.Append(p1.PadRight(this.maxlen, ' ') + p2);
      sb.Append(this.br);
   }

   /// <summary>
   /// This method handles disposing of the instance.
   /// </summary>
   /// <param name="disposing">Indicates disposing is occurring</param>
   protected override void Dispose(bool disposing)
   {
      // Owned components are released only on an explicit dispose; during finalization (disposing
      // false) other managed objects must not be touched.
      if (disposing && this.components != null)
         this.components.Dispose();

      // Runs in both cases so the form and its controls get their own cleanup.
      base.Dispose(disposing);
   }

   #region Windows Form Designer generated code
   /// <summary>
   /// Required method for Designer support - do not modify
   /// the contents of this method with the code editor.
   /// </summary>
   private void InitializeComponent()
   {
      var resources = new ComponentResourceManager(typeof(CompareHelpForm));
      OKButton = new Button();
      AboutText = new TextBox();
      SuspendLayout();
      // 
      // OKButton
      // 
      OKButton.Anchor = AnchorStyles.Bottom;
      OKButton.DialogResult = DialogResult.OK;
      OKButton.Location = new Point(360, 440);
      OKButton.Name = ResourceStrings.GetString(52513);
      OKButton.Size = new Size(75, 23);
      OKButton.TabIndex = 1;
      OKButton.Text = ResourceStrings.GetString(52513);
      // 
      // AboutText
      // 
      AboutText.AcceptsReturn = true;
      AboutText.AcceptsTab = true;
      AboutText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      AboutText.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      AboutText.Location = new Point(16, 16);
      AboutText.Multiline = true;
      AboutText.Name = "AboutText";
      AboutText.ReadOnly = true;
      AboutText.ScrollBars = ScrollBars.Vertical;
      AboutText.Size = new Size(760, 416);
      AboutText.TabIndex = 2;
      AboutText.Text = "";
      // 
      // CompareHelpForm
      // 
      AcceptButton = OKButton;
      AutoScaleBaseSize = new Size(5, 13);
      CancelButton = OKButton;
      ClientSize = new Size(794, 468);
      Controls.Add(AboutText);
      Controls.Add(OKButton);
      Icon = ((Icon)(resources.GetObject("$this.Icon")));
      MinimizeBox = false;
      Name = "AboutForm";
      Text = "AboutForm";
      ResumeLayout(false);
      PerformLayout();
   }
   #endregion

   /// <summary>
   /// The name column width, set once in the constructor and read by Add and the last entry in
   /// BuildAboutString.
   /// </summary>
   private int maxlen;
}

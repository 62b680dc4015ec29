/// <summary>
/// Options of a text comparison (SequenceDiffer) and of its HTML report. Several names do not say what
/// they hold; the comments do.
/// </summary>
internal sealed class HtmlRenderOptions
{
	// the two texts (SequenceDiffer sets them to null once read)
	public string LeftName { get; set; }
	public string RightName { get; set; }
	// ignore case
	public bool ShowLineNumbers { get; set; }
	// both sides in one composite frame
	public bool HasChanges { get; set; }
	// frames side by side (true) or one above the other
	public bool IgnoreCase { get; set; }
	// look for moved regions
	public bool KeepBlankLines { get; set; }
	public DiffMode Formatting { get; set; }
	public ComparisonMode Comparison { get; set; }
	// identical lines shown around each difference (ComparisonMode.Context)
	public int TabWidth { get; set; }
	// minimum adjacent words or characters for a move
	public int ContextLines { get; set; }
	// output spacing
	public AlgorithmLevel Highlighting { get; set; }
	// line numbers (tables)
	public DisplayMode Display { get; set; }
	// strike through the original side, underline the modified side
	public bool WrapLines { get; set; }
	public bool UseColors { get; set; }
	// Win32 colours: deleted text, added text, moved up, moved down, not changed,
	// local reorder stripes 1 and 2, line number cells
	public int AddedColor { get; set; }
	public int RemovedColor { get; set; }
	public int ChangedColor { get; set; }
	public int ConflictColor { get; set; }
	public int MovedColor { get; set; }
	public int BackgroundColor { get; set; }
	public int TextColor { get; set; }
	public int HeaderColor { get; set; }
}

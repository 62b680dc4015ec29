/// <summary>
/// Options of a text comparison (SequenceDiffer) and of its HTML report.
/// </summary>
internal sealed class HtmlRenderOptions
{
	// the two texts (SequenceDiffer sets them to null once read)
	public string LeftText { get; set; }
	public string RightText { get; set; }
	// ignore case
	public bool IgnoreCase { get; set; }
	// both sides in one composite frame
	public bool Composite { get; set; }
	// frames side by side (true) or one above the other
	public bool SideBySide { get; set; }
	// look for moved regions
	public bool FindMovedRegions { get; set; }
	public DiffMode Formatting { get; set; }
	public ComparisonMode Comparison { get; set; }
	// identical lines shown around each difference (ComparisonMode.Context)
	public int ContextLines { get; set; }
	// minimum adjacent words or characters for a move
	public int MinimumMoveLength { get; set; }
	// output spacing
	public AlgorithmLevel Spacing { get; set; }
	// line numbers (tables)
	public DisplayMode LineNumbers { get; set; }
	// strike through the original side, underline the modified side
	public bool StrikeThroughOriginal { get; set; }
	public bool UnderlineModified { get; set; }
	// Win32 colours: deleted text, added text, moved up, moved down, not changed,
	// local reorder stripes 1 and 2, line number cells
	public int DeletedColor { get; set; }
	public int AddedColor { get; set; }
	public int MovedUpColor { get; set; }
	public int MovedDownColor { get; set; }
	public int NotChangedColor { get; set; }
	public int ReorderColor1 { get; set; }
	public int ReorderColor2 { get; set; }
	public int LineNumberColor { get; set; }
}

using System.Collections.Generic;

internal enum DiffSide
{
	Left = 0,
	Right = 1
}

internal enum ChangeType
{
	None = 0,
	TokenChanged = 1,
	TokenMatched = 2,
	TokenMoved = 3,
	SpanChanged = 4,
	SpanMatched = 5,
	SpanMoved = 6
}

internal enum CellMarker
{
	Pending = 0,
	Aligned = 1,
	MovedUp = 2,
	MovedDown = 3
}

// kind of a line (TextToken.Kind); 0 means not matched
internal enum ChangeKind
{
	Unmatched = 0,
	Matched = 1,
	Moved = 2
}

// kind of a word or character (TextSpan.Highlight)
internal enum EditKind
{
	Unmatched = 0,
	Matched = 1,
	Moved = 2
}

// level of the differences: paragraph/line, word, character
internal enum DiffMode
{
	Tokens = 0,
	Words = 1,
	Characters = 2
}

internal enum ComparisonMode
{
	All = 0,
	Context = 1,
	ChangesOnly = 2,
	PendingOnly = 3
}

// line numbering (tables)
internal enum DisplayMode
{
	Always = 0,
	Never = 1
}

// output spacing: a blank line between paragraphs or none
internal enum AlgorithmLevel
{
	Enabled = 0,
	Disabled = 1
}

internal enum StepKind
{
	None = 0,
	Exhausted = 1,
	Resume = 2,
	Paired = 3
}

internal enum StepState
{
	None = 0,
	Exhausted = 1,
	Following = 2,
	Returning = 3
}

// a matching pair: the index on the left and on the right
internal struct CharPosition
{
	public int LeftIndex;
	public int RightIndex;
}

internal interface IndexBase : IEnumerable<CharPosition>
{
	void ClearPositions();
	void BuildIndex();
}

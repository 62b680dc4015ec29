/// <summary>
/// A run of adjacent nodes of the same kind. Start and End are character offsets; OldFirst/OldLast are
/// the first and last node, AnchorLine/AnchorLineEnd the first and last line, NewFirst and MatchFirst the
/// counterpart's first node and line.
/// </summary>
internal sealed class DiffBlock
{
	public ChangeType Owner;
	public CellMarker Marker;
	public int Start;
	public int End;
	public int OldFirst;
	public int OldLast;
	public int NewFirst;
	public int NewLastLine;
	public int AnchorLine;
	public int AnchorLineEnd;
	public int MatchFirst;
	public int MatchLastLine;
	public int SelectionStart;
	public int SelectionEnd;
	public bool IsSelected;
	public int Cursor;

	public DiffBlock(ChangeType owner, int start, int end, int firstNode, int firstToken)
	{
		Owner = owner;
		Marker = CellMarker.Pending;
		Start = start;
		End = end;
		OldFirst = OldLast = firstNode;
		AnchorLine = AnchorLineEnd = firstToken;
		Cursor = -1;
	}

	public int LineCount
	{
		get { return End - Start + 1; }
	}
}

/// <summary>
/// A node of a ChainNodeList: a whole line (token node) or a word or character of an unmatched line.
/// Next points to the earlier node, Previous to the later one.
/// </summary>
internal sealed class TextSpan
{
	private TextToken owner;
	private char[] text;
	private int hash;

	public TextSpan Next;
	public TextSpan Previous;
	public int Kind;
	public int Order;
	public int StartIndex;
	public int EndIndex;
	public int Bucket;
	public int Column;
	public EditKind Highlight;
	public DiffBlock Block;
	public char CharValue;

	public TextSpan(TextToken owner, int index)
	{
		this.owner = owner;
		Order = index;
		Kind = 1;
		Column = -1;
	}

	public TextSpan(int start, int end, int hash, int index, char[] text, TextToken owner)
	{
		this.owner = owner;
		this.text = text;
		this.hash = hash;
		StartIndex = start;
		EndIndex = end;
		Order = index;
		Column = -1;
	}

	public TextToken Owner
	{
		get { return owner; }
	}

	public void RegisterWithOwner()
	{
		owner.Span = this;
	}

	public void SetCharValue(char value)
	{
		CharValue = value;
	}

	public override int GetHashCode()
	{
		return hash;
	}

	public override bool Equals(object obj)
	{
		TextSpan other = obj as TextSpan;
		if (other == null || other.hash != hash || other.EndIndex - other.StartIndex != EndIndex - StartIndex)
		{
			return false;
		}

		for (int i = StartIndex, j = other.StartIndex; i <= EndIndex; i++, j++)
		{
			if (text[i] != other.text[j])
			{
				return false;
			}
		}

		return true;
	}
}

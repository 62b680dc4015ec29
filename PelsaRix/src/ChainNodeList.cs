/*
 * Turns a TokenList into a list of TextSpan nodes at token, word or character granularity, chosen
 * by the constructor's mode. Tokens of nonzero kind become one node each. In word and character
 * modes a kind-0 token is handed this list to add its own nodes, and a null entry follows each
 * such token. Nodes created through AddNode are also chained in a doubly linked list tracked by
 * First, Last and LinkCount, which Unlink shrinks without touching the indexed list. AssignIndices
 * numbers kind-0 nodes through a dictionary supplied by the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class ChainNodeList : IEnumerable<TextSpan>, IEnumerable
{
	private List<TextSpan> nodes;

	private TextSpan first;

	private TextSpan last;

	private int linkCount;

	private TokenList tokens;

	public int LinkCount
	{
		get
		{
			return this.linkCount;
		}
	}

	public int Count
	{
		get
		{
			return this.nodes.Count;
		}
	}

	public TextSpan First
	{
		get
		{
			return this.first;
		}
	}

	public TextSpan Last
	{
		get
		{
			return this.last;
		}
	}

	public TextSpan this[int index]
	{
		get
		{
			return this.nodes[index];
		}
	}

	public ChainNodeList(TokenList tokens, DiffMode mode)
	{
		this.tokens = tokens;
		DiffMode diffMode = mode;
		switch (diffMode)
		{
			case DiffMode.Tokens:
				this.BuildTokenNodes();
				break;
			case DiffMode.Words:
				this.BuildWordNodes();
				break;
			case DiffMode.Characters:
				this.BuildCharacterNodes();
				break;
		}
	}

	private void BuildTokenNodes()
	{
		this.nodes = new List<TextSpan>(this.tokens.Count);
		foreach (TextToken token in this.tokens)
		{
			this.AddTokenNode(token);
		}
	}

	private void BuildWordNodes()
	{
		int num = 0;
		foreach (TextToken current in this.tokens)
		{
			if (current.Kind != 0)
			{
				num++;
			}
			else
			{
				// Capacity estimate: the token's words plus one slot for the null entry added
				// after them.
				num += current.WordCount + 1;
			}
		}
		this.nodes = new List<TextSpan>(num);
		this.AddWordNodes();
	}

	private void AddWordNodes()
	{
		foreach (TextToken current in this.tokens)
		{
			if (current.Kind != 0)
			{
				this.AddTokenNode(current);
			}
			else
			{
				current.AddWordChanges(this);
				// The null marks the end of a kind-0 token's nodes. The enumerator and the indexer
				// return it too, and AssignIndices skips it.
				this.nodes.Add(null);
			}
		}
	}

	private void BuildCharacterNodes()
	{
		int num = 0;
		foreach (TextToken current in this.tokens)
		{
			if (current.Kind != 0)
			{
				num++;
			}
			else
			{
				num += current.TrimmedLength + 1;
			}
		}
		this.nodes = new List<TextSpan>(num);
		this.AddCharacterNodes();
	}

	private void AddCharacterNodes()
	{
		foreach (TextToken current in this.tokens)
		{
			if (current.Kind != 0)
			{
				this.AddTokenNode(current);
			}
			else
			{
				current.AddCharacterChanges(this);
				this.nodes.Add(null);
			}
		}
	}

	IEnumerator<TextSpan> IEnumerable<TextSpan>.GetEnumerator()
	{
		foreach (TextSpan node in this.nodes)
		{
			yield return node;
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((IEnumerable<TextSpan>)this).GetEnumerator();
	}

	/// <summary>
	/// Removes the node at index from the chain only. It stays in the indexed list, so Count and
	/// the indexer are unchanged. The node must still be linked. When it is the only linked node,
	/// First and Last are cleared whatever index is passed.
	/// </summary>
	public void Unlink(int index)
	{
		if (this.linkCount == 1)
		{
			this.first = null;
			this.last = null;
		}
		else
		{
			TextSpan node = this.nodes[index];
			TextSpan next = node.Next;
			TextSpan previous = node.Previous;
			// Next points toward earlier-added nodes. A null Next therefore means the node is
			// First, and its later neighbour becomes First.
			if (next == null)
			{
				this.first = previous;
				previous.Next = null;
			}
			else
			{
				if (previous == null)
				{
					next.Previous = null;
					this.last = next;
				}
				else
				{
					next.Previous = previous;
					previous.Next = next;
				}
			}
		}
		this.linkCount--;
	}

	/// <summary>
	/// Token-level nodes are not linked into the chain and leave First, Last and LinkCount
	/// unchanged.
	/// </summary>
	private void AddTokenNode(TextToken token)
	{
		int count = this.nodes.Count;
		TextSpan node = new TextSpan(token, count);
		node.RegisterWithOwner();
		this.nodes.Add(node);
	}

	/// <summary>
	/// Appends at the Last end: the old Last gets this node as Previous, and this node's Next is
	/// the old Last. After adding A then B, First is A, Last is B, B.Next is A and A.Previous is B.
	/// </summary>
	public TextSpan AddNode(int offset, int length, int value, TextToken token)
	{
		int count = this.nodes.Count;
		TextSpan node = new TextSpan(offset, length, value, count, this.tokens.TextChars, token);
		if (this.first == null)
		{
			this.first = node;
			node.Next = null;
			node.Previous = null;
			this.linkCount = 1;
		}
		else
		{
			TextSpan previousLast = this.last;
			previousLast.Previous = node;
			node.Next = previousLast;
			node.Previous = null;
			this.linkCount++;
		}
		this.last = node;
		this.nodes.Add(node);
		return node;
	}

	/// <summary>
	/// Kind-0 nodes that the dictionary treats as equal share a bucket. New ones take nextBucket,
	/// and the advanced value is returned. Example: starting at 5 with nodes X, Y and one equal to
	/// X gives 5, 6, 5 and returns 7. Passing 7 and the same dictionary for another list keeps the
	/// numbers consistent across lists.
	/// </summary>
	public int AssignIndices(Dictionary<TextSpan, int> buckets, int nextBucket)
	{
		foreach (TextSpan current in this.nodes)
		{
			if (current != null && current.Kind == 0)
			{
				int num;
				if (buckets.TryGetValue(current, out num))
				{
					current.Bucket = num;
				}
				else
				{
					current.Bucket = nextBucket;
					buckets.Add(current, nextBucket);
					nextBucket++;
				}
			}
		}
		return nextBucket;
	}
}

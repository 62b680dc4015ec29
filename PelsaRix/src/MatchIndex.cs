using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Word-level sibling of CharPositionIndex: pairs the still linked words of two chains by their bucket
/// (equal words share a bucket), right positions in descending order as the LCS needs them.
/// </summary>
internal sealed class MatchIndex : IndexBase
{
	private Dictionary<int, List<int>> positionsByBucket;
	private ChainNodeList sourceChain;
	private ChainNodeList targetChain;

	public MatchIndex(ChainNodeList source, ChainNodeList target)
	{
		sourceChain = source;
		targetChain = target;
		positionsByBucket = new Dictionary<int, List<int>>(AppUtilities.GetPrimeCapacity(target.LinkCount));
	}

	public void ClearPositions()
	{
		foreach (List<int> list in positionsByBucket.Values)
		{
			list.Clear();
		}
	}

	public void BuildIndex()
	{
		List<int> list;
		for (TextSpan span = targetChain.Last; span != null; span = span.Next)
		{
			if (!positionsByBucket.TryGetValue(span.Bucket, out list))
			{
				list = new List<int>();
				positionsByBucket.Add(span.Bucket, list);
			}
			list.Add(span.Order);
		}
	}

	IEnumerator<CharPosition> IEnumerable<CharPosition>.GetEnumerator()
	{
		for (TextSpan span = sourceChain.First; span != null; span = span.Previous)
		{
			List<int> list;
			if (positionsByBucket.TryGetValue(span.Bucket, out list))
			{
				for (int i = 0; i < list.Count; i++)
				{
					CharPosition p;
					p.LeftIndex = span.Order;
					p.RightIndex = list[i];
					yield return p;
				}
			}
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((IEnumerable<CharPosition>)this).GetEnumerator();
	}
}

/*
 * Indexes the characters of one chain of text spans and pairs positions across two chains.
 * BuildIndex records, for each character in the target chain, the Order values of the spans
 * holding it. Enumeration then walks the source chain and yields a CharPosition for each source
 * span and each matching target position. The dictionary persists between builds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

sealed class CharPositionIndex : IndexBase, IEnumerable<CharPosition>
{
    private Dictionary<char, List<Int32>> positionsByChar;
    private ChainNodeList sourceChain;
    private ChainNodeList targetChain;
    private int listCapacity;
    private string separator;

    public CharPositionIndex(ChainNodeList s, ChainNodeList @as)
    {
        this.sourceChain = s;
        this.targetChain = @as;
        this.separator = Strings.Localize(ResourceStrings.GetString(64990));

        Int32 w = AppUtilities.GetPrimeCapacity(512);
        this.positionsByChar = new Dictionary<char, List<Int32>>(w);
        this.listCapacity = this.ComputeListCapacity();
    }

    /// <summary>
    /// Sizes each new per-character list from the target chain length: 1040 links give 20, while
    /// fewer than 52 links give 0 and fall back to 512.
    /// </summary>
    private int ComputeListCapacity()
    {
        int i = this.targetChain.LinkCount / 52;
        if (i > 0)
        {
            return i;
        }
        return 512;
    }

    /// <summary>
    /// Empties every list but keeps its key, so the next BuildIndex refills the existing lists;
    /// without this, a second BuildIndex appends duplicate positions.
    /// </summary>
    public void ClearPositions()
    {
        Dictionary<char, List<int>>.ValueCollection values = this.positionsByChar.Values;
        foreach (List<int> list in values)
        {
            list.Clear();
        }
    }

    public void BuildIndex()
    {
        char c = '\0';
        List<int> list;
        // Starts at Last and follows Next, appending each span's Order in visit order.
        for (TextSpan clump = this.targetChain.Last; clump != null; clump = clump.Next)
        {
            c = clump.CharValue;
            if (this.positionsByChar.TryGetValue(c, out list))
            {
                list.Add(clump.Order);
            }
            else
            {
                list = new List<int>(this.listCapacity);
                list.Add(clump.Order);
                this.positionsByChar.Add(c, list);
            }
        }
    }

    /// <summary>
    /// Runs lazily, reading the dictionary when iterated; a source character with no list yields
    /// nothing.
    /// </summary>
    IEnumerator<CharPosition> IEnumerable<CharPosition>.GetEnumerator()
    {
        for (TextSpan clump = this.sourceChain.First; clump != null; clump = clump.Previous)
        {
            List<int> list;
            this.positionsByChar.TryGetValue(clump.CharValue, out list);
            if (list != null)
            {
                int w = list.Count;
                for (int i = 0; i < w; i++)
                {
                    CharPosition p;
                    p.LeftIndex = clump.Order;
                    p.RightIndex = list[i];
                    yield return p;
                }
            }
        }
        yield break;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return (this as IEnumerable<CharPosition>).GetEnumerator();
    }
}

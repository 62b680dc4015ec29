/// <summary>
/// Finds a longest common subsequence from a stream of (left, right) match pairs. For each length
/// k, thresholds[k] holds the smallest right index that ends a common subsequence of that length,
/// and links[k] holds that subsequence as a backward chain. AddMatches consumes the pairs and
/// TraceMatches reads the longest chain out. Call Reset before feeding the object a new set of
/// pairs.
/// </summary>
internal sealed class LcsMatcher
{
  private int count1;
  private int count2;
  private int maxLength;
  private int[] thresholds;
  private LinkNode[] links;
  private System.Collections.Generic.IEnumerable<CharPosition> pairs;

  public LcsMatcher(int length1, int length2, System.Collections.Generic.IEnumerable<CharPosition> matchPairs)
  {
    pairs = matchPairs;
    count1 = length1;
    count2 = length2;
    maxLength = length1 < length2 ? length1 : length2;
    if (length1 == 0 || length2 == 0)
    {
      throw new CompareException(ResourceStrings.GetString(9941));
    }

    thresholds = new int[maxLength + 1];
    Reset();
  }

  public void Reset()
  {
    if (links == null)
    {
      links = new LinkNode[maxLength + 1];
    }
    else
    {
      System.Array.Clear(links, 0, links.Length);
    }

    InitializeThresholds();
  }

  public void AddMatches(int stage)
  {
    AppContext.GetInstance().DoEvents();
    if (AppFlags.CancelRequested)
    {
      return;
    }

    foreach (var pair in pairs)
    {
      var index1 = pair.LeftIndex;
      var index2 = pair.RightIndex;
      var slot = FindSlot(index2);
      // FindSlot guarantees index2 <= thresholds[slot], and only a strictly smaller index improves
      // the slot. The new node extends the chain of length slot - 1, so links[k] always holds
      // exactly k nodes.
      if (index2 < thresholds[slot])
      {
        thresholds[slot] = index2;
        links[slot] = new LinkNode(index1, index2, links[slot - 1]);
      }
    }
  }

  public int[,] TraceMatches(out int longestRun)
  {
    longestRun = 0;
    var length = 0;
    int index;
    for (index = 0; index <= maxLength; index++)
    {
      // Thresholds rise with the index, so the highest slot not left at the count2 default is the
      // subsequence length. The length is zero when no pair matched or AddMatches returned early
      // on cancellation.
      if (thresholds[index] != count2 && index > length)
      {
        length = index;
      }
    }

    if (length == 0)
    {
      return null;
    }

    var result = new int[length, 2];
    var position = length - 1;
    var runLength = 1;
    var previous1 = -1;
    var previous2 = -1;
    for (var node = links[length]; node != null; node = node.Previous)
    {
      var line1 = node.Line1Index;
      var line2 = node.Line2Index;
      result[position, 0] = line1;
      result[position, 1] = line2;
      // A pair extends the run only when both indices are exactly one below the pair visited
      // before it. For example, (5,7) then (4,6) makes a run of 2, and a following (2,3) ends it.
      if (line1 == previous1 - 1 && line2 == previous2 - 1)
      {
        runLength++;
      }
      else
      {
        if (runLength > longestRun)
        {
          longestRun = runLength;
        }

        runLength = 1;
      }

      position--;
      previous1 = line1;
      previous2 = line2;
    }

    if (runLength > longestRun)
    {
      longestRun = runLength;
    }

    return result;
  }

  private int FindSlot(int value)
  {
    // Searches for the k with thresholds[k-1] < value <= thresholds[k]. With thresholds -1, 2, 5,
    // 9, 9 and value 4, the first mid is 2 and it is returned. A value above every threshold has
    // no slot and throws.
    int low = 1, high = thresholds.Length - 1;
    for (;;)
    {
      if (low > high)
      {
        throw new CompareException(ResourceStrings.GetString(9934));
      }

      var mid = (low + high) / 2;
      int lower = thresholds[mid - 1], upper = thresholds[mid];
      if (value > lower && value <= upper)
      {
        return mid;
      }

      if (value > upper)
      {
        low = mid + 1;
      }
      else
      {
        high = mid - 1;
      }
    }
  }

  private void InitializeThresholds()
  {
    thresholds[0] = -1;
    for (var i = 1; i <= maxLength; i++)
    {
      thresholds[i] = count2;
    }
  }

  private sealed class LinkNode
  {
    public int Line1Index;
    public int Line2Index;
    public LinkNode Previous;

    public LinkNode(int line1Index, int line2Index, LinkNode previous)
    {
      Line1Index = line1Index;
      Line2Index = line2Index;
      Previous = previous;
    }
  }
}

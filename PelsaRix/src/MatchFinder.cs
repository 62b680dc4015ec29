/// <summary>
/// Produces every (left line index, right line index) pair whose tokens share a Key; this is the
/// pair stream LcsMatcher consumes. IndexLines first fills positions with the right-hand line
/// indices for each key. Enumeration then walks the left tokens through NextInBucket and yields one
/// pair per stored right index.
/// </summary>
internal sealed class MatchFinder : System.Collections.Generic.IEnumerable<CharPosition>
{
  private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> positions;
  private TokenList tokens1;
  private TokenList tokens2;
  private string title;

  public MatchFinder(TokenList list1, TokenList list2)
  {
    tokens1 = list1;
    tokens2 = list2;
    title = Strings.Localize(ResourceStrings.GetString(9789));
    var capacity = AppUtilities.GetPrimeCapacity(list2.Count);
    positions = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>(capacity);
  }

  public void ClearPositions()
  {
    // Empties each list but keeps its key, so the next IndexLines refills the same lists. Without
    // this, a second IndexLines call appends every line index again.
    var lists = positions.Values;
    foreach (var list in lists)
    {
      list.Clear();
    }
  }

  public void IndexLines()
  {
    for (var token = tokens2.LastItem; token != null; token = token.Next)
    {
      var key = token.Key;
      System.Collections.Generic.List<int> lines;
      if (positions.TryGetValue(key, out lines))
      {
        lines.Add(token.LineIndex);
      }
      else
      {
        lines = new System.Collections.Generic.List<int>();
        lines.Add(token.LineIndex);
        positions.Add(key, lines);
      }
    }
  }

  System.Collections.Generic.IEnumerator<CharPosition>
    System.Collections.Generic.IEnumerable<CharPosition>.GetEnumerator()
  {
    for (var token = tokens1.FirstItem; token != null; token = token.NextInBucket)
    {
      System.Collections.Generic.List<int> lines;
      // A left token whose key never occurred on the right yields no pairs.
      positions.TryGetValue(token.Key, out lines);
      if (lines == null)
      {
        continue;
      }

      var count = lines.Count;
      for (var i = 0; i < count; i++)
      {
        var pair = new CharPosition();
        pair.LeftIndex = token.LineIndex;
        pair.RightIndex = lines[i];
        yield return pair;
      }
    }
  }

  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
  {
    return ((System.Collections.Generic.IEnumerable<CharPosition>)this).GetEnumerator();
  }
}

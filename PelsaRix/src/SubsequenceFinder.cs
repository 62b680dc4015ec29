/// <summary>
/// Computes a longest strictly increasing subsequence of an integer list and returns the positions
/// of its elements, in ascending order, rather than the values themselves. The one-argument
/// overload allocates the working lists and delegates to the three-argument form, which lets
/// callers reuse the result and predecessor buffers.
/// </summary>
internal class SubsequenceFinder
{
  private SubsequenceFinder()
  {
  }

  public static System.Collections.Generic.List<int> LongestIncreasingSubsequence(System.Collections.Generic.List<int> values)
  {
    System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>(values.Count);
    var predecessors = new System.Collections.Generic.List<int>(values.Count);
    LongestIncreasingSubsequence(values, result, predecessors);
    return result;
  }

  public static void LongestIncreasingSubsequence(System.Collections.Generic.List<int> values, System.Collections.Generic.List<int> result,
    System.Collections.Generic.List<int> predecessors)
  {
    result.Clear();
    if (values.Count < 1)
    {
      return;
    }

    int low, high;
    var count = values.Count;
    predecessors.Clear();
    for (var i = 0; i < count; i++)
    {
      predecessors.Add(0);
    }

    result.Add(0);
    for (var current = 1; current < count; current++)
    {
      if (values[result[result.Count - 1]] < values[current])
      {
        predecessors[current] = result[result.Count - 1];
        result.Add(current);
      }
      else
      {
        low = 0;
        high = result.Count - 1;
        while (low < high)
        {
          var mid = (low + high) / 2;
          if (values[result[mid]] < values[current])
          {
            low = mid + 1;
          }
          else
          {
            high = mid;
          }
        }

        // Replacing the first tail whose value is not smaller keeps each tail as small as
        // possible, while an equal value changes nothing, so ties never lengthen the sequence.
        if (values[current] < values[result[low]])
        {
          if (low > 0)
          {
            predecessors[current] = result[low - 1];
          }

          result[low] = current;
        }
      }
    }

    // This walks the predecessor links back from the last tail; for example, values [3,1,2] end
    // with result [1,2].
    low = result.Count;
    high = result[result.Count - 1];
    while (low-- > 0)
    {
      result[low] = high;
      high = predecessors[high];
    }
  }
}

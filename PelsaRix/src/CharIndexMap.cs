/*
 * Maps each character of an array to the positions where it occurs. Characters are folded to upper
 * case and have quotes normalized when those options are set, so a lookup key matches what was
 * indexed. Each position list is in descending order.
 */
using System;
using System.Collections.Generic;

class CharIndexMap
{
    private Dictionary<char, List<int>> indexMap;

    private bool ignoreCase;
    private bool normalizeQuotes;

    public CharIndexMap(bool ignoreCase, bool normalizeQuotes, char[] chars)
    {
        this.ignoreCase = ignoreCase;

        this.normalizeQuotes = normalizeQuotes;

        indexMap = new Dictionary<char, List<int>>(chars.Length);

        BuildIndex(chars);
    }

    private void BuildIndex(char[] chars)
    {
        int length = chars.Length;

        // Scanning from the end stores indices in descending order, e.g. "abca" gives 'a' -> [3,
        // 0], 'b' -> [1], 'c' -> [2].
        for (int i = length - 1; i >= 0; i--)
        {
            char ch = chars[i];
            if (ignoreCase)
                ch = char.ToUpper(ch);
            if (normalizeQuotes)
                ch = AppHelpers.NormalizeQuoteChar(ch);

            List<int> indices;
            if (indexMap.TryGetValue(ch, out indices))
                indices.Add(i);
            else
            {
                indices = new List<int>();

                indices.Add(i);
                indexMap.Add(ch, indices);
            }
        }
    }

    /// <summary>
    /// returns the indices of the given character, or null
    /// </summary>
    public List<int> Lookup(char ch)
    {
        // Uses the same folding as BuildIndex, or differently cased or quoted keys would miss.
        if (ignoreCase)
            ch = char.ToUpper(ch);
        if (normalizeQuotes)
            ch = AppHelpers.NormalizeQuoteChar(ch);

        List<int> result;
        indexMap.TryGetValue(ch, out result);
        return result;
    }
}

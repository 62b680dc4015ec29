/*
 * Indexes a string array by value, mapping each distinct string to its positions in descending
 * order, so a caller can find where a string occurs. Ordinal comparison, with or without case, is
 * used when whitespace is kept and quotes are not normalized; any other options go to
 * FuzzyStringComparer.
 */
using System;
using System.Collections.Generic;

class StringIndexMap
{
    private Dictionary<string, List<int>> indexMap;

    public StringIndexMap(bool ignoreCase, WorkbookSession.EncodingKind whitespaceHandling, bool normalizeQuotes, string[] texts)
    {
        IEqualityComparer<string> comparer;
        if (whitespaceHandling == WorkbookSession.EncodingKind.KeepWhitespace && !normalizeQuotes)
        {
            if (ignoreCase)
                comparer = StringComparer.OrdinalIgnoreCase;
            else
                comparer = StringComparer.Ordinal;
        }
        else
            comparer = new FuzzyStringComparer(ignoreCase, whitespaceHandling, normalizeQuotes);

        int count = texts.Length;

        indexMap = new Dictionary<string, List<int>>(count, comparer);
        BuildIndex(texts);
    }

    private void BuildIndex(string[] texts)
    {
        int length = texts.Length;

        for (int i = length - 1; i >= 0; i--)
        {
            string str = texts[i];

            List<int> indices;

            // A null entry, indexed here or passed to Lookup, makes the Dictionary throw
            // ArgumentNullException; an absent key in Lookup gives null.
            if (indexMap.TryGetValue(str, out indices))
                indices.Add(i);
            else
            {
                indices = new List<int>();

                indices.Add(i);
                indexMap.Add(str, indices);
            }
        }
    }

    /// <summary>
    /// returns the indices of the given string, or null
    /// </summary>
    public List<int> Lookup(string str)
    {
        List<int> result;

        indexMap.TryGetValue(str, out result);
        return result;
    }
}

using System;
using System.Collections.Generic;

class CharIndexMap
{
    private Dictionary<char, List<int>> indexMap;

    private bool ignoreCase;
    private bool normalizeChars;

    public CharIndexMap(bool ignoreCase, bool normChars, char[] fpVFCharArr)
    {
        this.ignoreCase = ignoreCase;

        normalizeChars = normChars;

        indexMap = new Dictionary<char, List<int>>(fpVFCharArr.Length);

        BuildIndex(fpVFCharArr);
    }

    private void BuildIndex(char[] fpVFCharArr)
    {
        int fpVFArrLen = fpVFCharArr.Length;

        for (int i = fpVFArrLen - 1; i >= 0; i--)
        {
            char ch = fpVFCharArr[i];
            if (ignoreCase)
                ch = char.ToUpper(ch);
            if (normalizeChars)
                ch = AppHelpers.NormalizeQuoteChar(ch);

            List<int> lst;
            if (indexMap.TryGetValue(ch, out lst))
                lst.Add(i);
            else
            {
                lst = new List<int>();

                lst.Add(i);
                indexMap.Add(ch, lst);
            }
        }
    }

    /// <summary>
    /// returns the indices of the given character, or null
    /// </summary>
    public List<int> Lookup(char ch)
    {
        if (ignoreCase)
            ch = char.ToUpper(ch);
        if (normalizeChars)
            ch = AppHelpers.NormalizeQuoteChar(ch);

        List<int> result;
        indexMap.TryGetValue(ch, out result);
        return result;
    }
}

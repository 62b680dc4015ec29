using System;
using System.Collections.Generic;

class StringIndexMap
{
    private Dictionary<string, List<int>> indexMap;

    public StringIndexMap(bool ignoreCase, WorkbookSession.EncodingKind pStringComparison, bool normSpaces, string[] fpVFArr)
    {
        IEqualityComparer<string> iEq;
        if (pStringComparison == WorkbookSession.EncodingKind.KeepWhitespace && !normSpaces)
        {
            if (ignoreCase)
                iEq = StringComparer.OrdinalIgnoreCase;
            else
                iEq = StringComparer.Ordinal;
        }
        else
            iEq = new FuzzyStringComparer(ignoreCase, pStringComparison, normSpaces);

        int fpVLen = fpVFArr.Length;

        indexMap = new Dictionary<string, List<int>>(fpVLen, iEq);
        BuildIndex(fpVFArr);
    }

    private void BuildIndex(string[] fpVFArr)
    {
        int fpVFArrLen = fpVFArr.Length;

        for (int i = fpVFArrLen - 1; i >= 0; i--)
        {
            string str = fpVFArr[i];

            List<int> lst;

            if (indexMap.TryGetValue(str, out lst))
                lst.Add(i);
            else
            {
                lst = new List<int>();

                lst.Add(i);
                indexMap.Add(str, lst);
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

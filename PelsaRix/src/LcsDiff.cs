using System;
using System.Collections.Generic;

sealed class LcsDiff
{
    private bool ignoreCase;
    private WorkbookSession.EncodingKind stringComparison;
    private bool normSpaces;

    // in sync
    private string[] left;
    private string[] right;
    private int leftLength;
    private int rightLength;
    private int minLength;
    private List<int>[] matchLists;

    // in sync
    private int[] thresholds;
    private LcsMatchNode[] links;

    public LcsDiff(string[] s1, string[] s2, bool ignoreCase, WorkbookSession.EncodingKind pStringComparison, bool normSpaces)
    {
        this.ignoreCase = ignoreCase;
        stringComparison = pStringComparison;
        this.normSpaces = normSpaces;


        leftLength = s1.Length;
        rightLength = s2.Length;
        minLength =
            leftLength < rightLength
                ? leftLength
                : rightLength;

        if (leftLength == 0 || rightLength == 0)
            throw new CommandLineException(ResourceStrings.GetString(19841));

        left = s1;
        right = s2;
        matchLists = new List<int>[leftLength];

        thresholds = new int[minLength + 1]; //  place field 0 relates later to state 0
        links = new LcsMatchNode[minLength + 1];
        BuildMatchLists();
        InitThresholds();
    }

    public void ComputeLcs()
    {
        AppContext.GetInstance().DoEvents();
        if (AppFlags.CancelRequested)
            return;

        for (int lb = 0; lb < leftLength; lb++)
        {
            List<int> cxRefs = matchLists[lb];

            if (cxRefs != null)
            {
                int s = cxRefs.Count;

                for (int i = 0; i < s; i++)
                {
                    int sidx = cxRefs[i];
                    int sIdx = FindSlot(sidx);

                    if (sidx < thresholds[sIdx]) // true if it can be appended to an existing serie
                    {
                        thresholds[sIdx] = sidx;
                        links[sIdx] = new LcsMatchNode(lb, sidx, links[sIdx - 1]);
                    }
                }
            }
        }
    }

    public int[,] GetMatchedPairs()
    {
        int placesCount2 = 0;

        for (int i = 0; i <= minLength; i++) // state 0 is included
        {
            if (thresholds[i] != rightLength && i > placesCount2)
                placesCount2 = i;
        }

        if (placesCount2 == 0)
            return null;


        int[,] returnN = new int[placesCount2, 2]; // only places, initial state not included
        int serieIdx = placesCount2 - 1;

        for (LcsMatchNode cN = links[placesCount2]; cN != null; cN = cN.Previous)
        {
            returnN[serieIdx, 0] = cN.LeftIndex;
            returnN[serieIdx, 1] = cN.RightIndex;

            serieIdx--;
        }
        return returnN;
    }

    private int FindSlot(int sidx)
    {
        // binary search -> O(log n)
        int lowIndex = 1;
        int highIndex = thresholds.Length - 1;

        while (lowIndex <= highIndex)
        {
            int midIndex = (lowIndex + highIndex) / 2;

            int loguVal1 = thresholds[midIndex - 1];
            int loguVal2 = thresholds[midIndex];

            if (sidx > loguVal1 && sidx <= loguVal2)
            {
                return midIndex;
            }
            else if (sidx > loguVal2)
                lowIndex = midIndex + 1;
            else
                highIndex = midIndex - 1;
        }

        throw new CommandLineException(ResourceStrings.GetString(19879));
    }

    private void InitThresholds()
    {
        thresholds[0] = -1;
        for (int i = 1; i <= minLength; i++)
            thresholds[i] = rightLength;
    }

    private void BuildMatchLists()
    {
        StringIndexMap indexMap = new StringIndexMap(ignoreCase, stringComparison, normSpaces, right);
        for (int i = 0; i < leftLength; i++)
            matchLists[i] = indexMap.Lookup(left[i]);

    }

    private sealed class LcsMatchNode
    {
        public int LeftIndex;
        public int RightIndex;
        public LcsMatchNode Previous;

        public LcsMatchNode(int leftIndex, int rightIndex, LcsMatchNode previous)
        {
            LeftIndex = leftIndex;
            RightIndex = rightIndex;
            Previous = previous;
        }
    }
}

using System;
using System.Collections.Generic;

sealed class CharLcsDiff
{
    private bool ignoreCase;
    private bool normChars;

    // in sync
    private char[] left;
    private char[] right;
    private int leftLength;
    private int rightLength;
    private int minLength;
    private List<int>[] matchLists;

    // in sync
    private int[] thresholds;
    private CharMatchNode[] links;

    public CharLcsDiff(char[] s1, char[] s2, bool ignoreCase, bool normChars)
    {
        this.ignoreCase = ignoreCase;
        this.normChars = normChars;

        leftLength = s1.Length;
        rightLength = s2.Length;
        minLength =
            leftLength < rightLength
                ? leftLength
                : rightLength;

        if (leftLength == 0 || rightLength == 0)
            throw new CommandLineException(ResourceStrings.GetString(19921));

        left = s1;
        right = s2;
        matchLists = new List<int>[leftLength];

        thresholds = new int[minLength + 1]; //  place field 0 relates later to state 0
        links = new CharMatchNode[minLength + 1];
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

                    if (sidx < thresholds[sIdx])
                    // true if it can be appended to an existing serie
                    {
                        thresholds[sIdx] = sidx;
                        links[sIdx] = new CharMatchNode(lb, sidx,
                                                        links[sIdx - 1]);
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

        for (CharMatchNode cN = links[placesCount2];
             cN != null;
             cN = cN.Previous)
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

        throw new CommandLineException(ResourceStrings.GetString(19959));
    }

    private void InitThresholds()
    {
        thresholds[0] = -1;
        for (int i = 1; i <= minLength; i++)
            thresholds[i] = rightLength;
    }

    private void BuildMatchLists()
    {
        CharIndexMap first = new CharIndexMap(ignoreCase, normChars, right);

        for (int i = 0; i < leftLength; i++)
            matchLists[i] = first.Lookup(left[i]);
    }

    private sealed class CharMatchNode
    {
        public int LeftIndex;
        public int RightIndex;
        public CharMatchNode Previous;

        public CharMatchNode(int leftIndex, int rightIndex, CharMatchNode previous)
        {
            LeftIndex = leftIndex;
            RightIndex = rightIndex;
            Previous = previous;
        }
    }
}

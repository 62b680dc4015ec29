/*
 * Computes a longest common subsequence of two string arrays with a threshold table and
 * back-linked match nodes. Equality is decided by StringIndexMap under the case, whitespace and
 * quote options. Construction rejects empty arrays and builds the tables, and ComputeLcs fills
 * them. GetMatchedPairs then returns the matched (left, right) index pairs in ascending order, or
 * null when nothing matched or the run was cancelled.
 */
using System;
using System.Collections.Generic;

sealed class LcsDiff
{
    private bool ignoreCase;
    private WorkbookSession.EncodingKind whitespaceHandling;
    private bool normalizeQuotes;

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

    public LcsDiff(string[] s1, string[] s2, bool ignoreCase, WorkbookSession.EncodingKind whitespaceHandling, bool normalizeQuotes)
    {
        this.ignoreCase = ignoreCase;
        this.whitespaceHandling = whitespaceHandling;
        this.normalizeQuotes = normalizeQuotes;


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

        for (int leftIndex = 0; leftIndex < leftLength; leftIndex++)
        {
            List<int> matches = matchLists[leftIndex];

            if (matches != null)
            {
                int s = matches.Count;

                for (int i = 0; i < s; i++)
                {
                    int rightIndex = matches[i];
                    // The slot found satisfies thresholds[slot - 1] < rightIndex <=
                    // thresholds[slot], so slot - 1 is the longest run this match can extend.
                    int slot = FindSlot(rightIndex);

                    if (rightIndex < thresholds[slot]) // true if it can be appended to an existing serie
                    {
                        thresholds[slot] = rightIndex;
                        links[slot] = new LcsMatchNode(leftIndex, rightIndex, links[slot - 1]);
                    }
                }
            }
        }
    }

    public int[,] GetMatchedPairs()
    {
        int length = 0;

        // The highest slot no longer at rightLength is the subsequence length; slot 0 never
        // counts, since i > length fails there.
        for (int i = 0; i <= minLength; i++) // state 0 is included
        {
            if (thresholds[i] != rightLength && i > length)
                length = i;
        }

        if (length == 0)
            return null;


        int[,] pairs = new int[length, 2]; // only places, initial state not included
        int pairIndex = length - 1;

        // The chain from links[length] has exactly length nodes, since each node links to the one
        // from the slot below; filling from the back yields ascending pairs.
        for (LcsMatchNode node = links[length]; node != null; node = node.Previous)
        {
            pairs[pairIndex, 0] = node.LeftIndex;
            pairs[pairIndex, 1] = node.RightIndex;

            pairIndex--;
        }
        return pairs;
    }

    private int FindSlot(int rightIndex)
    {
        // binary search -> O(log n)
        int lowIndex = 1;
        int highIndex = thresholds.Length - 1;

        // Searches slots 1 to minLength; with thresholds [-1, 0, 3] and rightIndex 2, mid 1 gives
        // 2 > 0 so low moves to 2, where 0 < 2 <= 3 returns slot 2. The error follows only when
        // rightIndex exceeds every threshold.
        while (lowIndex <= highIndex)
        {
            int midIndex = (lowIndex + highIndex) / 2;

            int lower = thresholds[midIndex - 1];
            int upper = thresholds[midIndex];

            if (rightIndex > lower && rightIndex <= upper)
            {
                return midIndex;
            }
            else if (rightIndex > upper)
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
        StringIndexMap indexMap = new StringIndexMap(ignoreCase, whitespaceHandling, normalizeQuotes, right);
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

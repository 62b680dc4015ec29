/// <summary>
/// Uses the same on-demand block scheme as SparseCellGrid, but for plain strings in 64-slot blocks.
/// The indexer setter stores a non-empty string only into an empty slot, widening the min and max
/// bounds, and the getter returns null for anything not stored. RemoveText empties a slot and, when
/// flags are tracked, marks it so that IsCleared can report it later.
/// </summary>
class SparseTextStore
{
    const int BlockSize = 64;
    int count;

    int minIndex = -1;
    int maxIndex = -1;

    string[][] blocks;

    /// <summary>
    /// This initializer is always replaced in the constructor, which sets either a one-slot table
    /// or null.
    /// </summary>
    bool[][] flagBlocks = new bool[0][];

    /// <summary>
    /// With trackFlags false, flagBlocks is null, so IsCleared is always false and RemoveText sets
    /// no marks.
    /// </summary>
    public SparseTextStore(int capacity, bool trackFlags)
    {
        blocks = new string[1][];
        if (trackFlags)
        {
            flagBlocks = new bool[1][];
            return;
        }
        flagBlocks = null;
    }

    /// <summary>
    /// Grows to at least double: length 2 needing 3 becomes 4, while length 1 needing 5 becomes 5.
    /// Existing blocks are carried over.
    /// </summary>
    void GrowBlocks(int requiredLength)
    {
        int oldLength = blocks.GetLength(0);
        int doubledLength = oldLength * 2;
        if (requiredLength < doubledLength)
        {
            requiredLength = doubledLength;
        }
        var newBlocks = new string[requiredLength][];
        for (int i = 0; i < oldLength; i++)
        {
            newBlocks[i] = blocks[i];
        }
        blocks = (newBlocks);
    }

    void GrowFlagBlocks(int requiredLength)
    {
        int oldLength = flagBlocks.GetLength(0);
        int doubledLength = oldLength * 2;
        if (requiredLength < doubledLength)
        {
            requiredLength = doubledLength;
        }
        var newBlocks = new bool[requiredLength][];
        for (int i = 0; i < oldLength; i++)
        {
            newBlocks[i] = flagBlocks[i];
        }
        flagBlocks = (newBlocks);
    }

    /// <summary>
    /// Unlike SparseCellGrid, create only grows the table and still returns null for a block that
    /// has never been used; the indexer setter allocates it. Position 130 maps to block 2, offset
    /// 2.
    /// </summary>
    string[] GetBlock(int index, bool create)
    {
        int blockIndex = index / BlockSize;
        int lastBlock = blocks.GetLength(0) - 1;
        if (create)
        {
            if (lastBlock < blockIndex)
            {
                GrowBlocks(blockIndex + 1);
            }
            return (blocks[blockIndex]);
        }
        if (lastBlock < blockIndex)
        {
            return (null);
        }
        return (blocks[blockIndex]);
    }

    bool[] GetFlagBlock(int index, bool create)
    {
        if (flagBlocks == null)
        {
            return (null);
        }
        int blockIndex = index / BlockSize;
        int lastBlock = flagBlocks.GetLength(0) - 1;
        if (create)
        {
            if (lastBlock < blockIndex)
            {
                GrowFlagBlocks(blockIndex + 1);
            }
            return (flagBlocks[blockIndex]);
        }
        if (lastBlock < blockIndex)
        {
            return (null);
        }
        return (flagBlocks[blockIndex]);
    }

    public int Count
    {
        get
        {
            return (count);
        }
    }

    public int MinIndex
    {
        get
        {
            if (count <= 0)
            {
                return (-1);
            }
            return (minIndex);
        }
    }

    public int MaxIndex
    {
        get
        {
            if (count <= 0)
            {
                return (-1);
            }
            return (maxIndex);
        }
    }

    /// <summary>
    /// Reading an unallocated or unset position gives null, the same value that marks an empty
    /// slot.
    /// </summary>
    public string this[int position]
    {
        get
        {
            if (blocks == null)
            {
                return (null);
            }
            string[] block = GetBlock(position, false);
            if (block == null)
            {
                return (null);
            }
            return (block[position % BlockSize]);
        }
        set
        {
            // Null or empty strings are ignored, and a slot that already holds text keeps it, so a
            // second write to the same position has no effect and count stays the same.
            if (value == null || value == string.Empty)
            {
                return;
            }
            if (position < minIndex || minIndex == -1)
            {
                minIndex = position;
            }
            if (position > maxIndex || maxIndex == -1)
            {
                maxIndex = position;
            }
            int offset = position % BlockSize;
            int blockIndex = position / BlockSize;
            string[] block = GetBlock(position, true);
            // First write into this block: allocate its 64 slots, then store the value and count
            // it.
            if (block == null)
            {
                blocks[blockIndex] = block = new string[BlockSize];
                block[offset] = value;
                count++;
                return;
            }
            if (block[offset] == null)
            {
                block[offset] = value;
                count++;
            }
        }
    }

    /// <summary>
    /// A mark persists after text is written there again and after the store empties.
    /// </summary>
    public bool IsCleared(int index)
    {
        bool[] flags = GetFlagBlock(index, false);
        if (flags == null)
        {
            return (false);
        }
        return (flags[index % BlockSize]);
    }

    /// <summary>
    /// count drops only if the slot held text. At count 0 the table shrinks back to one slot and
    /// the bounds reset to -1; while text remains, the bounds are not narrowed.
    /// </summary>
    public void RemoveText(int index)
    {
        int offset = index % BlockSize;
        int blockIndex = index / BlockSize;
        if (blocks != null)
        {
            string[] texts = GetBlock(index, false);
            if (texts != null && texts[offset] != null)
            {
                texts[offset] = null;
                count--;
            }
            if (count == 0)
            {
                blocks = new string[1][];
                minIndex = maxIndex = -1;
            }
        }
        if (flagBlocks == null)
        {
            return;
        }
        // This may return null after growing the table, so the flag block is allocated here.
        bool[] flags = GetFlagBlock(index, true);
        if (flags == null)
        {
            flagBlocks[blockIndex] = flags = new bool[BlockSize];
            flags[offset] = true;
            return;
        }
        flags[offset] = true;
    }
}

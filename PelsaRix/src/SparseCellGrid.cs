/// <summary>
/// Stores cell records at integer positions in 32-slot blocks allocated on demand, so a few
/// far-apart cells do not need one large array. SetCell adds a record only when its slot is empty
/// and widens the tracked min and max index; the indexer returns a shared default record for
/// positions whose block was never allocated. ClearCell empties a slot and, when trackFlags was set
/// at construction, marks it in a parallel flag-block table that IsCleared reads. GetUnionRange
/// combines the bounds of two grids, either of which may be null or empty.
/// </summary>
class SparseCellGrid
{
    /// <summary>
    /// Position p lives in block p / 32 at offset p % 32; for example, 70 is block 2, offset 6.
    /// </summary>
    const int BlockSize = 32;

    /// <summary>
    /// count tracks slots whose hasValue is set. minIndex and maxIndex use -1 for "nothing stored",
    /// and the MinIndex and MaxIndex properties also return -1 whenever count is 0.
    /// </summary>
    int count;

    int minIndex = -1;

    int maxIndex = -1;

    CellGrid.CellInfo[][] blocks;

    bool[][] flagBlocks;

    /// <summary>
    /// Returned for positions with no allocated block, so callers get a default record with
    /// hasValue false instead of null.
    /// </summary>
    readonly CellGrid.CellInfo emptyCell = new CellGrid.CellInfo();

    /// <summary>
    /// The block table starts with one empty slot and grows on demand. Without trackFlags,
    /// flagBlocks stays null, so IsCleared is always false and ClearCell marks nothing.
    /// </summary>
    public SparseCellGrid(int capacity, bool trackFlags)
    {
        blocks = new CellGrid.CellInfo[1][];
        if (trackFlags)
        {
            flagBlocks = new bool[1][];
            return;
        }
        flagBlocks = null;
    }

    /// <summary>
    /// Grows to at least double the current length: length 4 needing 5 becomes 8, and length 1
    /// needing 3 becomes 3. Existing block references are copied; new slots stay null.
    /// </summary>
    void GrowBlocks(int requiredLength)
    {
        int oldLength = blocks.GetLength(0);
        int doubledLength = oldLength * 2;
        if (requiredLength < doubledLength)
        {
            requiredLength = doubledLength;
        }
        var newBlocks = new CellGrid.CellInfo[requiredLength][];
        for (int i = 0; i < oldLength; i++)
        {
            newBlocks[i] = blocks[i];
        }
        blocks = (newBlocks);
    }

    /// <summary>
    /// Same doubling rule for the flag table; it is reached only when flagBlocks is not null.
    /// </summary>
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
    /// With create, the table grows to reach the block and the block is allocated if it is missing,
    /// so the result is never null. Without create, a block past the end of the table or not yet
    /// allocated yields null.
    /// </summary>
    CellGrid.CellInfo[] GetBlock(int index, bool create)
    {
        int blockIndex = index / BlockSize;
        int lastBlock = blocks.GetLength(0) - 1;
        if (create)
        {
            if (lastBlock < blockIndex)
            {
                GrowBlocks(blockIndex + 1);
            }
            if (blocks[blockIndex] == null)
            {
                blocks[blockIndex] = new CellGrid.CellInfo[BlockSize];
            }
            return (blocks[blockIndex]);
        }
        if (lastBlock < blockIndex)
        {
            return (null);
        }
        return (blocks[blockIndex]);
    }

    /// <summary>
    /// Unlike GetBlock, this never allocates the bool[] itself, even with create; it only grows the
    /// table. ClearCell therefore allocates the block when null comes back. It returns null
    /// whenever flags are not tracked.
    /// </summary>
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

    /// <summary>
    /// A negative argument means "no bound", so the other value wins: MinOf(-1, 7) is 7 and
    /// MinOf(3, 7) is 3.
    /// </summary>
    static int MinOf(int first, int second)
    {
        if (first < 0)
        {
            return (second);
        }
        if (second < 0)
        {
            return (first);
        }
        if (first >= second)
        {
            return (second);
        }
        return (first);
    }

    /// <summary>
    /// Mirrors MinOf: MaxOf(-1, 7) is 7, MaxOf(3, 7) is 7, and two negatives return the second.
    /// </summary>
    static int MaxOf(int first, int second)
    {
        if (first < 0)
        {
            return (second);
        }
        if (second < 0)
        {
            return (first);
        }
        if (second <= first)
        {
            return (first);
        }
        return (second);
    }

    /// <summary>
    /// Returns the index span covering both grids, skipping any grid that is null or has no cells.
    /// A first grid spanning 3..10 and a second spanning 5..20 give 3..20. When neither contributes
    /// a cell, both bounds are -1 and isEmpty is true.
    /// </summary>
    public static void GetUnionRange(SparseCellGrid first, SparseCellGrid second, out int minIndex, out int maxIndex, out bool isEmpty)
    {
        if (first != null && second != null)
        {
            if (first.CellCount > 0 && second.CellCount > 0)
            {
                minIndex = MinOf(first.MinIndex, second.MinIndex);
                maxIndex = MaxOf(first.MaxIndex, second.MaxIndex);
                isEmpty = false;
                return;
            }
            if (second.CellCount > 0)
            {
                minIndex = second.MinIndex;
                maxIndex = second.MaxIndex;
                isEmpty = false;
                return;
            }
            if (first.CellCount > 0)
            {
                minIndex = first.MinIndex;
                maxIndex = first.MaxIndex;
                isEmpty = false;
                return;
            }
            minIndex = maxIndex = -1;
            isEmpty = true;
            return;
        }
        if (first != null)
        {
            if (first.CellCount > 0)
            {
                minIndex = first.MinIndex;
                maxIndex = first.MaxIndex;
                isEmpty = false;
                return;
            }
            minIndex = maxIndex = -1;
            isEmpty = true;
            return;
        }
        if (second != null)
        {
            if (second.CellCount > 0)
            {
                minIndex = second.MinIndex;
                maxIndex = second.MaxIndex;
                isEmpty = false;
                return;
            }
            minIndex = maxIndex = -1;
            isEmpty = true;
            return;
        }
        {
            minIndex = maxIndex = -1;
            isEmpty = true;
            return;
        }
    }

    public int CellCount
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
    /// These group setters allocate the block if needed but leave hasValue, count and the min and
    /// max bounds untouched, so setting a group on an empty slot does not make it count as a cell.
    /// </summary>
    public void SetCellGroup(int index, CellGrid.CellGroup group)
    {
        int offset = index % BlockSize;
        CellGrid.CellInfo[] block = GetBlock(index, true);
        block[offset].group = (group);
    }

    public void SetGroupStart(int index, bool isGroupStart)
    {
        int offset = index % BlockSize;
        CellGrid.CellInfo[] block = GetBlock(index, true);
        block[offset].isGroupStart = (isGroupStart);
    }

    public void SetGroupStartAndGroup(int index, bool isGroupStart, CellGrid.CellGroup group)
    {
        int offset = index % BlockSize;
        CellGrid.CellInfo[] block = GetBlock(index, true);
        block[offset].isGroupStart = (isGroupStart);
        block[offset].group = (group);
    }

    /// <summary>
    /// column is 1-based: column 1 is stored at index 0. Null or empty text is ignored, and a slot
    /// that already holds a value is kept, so the first value written wins. Each new cell also
    /// resets isGroupStart and group, so the group setters must run after SetCell, not before.
    /// </summary>
    public void SetCell(int row, int column, string text, string formula)
    {
        if (text == null || text == string.Empty)
        {
            return;
        }
        int index = column - 1;
        // Bounds widen before the value is stored; -1 in either field means nothing has been
        // stored yet.
        if (index < minIndex || minIndex == -1)
        {
            minIndex = index;
        }
        if (index > maxIndex || maxIndex == -1)
        {
            maxIndex = index;
        }
        int offset = index % BlockSize;
        int blockIndex = index / BlockSize;
        CellGrid.CellInfo[] block = GetBlock(index, true);
        if (block == null) 
        {
            blocks[blockIndex] = block = new CellGrid.CellInfo[BlockSize];
            block[offset].hasValue = true;
            block[offset].row = row;
            block[offset].column = column;
            block[offset].text = text;
            block[offset].formula = formula;
            block[offset].isGroupStart = false;
            block[offset].group = null;
            count++;
            return;
        }
        if (!block[offset].hasValue)
        {
            block[offset].hasValue = true;
            block[offset].row = row;
            block[offset].column = column;
            block[offset].text = text;
            block[offset].formula = formula;
            block[offset].isGroupStart = false;
            block[offset].group = null;
            count++;
        }
    }

    /// <summary>
    /// Positions in unallocated blocks yield the shared emptyCell. Positions in an allocated block
    /// return the stored slot, which may itself still be a default record.
    /// </summary>
    public CellGrid.CellInfo this[int position]
    {
        get
        {
            if (blocks == null)
            {
                return (emptyCell);
            }
            CellGrid.CellInfo[] block = GetBlock(position, false);
            if (block == null)
            {
                return (emptyCell);
            }
            return (block[position % BlockSize]);
        }
    }

    /// <summary>
    /// True only for positions passed to ClearCell while flags are tracked. The mark stays if a
    /// value is later stored there again, and it survives the reset when count reaches 0.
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
    /// Empties the slot and lowers count only if it held a value. When count reaches 0, the block
    /// table is replaced and the bounds return to -1. Otherwise minIndex and maxIndex are left as
    /// they were, so removing the outermost cell does not shrink the range. The flag is set even if
    /// the slot was already empty.
    /// </summary>
    public void ClearCell(int index)
    {
        int offset = index % BlockSize;
        int blockIndex = index / BlockSize;
        if (blocks != null)
        {
            CellGrid.CellInfo[] cells = GetBlock(index, false);
            if (cells != null && cells[offset].hasValue)
            {
                cells[offset].text = null;
                cells[offset].formula = null;
                cells[offset].hasValue = false;
                count--;
            }
            if (count == 0)
            {
                blocks = new CellGrid.CellInfo[1][];
                minIndex = maxIndex = -1;
            }
        }
        if (flagBlocks == null)
        {
            return;
        }
        // GetFlagBlock grows the table but may return null, so the flag block is allocated here on
        // first use.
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

using System;
using System.Collections.Generic;

/// <summary>
/// Maps a row or column of an aligned sheet back to its position before the blank rows and columns
/// were inserted; 0 for an inserted position. An axis that is not aligned maps to itself.
/// </summary>
internal sealed class IndexMapper
{
    private readonly InsertedSpans rowSpans;
    private readonly InsertedSpans columnSpans;

    public IndexMapper(bool rowsAligned, bool columnsAligned)
    {
        rowSpans = rowsAligned ? new InsertedSpans() : null;
        columnSpans = columnsAligned ? new InsertedSpans() : null;
    }

    // count blank rows inserted at row, in the positions of the sheet at that time
    public void AddRowSpan(int row, int count)
    {
        if (rowSpans != null)
        {
            rowSpans.Add(row, count);
        }
    }

    public void AddColumnSpan(int column, int count)
    {
        if (columnSpans != null)
        {
            columnSpans.Add(column, count);
        }
    }

    // called once after all insertions
    public void BuildTables()
    {
        if (rowSpans != null)
        {
            rowSpans.Build();
        }

        if (columnSpans != null)
        {
            columnSpans.Build();
        }
    }

    public int MapRow(int row)
    {
        return rowSpans == null ? row : rowSpans.Map(row);
    }

    public int MapColumn(int column)
    {
        return columnSpans == null ? column : columnSpans.Map(column);
    }

    private sealed class InsertedSpans
    {
        // inserted blocks in the current positions
        private readonly List<int> starts = new List<int>();
        private readonly List<int> lengths = new List<int>();
        // the same blocks sorted, with the number of inserted positions up to the end of each
        private int[] tableStarts;
        private int[] tableEnds;
        private int[] insertedBefore;

        public void Add(int position, int count)
        {
            // earlier blocks at or after the position move down; a block the position falls into is split
            for (int i = 0, n = starts.Count; i < n; i++)
            {
                int start = starts[i];
                if (start >= position)
                {
                    starts[i] = start + count;
                }
                else if (start + lengths[i] > position)
                {
                    starts.Add(position + count);
                    lengths.Add(start + lengths[i] - position);
                    lengths[i] = position - start;
                }
            }

            starts.Add(position);
            lengths.Add(count);
        }

        public void Build()
        {
            int count = starts.Count;
            tableStarts = starts.ToArray();
            int[] sortedLengths = lengths.ToArray();
            Array.Sort(tableStarts, sortedLengths);
            tableEnds = new int[count];
            insertedBefore = new int[count];
            int total = 0;
            for (int i = 0; i < count; i++)
            {
                tableEnds[i] = tableStarts[i] + sortedLengths[i] - 1;
                total += sortedLengths[i];
                insertedBefore[i] = total;
            }
        }

        public int Map(int position)
        {
            // the last block starting at or before the position
            int index = Array.BinarySearch(tableStarts, position);
            if (index < 0)
            {
                index = ~index - 1;
            }

            if (index < 0)
            {
                return position;
            }

            if (position <= tableEnds[index])
            {
                return 0;
            }

            return position - insertedBefore[index];
        }
    }
}

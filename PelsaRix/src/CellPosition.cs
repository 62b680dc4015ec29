using System;

/// <summary>
/// A cell of a sheet; equal when row and column are equal, ordered by row, then column.
/// </summary>
internal struct CellPosition : IEquatable<CellPosition>, IComparable<CellPosition>
{
    private readonly int row;
    private readonly int column;

    public CellPosition(int row, int column)
    {
        this.row = row;
        this.column = column;
    }

    public int Row
    {
        get { return row; }
    }

    public int Column
    {
        get { return column; }
    }

    public bool Equals(CellPosition other)
    {
        return row == other.row && column == other.column;
    }

    public override bool Equals(object obj)
    {
        return obj is CellPosition && Equals((CellPosition)obj);
    }

    public override int GetHashCode()
    {
        return (row << 14) ^ column;
    }

    public int CompareTo(CellPosition other)
    {
        return row != other.row ? row.CompareTo(other.row) : column.CompareTo(other.column);
    }
}

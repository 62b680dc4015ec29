/*
 * Holds one side of a spreadsheet comparison as sparse rows of cell text and formulas, keyed by
 * 1-based Excel row and column. When a parent grid is set, SetCellFormula compares each incoming
 * value with the parent's cell. A match clears the parent's cell instead of being stored, so both
 * grids keep only cells that differ. AssignMergeGroups then joins neighbouring cells with equal
 * formulas into CellGroups. MergeWith splits this grid's groups along the group boundaries of
 * another grid so the regions line up. Every row created is appended to the changedRows list
 * shared with the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class CellGrid
{
	/// <summary>
	/// Sorting by Excel row index lets AssignMergeGroups walk rowList from top to bottom, even
	/// though rows are added in arrival order.
	/// </summary>
	private class RowEntry : IComparable<CellGrid.RowEntry>
	{
		private int index;

		public SparseCellGrid Cells;

		public RowEntry(int index, CellGrid owner)
		{
			this.index = index;
			// Each row gets storage for the full column range. The owner's standalone flag is read
			// at this point, so rows created before Parent is set keep the standalone setting.
			this.Cells = new SparseCellGrid(ExcelVersionInfo.MaxColumns, owner.isStandalone);
		}

		public int CompareTo(CellGrid.RowEntry obj)
		{
			return this.index.CompareTo(obj.index);
		}
	}

	/// <summary>
	/// A set of cells kept as two parallel lists, where cell i is (rows[i], columns[i]). Every
	/// change goes through AddCell or RemoveCellAt so the two lists stay the same length.
	/// </summary>
	internal class CellGroup
	{
		private bool isMarked;

		private List<int> rows = new List<int>(32);

		private List<int> columns = new List<int>(32);

		private int groupId;

		public bool IsMarked
		{
			get
			{
				return this.isMarked;
			}
			set
			{
				this.isMarked = value;
			}
		}

		public int CellCount
		{
			get
			{
				return this.rows.Count;
			}
		}

		public List<int> RowIndexes
		{
			get
			{
				return this.rows;
			}
		}

		public List<int> ColumnIndexes
		{
			get
			{
				return this.columns;
			}
		}

		public int GroupId
		{
			get
			{
				return this.groupId;
			}
		}

		public CellGroup(int groupId)
		{
			this.groupId = groupId;
		}

		/// <summary>
		/// The first cell is the one added first; on an empty group the list indexer throws.
		/// </summary>
		public void GetFirstCell(out int row, out int column)
		{
			row = this.rows[0];
			column = this.columns[0];
		}

		/// <summary>
		/// Feeds every cell to a SegmentBuilder in stored order and returns the segments it holds
		/// after Complete.
		/// </summary>
		public List<string> GetAddressSegments(bool useR1C1)
		{
			SegmentBuilder builder = new SegmentBuilder();
			if (useR1C1)
			{
				builder.UseR1C1 = true;
			}
			int count = this.rows.Count;
			for (int i = 0; i < count; i++)
			{
				builder.TrackPosition(this.rows[i], this.columns[i]);
			}
			builder.Complete();
			return builder.Segments;
		}

		/// <summary>
		/// Every cell must map to a nonzero row and column through mapper. Otherwise the single
		/// resource message is returned at once and no partial address list is built.
		/// </summary>
		public string FormatAddresses(IndexMapper mapper, bool useR1C1)
		{
			SegmentBuilder builder = new SegmentBuilder();
			if (useR1C1)
			{
				builder.UseR1C1 = true;
			}
			int count = this.rows.Count;
			for (int i = 0; i < count; i++)
			{
				int num = this.rows[i];
				int num2 = this.columns[i];
				int num3 = mapper.MapRow(num);
				int num4 = mapper.MapColumn(num2);
				if (num3 != 0 && num4 != 0)
				{
					builder.TrackPosition(num3, num4);
				}
				else
				{
					return ResourceStrings.GetString(19139);
				}
			}
			builder.Complete();
			bool flag = true;
			StringBuilder stringBuilder = new StringBuilder();
			List<string> segments = builder.Segments;
			// The separator goes only between segments: segments A, B and C give A, separator, B,
			// separator, C, and no segments give an empty string.
			foreach (string current in segments)
			{
				if (flag)
				{
					stringBuilder.Append(current);
				}
				else
				{
					stringBuilder.Append(ResourceStrings.GetString(19150));
					stringBuilder.Append(current);
				}
				flag = false;
			}
			return stringBuilder.ToString();
		}

		public void RemoveCellAt(int index)
		{
			this.rows.RemoveAt(index);
			this.columns.RemoveAt(index);
		}

		/// <summary>
		/// Linear scan that returns the position of the first matching cell, or -1 when the cell is
		/// absent.
		/// </summary>
		public int IndexOfCell(int row, int column)
		{
			int result = -1;
			int count = this.rows.Count;
			for (int i = 0; i < count; i++)
			{
				if (column == this.columns[i] && row == this.rows[i])
				{
					result = i;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// The comparison is order-sensitive: both groups must list the same cells in the same
		/// order, so the same cells added in a different order compare unequal.
		/// </summary>
		public bool SameCellsAs(CellGrid.CellGroup other)
		{
			bool flag = true;
			int count = this.rows.Count;
			List<int> list = other.rows;
			if (count == list.Count)
			{
				List<int> list2 = other.columns;
				for (int i = 0; i < count; i++)
				{
					if (this.rows[i] != list[i] || this.columns[i] != list2[i])
					{
						flag = false;
						break;
					}
				}
			}
			else
			{
				flag = false;
			}
			return flag;
		}

		public void AddCell(int row, int column)
		{
			this.rows.Add(row);
			this.columns.Add(column);
		}
	}

	/// <summary>
	/// The row and column fields are compared and grouped as 1-based Excel indexes, while the
	/// SparseCellGrid slot used to read a cell is column minus one.
	/// </summary>
	public struct CellInfo
	{
		public bool hasValue;

		public int row;

		public int column;

		public string text;

		public string formula;

		public bool isGroupStart;

		public CellGrid.CellGroup group;
	}

	/// <summary>
	/// The same RowEntry objects appear in both collections: the dictionary serves lookups and
	/// rowList serves sorted traversal.
	/// </summary>
	private Dictionary<int, CellGrid.RowEntry> rowsByIndex;

	private List<CellGrid.RowEntry> rowList;

	/// <summary>
	/// This list is owned by the caller; each row index is appended once, the first time its row
	/// entry is created.
	/// </summary>
	private List<int> changedRows;

	private CellGrid parent;

	private int nextGroupId;

	private bool ignoreCase;

	private bool ignoreSmartCharDiffs;

	private WorkbookSession.EncodingKind whitespaceHandling;

	private WorkbookSession.FormatKind numericMode;

	private double absoluteTolerance;

	private double relativeTolerance;

	private int decimalPlaces;

	private bool roundAwayFromZero;

	/// <summary>
	/// Groups created by AssignMergeGroups; MergeWith sets this field to null when it finishes.
	/// </summary>
	private List<CellGrid.CellGroup> groups;

	private bool isStandalone;

	/// <summary>
	/// Returns null for rows that hold no stored cells.
	/// </summary>
	public SparseCellGrid this[int excelRowIndex]
	{
		get
		{
			CellGrid.RowEntry entry;
			if (this.rowsByIndex.TryGetValue(excelRowIndex, out entry))
			{
				return entry.Cells;
			}
			return null;
		}
	}

	/// <summary>
	/// Setting a non-null parent makes later SetCellFormula calls compare against it and marks rows
	/// created afterwards as non-standalone. Setting null leaves isStandalone unchanged.
	/// </summary>
	public CellGrid Parent
	{
		set
		{
			this.parent = value;
			if (value != null)
			{
				this.isStandalone = false;
			}
		}
	}

	public CellGrid(List<int> changedRows, WorkbookSession session)
	{
		this.rowsByIndex = new Dictionary<int, CellGrid.RowEntry>(16411);
		this.rowList = new List<CellGrid.RowEntry>(8192);
		this.groups = new List<CellGrid.CellGroup>(512);
		this.isStandalone = true;
		this.changedRows = changedRows;
		this.ignoreCase = session.IgnoreCase;
		this.ignoreSmartCharDiffs = session.IgnoreSmartCharDiffs;
		this.whitespaceHandling = session.WhitespaceHandling;
		this.numericMode = session.NumericMode;
		this.absoluteTolerance = session.AbsoluteTolerance;
		this.relativeTolerance = session.RelativeTolerance;
		this.decimalPlaces = session.DecimalPlaces;
		this.roundAwayFromZero = session.RoundAwayFromZero;
		this.nextGroupId = 0;
	}

	/// <summary>
	/// Returns false as soon as any listed cell already holds a value. Rows without an entry count
	/// as free, and empty lists return true. Columns are 1-based and shifted to 0-based slots.
	/// </summary>
	public bool AreCellsFree(List<int> rows, List<int> columns)
	{
		bool result = true;
		int num = -1;
		CellGrid.RowEntry entry = null;
		int count = rows.Count;
		for (int i = 0; i < count; i++)
		{
			int key = rows[i];
			CellGrid.RowEntry entry2;
			// When consecutive cells share a row, the previous row's entry is reused to save a
			// dictionary lookup. The cache is updated only when the row exists.
			if (key == num)
			{
				entry2 = entry;
			}
			else
			{
				this.rowsByIndex.TryGetValue(key, out entry2);
			}
			if (entry2 != null)
			{
				int key2 = columns[i];
				if (entry2.Cells[key2 - 1].hasValue)
				{
					result = false;
					break;
				}
				num = key;
				entry = entry2;
			}
		}
		return result;
	}

	/// <summary>
	/// Handles each of this grid's groups in turn. If other has a group starting at the same first
	/// cell with the same cells in the same order, nothing changes; otherwise the group is split by
	/// the groups of other that its cells fall into. Call this after AssignMergeGroups. Because
	/// groups becomes null at the end, a later AssignMergeGroups would fail as soon as it added a
	/// new group.
	/// </summary>
	public void MergeWith(CellGrid other)
	{
		int num = -1;
		SparseCellGrid cells = null;
		Dictionary<int, object> dictionary = new Dictionary<int, object>(521);
		List<CellGrid.CellGroup> list = new List<CellGrid.CellGroup>(512);
		List<CellGrid.CellGroup> list2 = new List<CellGrid.CellGroup>(512);
		foreach (CellGrid.CellGroup current in this.groups)
		{
			int rowIndex;
			int columnIndex;
			current.GetFirstCell(out rowIndex, out columnIndex);
			SparseCellGrid cells2 = null;
			if (rowIndex == num)
			{
				cells2 = cells;
			}
			else
			{
				CellGrid.RowEntry entry;
				if (other.rowsByIndex.TryGetValue(rowIndex, out entry))
				{
					cells2 = entry.Cells;
				}
			}
			bool flag = false;
			if (cells2 != null)
			{
				CellGrid.CellInfo cell = cells2[columnIndex - 1];
				if (cell.hasValue && cell.isGroupStart && current.SameCellsAs(cell.group))
				{
					flag = true;
				}
				cells = cells2;
				num = rowIndex;
			}
			if (!flag)
			{
				this.CollectOverlappingGroups(current, other, dictionary, list);
				// A split happens only when at least one overlapping group was found and their
				// number differs from the cell count. For example, a three-cell group whose cells
				// sit in three different groups of other is left whole.
				if (list.Count > 0 && list.Count != current.CellCount)
				{
					this.SplitGroup(current, list2, list);
					this.ApplyGroups(current, list2);
				}
				// The scratch dictionary and lists are reused for every group, so they must be
				// emptied before the next one.
				dictionary.Clear();
				list.Clear();
				list2.Clear();
			}
		}
		this.groups = null;
	}

	/// <summary>
	/// Points every cell of each new group at that group and flags its first cell as the group
	/// start. The rows are looked up in this grid, which holds them because the cells came from one
	/// of its own groups.
	/// </summary>
	private void ApplyGroups(CellGrid.CellGroup source, List<CellGrid.CellGroup> newGroups)
	{
		int num = -1;
		SparseCellGrid cells = null;
		foreach (CellGrid.CellGroup current in newGroups)
		{
			List<int> rowIndexes = current.RowIndexes;
			List<int> columnIndexes = current.ColumnIndexes;
			int count = rowIndexes.Count;
			bool flag = true;
			for (int i = 0; i < count; i++)
			{
				int key = rowIndexes[i];
				int key2 = columnIndexes[i];
				SparseCellGrid cells2 = null;
				if (key == num)
				{
					cells2 = cells;
				}
				else
				{
					CellGrid.RowEntry entry;
					if (this.rowsByIndex.TryGetValue(key, out entry))
					{
						cells2 = entry.Cells;
					}
				}
				int column = key2 - 1;
				cells2.SetCellGroup(column, current);
				if (flag)
				{
					cells2.SetGroupStart(column, true);
					flag = false;
				}
				num = key;
				cells = cells2;
			}
		}
		// Cells covered by no group of other stay in source. Its first remaining cell is flagged
		// as the start, because the original first cell may have moved into a new group.
		if (source.CellCount > 0)
		{
			int row;
			int column2;
			source.GetFirstCell(out row, out column2);
			CellGrid.RowEntry entry2 = this.rowsByIndex[row];
			SparseCellGrid cells3 = entry2.Cells;
			cells3.SetGroupStart(column2 - 1, true);
		}
	}

	/// <summary>
	/// Builds one new group, with a fresh id from this grid, for each overlapping group of other.
	/// Into it go that group's cells still present in source. Each moved cell is removed from
	/// source, so it lands in only one new group, and new groups list cells in other's order.
	/// </summary>
	private void SplitGroup(CellGrid.CellGroup source, List<CellGrid.CellGroup> newGroups, List<CellGrid.CellGroup> overlapping)
	{
		foreach (CellGrid.CellGroup current in overlapping)
		{
			CellGrid.CellGroup group = new CellGrid.CellGroup(this.nextGroupId++);
			newGroups.Add(group);
			List<int> rowIndexes = current.RowIndexes;
			List<int> columnIndexes = current.ColumnIndexes;
			int count = rowIndexes.Count;
			for (int i = 0; i < count; i++)
			{
				int num = rowIndexes[i];
				int num2 = columnIndexes[i];
				int index = source.IndexOfCell(num, num2);
				if (index != -1)
				{
					group.AddCell(num, num2);
					source.RemoveCellAt(index);
				}
			}
		}
	}

	/// <summary>
	/// Adds to overlapping every group of other that holds a value at any cell of source, once each
	/// and in first-seen order. seenGroups acts as a set of other's group ids.
	/// </summary>
	private void CollectOverlappingGroups(CellGrid.CellGroup source, CellGrid other, Dictionary<int, object> seenGroups, List<CellGrid.CellGroup> overlapping)
	{
		List<int> rowIndexes = source.RowIndexes;
		List<int> columnIndexes = source.ColumnIndexes;
		int count = rowIndexes.Count;
		int num = -1;
		SparseCellGrid cells = null;
		for (int i = 0; i < count; i++)
		{
			int key = rowIndexes[i];
			int num2 = columnIndexes[i];
			SparseCellGrid cells2 = null;
			if (key == num)
			{
				cells2 = cells;
			}
			else
			{
				CellGrid.RowEntry entry;
				if (other.rowsByIndex.TryGetValue(key, out entry))
				{
					cells2 = entry.Cells;
				}
			}
			if (cells2 != null)
			{
				CellGrid.CellInfo cell = cells2[num2 - 1];
				if (cell.hasValue)
				{
					CellGrid.CellGroup group = cell.group;
					int groupId = group.GroupId;
					if (!seenGroups.ContainsKey(groupId))
					{
						seenGroups.Add(groupId, null);
						overlapping.Add(group);
					}
				}
				cells = cells2;
				num = key;
			}
		}
	}

	/// <summary>
	/// Takes a 1-based row and column and ignores null or empty text. With a parent set, a value
	/// equal to the parent's cell clears that parent cell and is not stored here. Anything else is
	/// stored, creating the row on first use.
	/// </summary>
	public void SetCellFormula(int rowIndex, int columnIndex, string text, string formula)
	{
		if (text == null || text == string.Empty)
		{
			return;
		}
		if (this.parent != null)
		{
			Dictionary<int, CellGrid.RowEntry> dictionary = this.parent.rowsByIndex;
			CellGrid.RowEntry parentEntry;
			if (dictionary.TryGetValue(rowIndex, out parentEntry))
			{
				SparseCellGrid parentCells = parentEntry.Cells;
				int column = columnIndex - 1;
				// When the parent reports this column as cleared, the value is dropped without
				// being stored.
				if (parentCells.IsCleared(column))
				{
					return;
				}
				CellGrid.CellInfo parentCell = parentCells[column];
				if (parentCell.hasValue)
				{
					string parentText = parentCell.text;
					bool flag = false;
					// In a numeric mode a tolerance match clears the parent cell. When the
					// helper's out flag is true, the text comparison below is skipped so the
					// numeric result alone decides. The percent check passes the parent text
					// first; the other two checks pass the new text first.
					if (this.numericMode == WorkbookSession.FormatKind.RoundedDigits)
					{
						bool flag2;
						if (AppHelpers.NumbersEqualRounded(text, parentText, this.decimalPlaces, this.roundAwayFromZero, out flag2))
						{
							parentCells.ClearCell(column);
							return;
						}
						if (flag2)
						{
							flag = true;
						}
					}
					else if (this.numericMode == WorkbookSession.FormatKind.AbsoluteDifference)
					{
						bool flag3;
						if (AppHelpers.IsWithinAbsolute(text, parentText, this.absoluteTolerance, out flag3))
						{
							parentCells.ClearCell(column);
							return;
						}
						if (flag3)
						{
							flag = true;
						}
					}
					else if (this.numericMode == WorkbookSession.FormatKind.PercentDifference)
					{
						bool flag4;
						if (AppHelpers.IsWithinPercent(parentText, text, this.relativeTolerance, out flag4))
						{
							parentCells.ClearCell(column);
							return;
						}
						if (flag4)
						{
							flag = true;
						}
					}
					// Fallback text comparison using the session's case, whitespace and
					// smart-character options.
					if (!flag && AppHelpers.CompareWithOptions(text, parentText, this.ignoreCase, this.whitespaceHandling, this.ignoreSmartCharDiffs) == 0)
					{
						parentCells.ClearCell(column);
						return;
					}
				}
			}
		}
		CellGrid.RowEntry entry;
		// A new row goes into both the lookup and the ordered list, and its index is added to
		// changedRows only on this first creation.
		if (!this.rowsByIndex.TryGetValue(rowIndex, out entry))
		{
			entry = new CellGrid.RowEntry(rowIndex, this);
			this.rowsByIndex.Add(rowIndex, entry);
			this.rowList.Add(entry);
			this.changedRows.Add(rowIndex);
		}
		SparseCellGrid cells = entry.Cells;
		cells.SetCell(rowIndex, columnIndex, text, formula);
	}

	/// <summary>
	/// Sorts the rows, then scans each row's occupied slots from left to right. A cell joins its
	/// left neighbour's group when that neighbour is directly adjacent and has an equal formula.
	/// Failing that, it joins the group of the cell directly above; otherwise it starts a new
	/// group. Example: B5 and C5 with equal formulas share a group, and B6 with the same formula
	/// joins it through B5.
	/// </summary>
	public void AssignMergeGroups()
	{
		this.rowList.Sort();
		CellGrid.RowEntry entry = null;
		CellGrid.RowEntry previousEntry = null;
		SparseCellGrid cells = null;
		CellGrid.CellInfo left = default(CellGrid.CellInfo);
		CellGrid.CellInfo above = default(CellGrid.CellInfo);
		int count = this.rowList.Count;
		for (int i = 0; i < count; i++)
		{
			entry = this.rowList[i];
			cells = entry.Cells;
			if (cells.CellCount != 0)
			{
				int minIndex = cells.MinIndex;
				int maxIndex = cells.MaxIndex;
				for (int j = minIndex; j <= maxIndex; j++)
				{
					CellGrid.CellInfo cell = cells[j];
					if (cell.hasValue)
					{
						bool flag = false;
						bool flag2 = false;
						if (previousEntry != null)
						{
							above = previousEntry.Cells[j];
							// The row numbers must be compared because previousEntry is the last
							// nonempty row, which may be several rows up; a gap breaks the
							// vertical link.
							if (above.hasValue && above.row == cell.row - 1)
							{
								flag = true;
							}
						}
						if (left.hasValue && left.column == cell.column - 1)
						{
							flag2 = true;
						}
						// The left neighbour takes priority. When both neighbours match but belong
						// to different groups, the cell joins the left group and the two groups
						// are not merged.
						if (flag2 && AppHelpers.CompareWithOptions(left.formula, cell.formula, this.ignoreCase, this.whitespaceHandling, this.ignoreSmartCharDiffs) == 0)
						{
							CellGrid.CellGroup group = left.group;
							group.AddCell(cell.row, cell.column);
							cells.SetCellGroup(j, group);
						}
						else
						{
							if (flag && AppHelpers.CompareWithOptions(above.formula, cell.formula, this.ignoreCase, this.whitespaceHandling, this.ignoreSmartCharDiffs) == 0)
							{
								CellGrid.CellGroup group2 = above.group;
								group2.AddCell(cell.row, cell.column);
								cells.SetCellGroup(j, group2);
							}
							else
							{
								CellGrid.CellGroup group3 = new CellGrid.CellGroup(this.nextGroupId++);
								this.groups.Add(group3);
								group3.AddCell(cell.row, cell.column);
								cells.SetGroupStartAndGroup(j, true, group3);
							}
						}
						// The cell is re-read after its group was set, so the next cell sees that
						// group.
						left = cells[j];
					}
				}
				previousEntry = entry;
				// Reset so that the first cell of the next row has no left neighbour.
				left.hasValue = false;
			}
		}
	}
}

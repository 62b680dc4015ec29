/*
 * Keeps changed cell text for one workbook side as sparse per-row stores keyed by 1-based Excel
 * row. With a parent tracker set, SetCellValue compares each value to the parent's cell. A match
 * is removed from the parent instead of being stored, so both trackers keep only differing values.
 * Every newly created row index is appended to the changedRows list shared with the caller.
 * ToString lists all stored values.
 */
using System.Collections.Generic;
using System.Text;

internal class ChangeTracker
{
	private Dictionary<int, SparseTextStore> rows;

	private List<int> changedRows;

	private bool ignoreCase;

	private WorkbookSession.EncodingKind whitespaceHandling;

	private bool ignoreSmartCharDiffs;

	private WorkbookSession.FormatKind numericMode;

	private double absoluteTolerance;

	private double relativeTolerance;

	private int decimalPlaces;

	private bool roundAwayFromZero;

	private ChangeTracker parent;

	private bool isStandalone;

	public SparseTextStore this[int excelRowIndex]
	{
		get
		{
			SparseTextStore result;
			if (this.rows.TryGetValue(excelRowIndex, out result))
			{
				return result;
			}
			return null;
		}
	}

	/// <summary>
	/// A non-null parent turns on comparison in SetCellValue and makes rows created afterwards
	/// non-standalone. Setting null leaves the flag unchanged.
	/// </summary>
	public ChangeTracker Parent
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

	public ChangeTracker(List<int> changedRows, WorkbookSession session)
	{
		this.rows = new Dictionary<int, SparseTextStore>(16411);
		this.isStandalone = true;
		this.changedRows = changedRows;
		this.ignoreCase = session.IgnoreCase;
		this.whitespaceHandling = session.WhitespaceHandling;
		this.ignoreSmartCharDiffs = session.IgnoreSmartCharDiffs;
		this.numericMode = session.NumericMode;
		this.absoluteTolerance = session.AbsoluteTolerance;
		this.relativeTolerance = session.RelativeTolerance;
		this.decimalPlaces = session.DecimalPlaces;
		this.roundAwayFromZero = session.RoundAwayFromZero;
	}

	/// <summary>
	/// Ignores null or empty values. The column is 1-based and stored at slot columnIndex - 1.
	/// </summary>
	public void SetCellValue(int rowIndex, int columnIndex, string value)
	{
		if (value == null || value == string.Empty)
		{
			return;
		}
		if (this.parent != null)
		{
			Dictionary<int, SparseTextStore> dictionary = this.parent.rows;
			SparseTextStore parentStore;
			if (dictionary.TryGetValue(rowIndex, out parentStore))
			{
				// When the parent reports the slot as cleared, the value is dropped without being
				// stored.
				if (parentStore.IsCleared(columnIndex - 1))
				{
					return;
				}
				string text = parentStore[columnIndex - 1];
				bool flag = false;
				// A numeric tolerance match removes the parent's text. A true out flag skips the
				// text comparison so the numeric result alone decides. The percent check takes the
				// parent text first.
				if (this.numericMode == WorkbookSession.FormatKind.RoundedDigits)
				{
					bool flag2;
					if (AppHelpers.NumbersEqualRounded(value, text, this.decimalPlaces, this.roundAwayFromZero, out flag2))
					{
						parentStore.RemoveText(columnIndex - 1);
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
					if (AppHelpers.IsWithinAbsolute(value, text, this.absoluteTolerance, out flag3))
					{
						parentStore.RemoveText(columnIndex - 1);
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
					if (AppHelpers.IsWithinPercent(text, value, this.relativeTolerance, out flag4))
					{
						parentStore.RemoveText(columnIndex - 1);
						return;
					}
					if (flag4)
					{
						flag = true;
					}
				}
				// Fallback text comparison using the session's case, whitespace and
				// smart-character options.
				if (!flag && AppHelpers.CompareWithOptions(value, text, this.ignoreCase, this.whitespaceHandling, this.ignoreSmartCharDiffs) == 0)
				{
					parentStore.RemoveText(columnIndex - 1);
					return;
				}
			}
		}
		SparseTextStore store;
		// The row index goes into changedRows only when its store is first created.
		if (!this.rows.TryGetValue(rowIndex, out store))
		{
			store = new SparseTextStore(ExcelVersionInfo.MaxColumns, this.isStandalone);
			this.rows.Add(rowIndex, store);
			this.changedRows.Add(rowIndex);
		}
		store[columnIndex - 1] = value;
	}

	/// <summary>
	/// Rows come out in dictionary enumeration order. Each non-null slot is formatted with its row,
	/// its 1-based column (slot plus one) and its text, and the pieces are concatenated.
	/// </summary>
	public override string ToString()
	{
		string text = "";
		Dictionary<int, SparseTextStore>.KeyCollection keys = this.rows.Keys;
		foreach (int current in keys)
		{
			SparseTextStore store = this.rows[current];
			for (int i = store.MinIndex; i <= store.MaxIndex; i++)
			{
				string text2 = store[i];
				if (text2 != null)
				{
					StringBuilder stringBuilder = new StringBuilder();
					stringBuilder.AppendFormat(ResourceStrings.GetString(19116), new object[]
					{
						current,
						i + 1,
						text2
					});
					text += stringBuilder.ToString();
				}
			}
		}
		return text;
	}
}

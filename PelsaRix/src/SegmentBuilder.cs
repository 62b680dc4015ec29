/*
 * Turns a stream of cell positions into address text split into length-limited segments.
 * TrackPosition merges cells that sit next to each other in one row into a run, and stacks runs
 * with the same column span on consecutive rows into a rectangle. Each finished rectangle or
 * leftover run is formatted in A1 or R1C1 style and added to a buffer, with a resource-string
 * delimiter between parts. When the next part would push the buffer past maxLength, the buffer is
 * committed as a segment and a new one is started with the prefix. Callers feed positions, ideally
 * in row-major order, and may add literal text with AppendText. They must call Complete before
 * reading Segments, because pending cells stay in run and range until then.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class SegmentBuilder
{
    /// <summary>
    /// This is the buffer length that counts as empty. AppendPart and CommitBuffer compare against
    /// it to skip the delimiter and to avoid empty segments.
    /// </summary>
    private readonly int prefixLength;
    private readonly int maxLength;
    private readonly string prefix;
    /// <summary>
    /// Holds the text of the segment being built, and always starts with prefix.
    /// </summary>
    private StringBuilder buffer;
    /// <summary>
    /// Holds the pending rectangle of merged runs, which is valid only while HasRange is true.
    /// </summary>
    private RangeInfo range;
    /// <summary>
    /// Holds the pending single cell or horizontal run that is not yet merged into range.
    /// </summary>
    private RunInfo run;
    private List<string> segments;
    private bool useR1C1;

    public List<string> Segments
    {
        get
        {
            return segments;
        }
    }

    public bool UseR1C1
    {
        set
        {
            useR1C1 = value;
        }
    }

    /// <summary>
    /// With no prefix, prefixLength is 0, and each segment is limited to 255 characters.
    /// </summary>
    public SegmentBuilder()
    {
        prefixLength = 0;
        prefix = "";
        maxLength = 255;
        buffer = new StringBuilder(maxLength);
        Initialize();
    }

    /// <summary>
    /// The prefix is written into the buffer here and again by ResetBuffer after each commit, so
    /// every segment starts with it.
    /// </summary>
    public SegmentBuilder(string inPrefix, int inMaxLength)
    {
        prefixLength = inPrefix.Length;
        prefix = inPrefix;
        maxLength = inMaxLength;
        buffer = new StringBuilder(maxLength);
        buffer.Append(prefix);
        Initialize();
    }

    private void Initialize()
    {
        useR1C1 = false;
        range = new RangeInfo();
        run = new RunInfo();
        segments = new List<string>();
    }

    /// <summary>
    /// Worked example: cells (1,1), (1,2), (1,3) form a Run with columns 1 to 3. Cell (2,1) is not
    /// adjacent, so that run becomes range rows 1-1, columns 1-3, and (2,1) starts a new run. Cells
    /// (2,2) and (2,3) extend it. Complete then sees row 2 directly below with the same span, sets
    /// range.endLine to 2, and emits one address pair for the whole rectangle.
    /// </summary>
    public void TrackPosition(int row, int column)
    {
        if (run.state == RunState.Empty)
        {
            run.row = row;
            run.startColumn = column;
            run.state = RunState.Single;
            return;
        }

        if (run.state == RunState.Single)
        {
            // Only the next column on the same row continues a run. Any other cell, including one
            // out of order, ends the current run.
            if (row == run.row && column == run.startColumn + 1)
            {
                run.endColumn = column;
                run.state = RunState.Run;
                return;
            }

            if (CanExtendRange())
            {
                MergeRunIntoRange();
            }
            else
            {
                // A range that cannot take this run is written out first, which clears HasRange,
                // so MergeRunIntoRange then starts a fresh range from the run.
                if (range.HasRange)
                {
                    FlushRange();
                }
                MergeRunIntoRange();
            }

            run.row = row;
            run.startColumn = column;
            run.state = RunState.Single;
            return;
        }

        if (run.state == RunState.Run)
        {
            if (row == run.row && column == run.endColumn + 1)
            {
                run.endColumn = column;
                return;
            }

            if (CanExtendRange())
            {
                MergeRunIntoRange();
            }
            else
            {
                if (range.HasRange)
                {
                    FlushRange();
                }
                MergeRunIntoRange();
            }

            run.row = row;
            run.startColumn = column;
            run.state = RunState.Single;
            return;
        }

        // A run state outside the three enum values throws.
        throw new CommandLineException(ResourceStrings.GetString(29022));
    }

    private string FormatAddress(int row, int column)
    {
        if (useR1C1)
        {
            return AppHelpers.FormatR1C1Reference(row, column);
        }
        return AppHelpers.FormatCellReference(row, column);
    }

    /// <summary>
    /// A one-cell rectangle is written as a single address. Otherwise the two corners are joined by
    /// resource string 29050.
    /// </summary>
    private void FlushRange()
    {
        if (range.startLine == range.endLine && range.startColumn == range.endColumn)
        {
            string address = FormatAddress(range.startLine, range.startColumn);
            AppendPart(address);
        }
        else
        {
            string fromAddress = FormatAddress(range.startLine, range.startColumn);
            string toAddress = FormatAddress(range.endLine, range.endColumn);
            AppendPart(fromAddress + ResourceStrings.GetString(29050) + toAddress);
        }
        range.HasRange = false;
    }

    /// <summary>
    /// A run is joined with resource string 29048, which differs from the string FlushRange uses.
    /// </summary>
    private void FlushRun()
    {
        if (run.state == RunState.Single)
        {
            string address = FormatAddress(run.row, run.startColumn);
            AppendPart(address);
        }
        else
        {
            string fromAddress = FormatAddress(run.row, run.startColumn);
            string toAddress = FormatAddress(run.row, run.endColumn);
            AppendPart(fromAddress + ResourceStrings.GetString(29048) + toAddress);
        }
        run.state = RunState.Empty;
    }

    /// <summary>
    /// Literal text skips run and range tracking, so any cells still pending are written after it.
    /// Text longer than maxLength is rejected here.
    /// </summary>
    public void AppendText(string text)
    {
        if (text.Length > maxLength)
        {
            throw new CommandLineException(ResourceStrings.GetString(29030));
        }
        AppendPart(text);
    }

    /// <summary>
    /// The first part after the prefix gets no delimiter. Later parts get resource string 28804 in
    /// front. If the delimiter and text would go past maxLength, the buffer is committed and the
    /// text starts the new segment without a delimiter. A part longer than the limit is still
    /// appended to an empty buffer.
    /// </summary>
    private void AppendPart(string text)
    {
        int currentLength = buffer.Length;
        if (currentLength == prefixLength)
        {
            buffer.Append(text);
            return;
        }

        string part = ResourceStrings.GetString(28804) + text;
        if (currentLength + part.Length > maxLength)
        {
            CommitBuffer();
            part = text;
        }
        buffer.Append(part);
    }

    /// <summary>
    /// The result is true when a run is pending and either no range exists, or the run lies on the
    /// row just below the range's last row with the same start and end columns.
    /// </summary>
    private bool CanExtendRange()
    {
        bool v = false;
        if (run.state != RunState.Empty)
        {
            int startRow, startColumn, endRow, endColumn;
            GetRunBounds(out startRow, out startColumn, out endRow, out endColumn);

            if (!range.HasRange)
            {
                v = true;
            }
            else if (range.endLine == startRow - 1 &&
                range.startColumn == startColumn &&
                range.endColumn == endColumn)
            {
                v = true;
            }
        }
        return v;
    }

    /// <summary>
    /// When a range already exists, only endLine is moved. This relies on CanExtendRange having
    /// matched the columns, or on the caller having flushed the range first.
    /// </summary>
    private void MergeRunIntoRange()
    {
        int startRow, startColumn, endRow, endColumn;
        GetRunBounds(out startRow, out startColumn, out endRow, out endColumn);

        if (!range.HasRange)
        {
            range.startLine = startRow;
            range.startColumn = startColumn;
            range.endLine = endRow;
            range.endColumn = endColumn;
            range.HasRange = true;
        }
        else
        {
            range.endLine = startRow;
        }
        run.state = RunState.Empty;
    }

    /// <summary>
    /// A run covers one row, so the start and end rows are the same. A Single run ends at its start
    /// column.
    /// </summary>
    private void GetRunBounds(out int startRow, out int startColumn, out int endRow, out int endColumn)
    {
        startRow = run.row;
        startColumn = run.startColumn;
        endRow = run.row;

        if (run.state == RunState.Single)
        {
            endColumn = run.startColumn;
        }
        else
        {
            endColumn = run.endColumn;
        }
    }

    private void ResetBuffer()
    {
        buffer.Length = 0;
        buffer.Append(prefix);
    }

    /// <summary>
    /// The order matters: the last run is merged if it can be, the range is written before any run
    /// that could not join it, and the buffer is committed last so the final partial segment is
    /// kept.
    /// </summary>
    public void Complete()
    {
        if (CanExtendRange())
        {
            MergeRunIntoRange();
        }
        if (range.HasRange)
        {
            FlushRange();
        }
        if (run.state != RunState.Empty)
        {
            FlushRun();
        }
        CommitBuffer();
    }

    /// <summary>
    /// A buffer that holds only the prefix is not committed, so no empty segments are added.
    /// </summary>
    private void CommitBuffer()
    {
        if (buffer.Length == prefixLength)
        {
            return;
        }
        string text = buffer.ToString();
        ResetBuffer();
        segments.Add(text);
    }

    private sealed class RangeInfo
    {
        public bool HasRange;
        public int startLine;
        public int startColumn;
        public int endLine;
        public int endColumn;
    }

    private sealed class RunInfo
    {
        public RunState state;
        public int row;
        public int startColumn;
        public int endColumn;
    }

    private enum RunState
    {
        Empty = 0,
        Single = 1,
        Run = 2,
    }
}

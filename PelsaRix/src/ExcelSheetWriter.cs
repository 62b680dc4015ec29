/*
 * Writes rows of values into an Excel worksheet through COM interop, either one row at a time or
 * batched through the nested RowBuffer, which gathers up to 1000 rows and writes them with a
 * single Value2 assignment. In buffered mode, reaching the row limit does not stop output. The
 * writer moves to a new block of columns to the right, with a width of the column count plus one
 * spacer column, and reapplies the stored column formats, alignments and widths there. Each write
 * is styled with currentStyle, and changing the style or the alternate link texts flushes the
 * buffer first. A batch is styled only when it is flushed, so a flush is needed before any change
 * that should not reach rows already pending. After a flush, hyperlinks may be added to the batch.
 * HighlightDifferences and ColorCellRanges post-process the finished sheet using the same block
 * layout. Callers create the writer, set the column layout, write rows, and call FlushBuffer at
 * the end.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using CyraRen.ExcelInteropLayerInterfaces;

internal class ExcelSheetWriter
{
    /// <summary>
    /// Excel rows are 1-based, so writing starts at row 1.
    /// </summary>
    private const int FirstRow = 1;

    private Worksheet worksheet;
    /// <summary>
    /// Sheet row that the next write or empty row will use. In buffered mode it is set back to 1
    /// whenever output wraps into a new column block.
    /// </summary>
    private int currentRow;
    private CellStyle currentStyle;
    private RowBuffer rowBuffer;
    private int columnCount;
    /// <summary>
    /// The format, alignment and width arrays are kept after first use so WrapIfFull can reapply
    /// them to each new column block.
    /// </summary>
    private string[] columnFormats;
    private char[] columnAlignments;
    private int[] columnWidths;
    private WorkbookSession session;
    /// <summary>
    /// Selects which hyperlink pass, if any, RowBuffer.Flush runs. SetLinks and SetAlternateLinks
    /// are the only modes it acts on.
    /// </summary>
    private LinkMode linkMode;
    private string sourceLinkTarget;
    private string targetLinkTarget;
    /// <summary>
    /// Stays null unless the session asks for hyperlinks, and a null value disables every link path
    /// in this class.
    /// </summary>
    private Hyperlinks hyperlinks;
    private readonly int maxRows;
    private readonly int maxColumns;

    public string SheetName
    {
        get
        {
            return worksheet.Name;
        }
    }

    public enum LinkMode
    {
        None = 0,
        SetLinks = 1,
        Reserved = 2,
        SetAlternateLinks = 3,
        Failed = 4
    }

    /// <summary>
    /// Buffered constructor, which requires 1..maxColumns columns. Pending UI events are processed
    /// first, and if cancellation was requested meanwhile, construction stops with no sheet,
    /// session or buffer attached.
    /// </summary>
    public ExcelSheetWriter(Worksheet sheet, string name, int columnCount, WorkbookSession session, int maxRows, int maxColumns)
    {
        this.maxRows = maxRows;
        this.maxColumns = maxColumns;
        if (columnCount < 1 || columnCount > this.maxColumns)
        {
            throw new CommandLineException(ResourceStrings.GetString(28802));
        }
        AppContext.GetInstance().DoEvents();
        if (AppFlags.CancelRequested)
            return;
        this.session = session;
        this.columnCount = columnCount;
        rowBuffer = new RowBuffer(columnCount, this);
        InitializeSheet(sheet, name);
    }

    /// <summary>
    /// Unbuffered constructor. columnCount stays 0 and every row is written to the sheet at once.
    /// </summary>
    public ExcelSheetWriter(Worksheet sheet, string name, WorkbookSession session, int maxRows, int maxColumns)
    {
        this.maxRows = maxRows;
        this.maxColumns = maxColumns;
        this.session = session;
        rowBuffer = null;
        InitializeSheet(sheet, name);
    }

    /// <summary>
    /// Shared setup for both constructors. It resets link mode and style, renames the sheet, and
    /// starts writing at row 1. It also activates the sheet in SetupPage, so that sheet becomes the
    /// active one in its window.
    /// </summary>
    private void InitializeSheet(Worksheet sheet, string name)
    {
        linkMode = LinkMode.None;
        if (session.AddHyperlinks)
        {
            hyperlinks = sheet.Hyperlinks;
        }
        currentStyle = CellStyle.Normal;
        worksheet = sheet;
        worksheet.Name = name;
        currentRow = FirstRow;
        SetupPage();
    }

    /// <summary>
    /// Bold and Error are aliases with the same values as Header and Note, so ApplyStyle formats
    /// them identically.
    /// </summary>
    public enum CellStyle
    {
        Normal = 0,
        Header = 1,
        Subheader = 2,
        Title = 3,
        Note = 4,
        Warning = 5,
        Bold = Header,
        Error = Note
    }

    /// <summary>
    /// Unlike SetAlternateLinkTexts, this does not flush first. Rows already buffered get these
    /// targets and the SetLinks pass when they are flushed.
    /// </summary>
    public void SetLinkTexts(string sourceTarget, string targetTarget)
    {
        linkMode = LinkMode.SetLinks;
        sourceLinkTarget = sourceTarget;
        targetLinkTarget = targetTarget;
    }

    /// <summary>
    /// Flushes first so rows already buffered are linked under the previous mode and targets, not
    /// the new ones.
    /// </summary>
    public void SetAlternateLinkTexts(string sourceTarget, string targetTarget)
    {
        if (rowBuffer != null)
        {
            rowBuffer.Flush();
        }

        linkMode = LinkMode.SetAlternateLinks;
        sourceLinkTarget = sourceTarget;
        targetLinkTarget = targetTarget;
    }

    /// <summary>
    /// Setting the style flushes pending rows so they are styled with the style that was current
    /// when they were added.
    /// </summary>
    public CellStyle CurrentStyle
    {
        set
        {
            if (rowBuffer != null)
            {
                rowBuffer.Flush();
            }

            currentStyle = value;
        }
        get
        {
            return currentStyle;
        }
    }

    /// <summary>
    /// Applies the formats starting at column 1 and keeps them for later column blocks. An empty
    /// string leaves that column's format unchanged.
    /// </summary>
    public void SetColumnFormats(params string[] formats)
    {
        columnFormats = formats;
        FormatColumns(1, formats);
    }

    private void ApplyColumnFormats(int startColumn)
    {
        if (columnFormats != null)
        {
            FormatColumns(startColumn, columnFormats);
        }
    }

    /// <summary>
    /// formats[i] goes to column startColumn + i. For example, a start of 7 with three formats sets
    /// columns 7, 8 and 9. Row 1's cell is read only to reach its EntireColumn.
    /// </summary>
    private void FormatColumns(int startColumn, params string[] formats)
    {
        int index = 0;
        for (int lastColumn = startColumn + formats.Length - 1, column = startColumn; column <= lastColumn; column++)
        {
            Range cell = (Range)worksheet.Cells.get_Item(1, column);
            string format = formats[index++];
            if (format != "")
            {
                cell.EntireColumn.NumberFormat = format;
            }
        }
    }

    public void SetColumnAlignments(params char[] alignments)
    {
        columnAlignments = alignments;
        AlignColumns(1, alignments);
    }

    private void ApplyColumnAlignments(int startColumn)
    {
        if (columnAlignments != null)
        {
            AlignColumns(startColumn, columnAlignments);
        }
    }

    /// <summary>
    /// Only 'L' and 'R' are accepted. Any other character throws after the columns before it have
    /// already been aligned.
    /// </summary>
    private void AlignColumns(int startColumn, params char[] alignments)
    {
        int index = 0;
        for (int lastColumn = startColumn + alignments.Length - 1, column = startColumn; column <= lastColumn; column++)
        {
            Range cell = (Range)worksheet.Cells.get_Item(1, column);
            switch (alignments[index++])
            {
                case 'L':
                    cell.EntireColumn.HorizontalAlignment = Constants.xlLeft;
                    break;
                case 'R':
                    cell.EntireColumn.HorizontalAlignment = Constants.xlRight;
                    break;
                default:
                    throw new CommandLineException(ResourceStrings.GetString(28858));
            }
        }
    }

    public void SetColumnWidths(params int[] widths)
    {
        columnWidths = widths;
        SizeColumns(1, widths);
    }

    private void ApplyColumnWidths(int startColumn)
    {
        if (columnWidths != null)
        {
            SizeColumns(startColumn, columnWidths);
        }
    }

    /// <summary>
    /// widths[i] becomes the ColumnWidth of column startColumn + i.
    /// </summary>
    private void SizeColumns(int startColumn, params int[] widths)
    {
        int index = 0;
        for (int lastColumn = startColumn + widths.Length - 1, column = startColumn; column <= lastColumn; column++)
        {
            Range cell = (Range)worksheet.Cells.get_Item(1, column);
            cell.EntireColumn.ColumnWidth = widths[index++];
        }
    }

    /// <summary>
    /// Activation is needed because gridlines are hidden through the application's ActiveWindow,
    /// which must be this sheet.
    /// </summary>
    private void SetupPage()
    {
        Application application = worksheet.Application;
        worksheet.Activate();
        application.ActiveWindow.DisplayGridlines = false;
        try
        {
            // Prints landscape, one page wide and any number of pages tall. Zoom is set to false
            // so the fit-to-pages settings take effect.
            PageSetup pageSetup = worksheet.PageSetup;
            pageSetup.Orientation = XlPageOrientation.xlLandscape;
            pageSetup.FitToPagesWide = 1;
            pageSetup.FitToPagesTall = false;
            pageSetup.Zoom = false;
        }
        catch
        {
        }
    }

    /// <summary>
    /// In buffered mode, rows reach the sheet only on a flush, so this must be called after the
    /// last row is written.
    /// </summary>
    public void FlushBuffer()
    {
        if (rowBuffer != null)
        {
            rowBuffer.Flush();
        }
    }

    public void WriteTimestamp()
    {
        DateTime now = DateTime.Now;
        // The current local time is formatted with a format string from resources and placed
        // between two resource texts, then written as a row of its own.
        string text = ResourceStrings.GetString(28840) + now.ToString(ResourceStrings.GetString(28892)) + ResourceStrings.GetString(28890);
        AppendRow(text);
    }

    /// <summary>
    /// Compares two columns character by character on every row, within each column block, and
    /// colors the characters that differ. sourceColumn and targetColumn are offsets added to each
    /// block's first column, so an offset of 1 in the first block means column 2.
    /// </summary>
    public void HighlightDifferences(int startRow, int color, int sourceColumn, int targetColumn, bool ignoreCase, bool normalizeQuotes)
    {
        object missing = System.Reflection.Missing.Value;
        AppHelpers.GetUsedExtent(worksheet, out int rows, out int columns);
        if (rows < 1)
        {
            rows = 1;
        }
        // In buffered output, the last row of a full block holds the continuation or limit notice
        // rather than data, so it is left out of the comparison.
        if (rows == maxRows)
        {
            rows = maxRows - 1;
        }
        if (columns < 1)
        {
            columns = 1;
        }

        // Steps by the same block width that WrapIfFull uses. For example, with 5 columns the
        // blocks start at columns 1, 7 and 13.
        int blockStride = columnCount + 1;
        int blockStart = 1;
        do
        {
            for (int row = startRow; row <= rows; row++)
            {
                string sourceAddress = AppHelpers.FormatCellAddress(row, blockStart + sourceColumn);
                string targetAddress = AppHelpers.FormatCellAddress(row, blockStart + targetColumn);

                Range sourceCell = worksheet.get_Range(sourceAddress, missing);
                Range targetCell = worksheet.get_Range(targetAddress, missing);

                object sourceValue = sourceCell.get_Value(missing);
                object targetValue = targetCell.get_Value(missing);
                // Only cells that hold non-empty strings on both sides are compared. Numbers and
                // blank cells are skipped.
                if (sourceValue is string && targetValue is string)
                {
                    string sourceText = sourceValue.ToString();
                    string targetText = targetValue.ToString();
                    if (sourceText.Length != 0 && targetText.Length != 0)
                    {
                        // Texts longer than 50 characters get wrapping turned on in both cells.
                        if (sourceText.Length > 50 || targetText.Length > 50)
                        {
                            sourceCell.WrapText = true;
                            targetCell.WrapText = true;
                        }

                        CharLcsDiff diff = new CharLcsDiff(sourceText.ToCharArray(), targetText.ToCharArray(), ignoreCase, normalizeQuotes);
                        diff.ComputeLcs();
                        int[,] matchedPairs = diff.GetMatchedPairs();

                        // A null result from the diff colors both whole cells instead of
                        // individual characters. Otherwise the matched pairs are passed for the
                        // source cell with 0 and for the target cell with 1.
                        if (matchedPairs != null)
                        {
                            ExcelDiffHighlighter.HighlightChangedCharacters(sourceCell, matchedPairs, sourceText.Length, 0, color);
                            ExcelDiffHighlighter.HighlightChangedCharacters(targetCell, matchedPairs, targetText.Length, 1, color);
                        }
                        else
                        {
                            sourceCell.Font.Color = color;
                            targetCell.Font.Color = color;
                        }
                    }
                }
            }
            blockStart += blockStride;
            // startRow applies only to the first block. Later blocks are compared from row 1,
            // because wrapped output starts again there.
            startRow = 1;
        } while (blockStart + columnCount - 1 <= columns);
    }

    /// <summary>
    /// Fills every second row with the color, starting at startRow: for example rows 3, 5, 7 and so
    /// on. Each colored row runs from column 1 to the last used column.
    /// </summary>
    public void ColorCellRanges(int startRow, int color)
    {
        AppHelpers.GetUsedExtent(worksheet, out int rows, out int columns);
        if (rows < 1)
        {
            rows = 1;
        }
        if (columns < 1)
        {
            columns = 1;
        }

        // every second row, from the first to the last used column
        StringBuilder addresses = new StringBuilder(255);

        for (int row = startRow; row <= rows; row += 2)
        {
            string first = AppHelpers.FormatCellAddress(row, 1);
            string last = AppHelpers.FormatCellAddress(row, columns);
            // Each row becomes a "first to last" range address joined by a resource separator. The
            // addresses are batched so that many rows are colored by one Range call.
            AppendRangeAddress(first + ResourceStrings.GetString(28925) + last, addresses, color);
        }
        FlushColorRanges(addresses, color);
    }

    /// <summary>
    /// Colors every range listed in the builder at once, then empties the builder so it can collect
    /// the next list. An empty builder does nothing.
    /// </summary>
    private void FlushColorRanges(StringBuilder addresses, int color)
    {
        if (addresses.Length == 0)
        {
            return;
        }

        object missing = System.Reflection.Missing.Value;
        Range range = worksheet.get_Range(addresses.ToString(), missing);
        range.Interior.Color = color;
        addresses.Length = 0;
    }

    /// <summary>
    /// The first address is appended without a separator. Each later one is appended with a
    /// resource separator in front, keeping the list within 255 characters.
    /// </summary>
    private void AppendRangeAddress(string address, StringBuilder addresses, int color)
    {
        int currentLength = addresses.Length;
        if (currentLength == 0)
        {
            addresses.Append(address);
            return;
        }

        string part = ResourceStrings.GetString(28923) + address;
        int partLength = part.Length;

        // For example, with 250 characters already stored and a 12-character part, the total would
        // be 262. The stored list is applied first, and the address then starts a new list without
        // the separator.
        if (currentLength + partLength > 255)
        {
            // the address list is full: apply it and start a new one
            FlushColorRanges(addresses, color);
            part = address;
        }

        addresses.Append(part);
    }

    /// <summary>
    /// Adds an in-workbook link on the given cell, with a sub-address built from the target text
    /// and the target cell reference. It does nothing when hyperlinks are off.
    /// </summary>
    public void AddSheetLink(int row, int column, string target, int targetRow, int targetColumn)
    {
        if (hyperlinks != null)
        {
            try
            {
                string address = AppHelpers.FormatCellAddress(row, column);
                Range cell = worksheet.get_Range(address, System.Reflection.Missing.Value);
                string targetReference = AppHelpers.FormatCellReference(targetRow, targetColumn);
                hyperlinks.Add(cell, "", string.Format(ResourceStrings.GetString(28921), target, targetReference), System.Reflection.Missing.Value, System.Reflection.Missing.Value);
            }
            catch (COMException)
            {
                // the link is left out when it cannot be added
            }
        }
    }

    /// <summary>
    /// The out row is the sheet row actually used, which can be 1 after a wrap. The out column is
    /// the first column of the current block, and always 1 when unbuffered.
    /// </summary>
    public void WriteValues(out int row, out int column, params object[] values)
    {
        column = 1;
        // Any truncation changes the caller's array in place before the row is stored or written.
        TruncateLongStrings(values);
        if (rowBuffer != null)
        {
            // AddRow may reset currentRow to 1 through ref when the block is full, so row is read
            // only after this call.
            column = rowBuffer.AddRow(ref currentRow, values);
        }
        else
        {
            // Without a buffer there is no wrapping, and going past the last sheet row throws
            // RowLimitException.
            if (currentRow > maxRows)
            {
                throw new RowLimitException(ResourceStrings.GetString(28911));
            }
            WriteRowDirect(values);
        }
        row = currentRow;
        currentRow++;
    }

    public void AppendRow(params object[] values)
    {
        WriteValues(out int row, out int column, values);
    }

    /// <summary>
    /// Applies only when Excel's major version is below 12. Strings over 900 characters are cut so
    /// that the result, including the resource suffix, is exactly 900 characters long; for example,
    /// a 3-character suffix keeps the first 897 characters.
    /// </summary>
    private void TruncateLongStrings(object[] values)
    {
        if (ExcelVersionInfo.ExcelMajorVersion >= 12)
        {
            return;
        }

        int count = values.Length;
        for (int index = 0; index < count; index++)
        {
            object value = values[index];
            string text = value as string;
            if (text != null && text.Length > 900)
            {
                int keepLength = 900 - ResourceStrings.GetString(28701).Length;
                text = text.Substring(0, keepLength) + ResourceStrings.GetString(28701);
                values[index] = text;
            }
        }
    }

    /// <summary>
    /// In buffered mode, the empty row is a null-filled buffer row, so it can trigger a wrap and is
    /// styled on flush. Unbuffered, nothing is written and only the limit is checked.
    /// </summary>
    public void AdvanceRow()
    {
        // empty line:
        if (rowBuffer != null)
        {
            rowBuffer.AddEmptyRow(ref currentRow);
        }
        else
        {
            if (currentRow > maxRows)
            {
                throw new RowLimitException(ResourceStrings.GetString(28686));
            }
        }
        currentRow++;
    }

    /// <summary>
    /// Writes at a given row starting in column 1, whatever the current block, and leaves
    /// currentRow unchanged. Pending rows are flushed first, so this write lands after them and
    /// wins if both cover the same cells.
    /// </summary>
    public void WriteRowAt(int row, params object[] values)
    {
        if (rowBuffer != null)
        {
            rowBuffer.Flush();
        }

        string first = AppHelpers.FormatCellReference(row, 1);
        string last = AppHelpers.FormatCellReference(row, values.Length);
        Range range = worksheet.get_Range(first, last);
        // A one-dimensional array assigned to a one-row range fills the cells from left to right,
        // and the range spans exactly values.Length columns.
        range.Value2 = values;
        ApplyStyle(range);
    }

    private void WriteRowDirect(params object[] values)
    {
        string first = AppHelpers.FormatCellReference(currentRow, 1);
        string last = AppHelpers.FormatCellReference(currentRow, values.Length);
        Range range = worksheet.get_Range(first, last);
        range.Value2 = values;
        ApplyStyle(range);
    }

    /// <summary>
    /// Swaps the field directly rather than through CurrentStyle, so no flush happens while a
    /// notice cell is styled.
    /// </summary>
    private void ApplyStyle(Range range, CellStyle style)
    {
        CellStyle savedStyle = currentStyle;     // restore the current style afterwards
        currentStyle = style;
        ApplyStyle(range);
        currentStyle = savedStyle;
    }

    /// <summary>
    /// Every style also sets the font name from resources. A value outside the enum gets only the
    /// font name.
    /// </summary>
    private void ApplyStyle(Range range)
    {
        range.Font.Name = ResourceStrings.GetString(28732);

        switch (currentStyle)
        {
            default:
                break;
            case CellStyle.Normal:
                range.Font.Size = 10;
                range.Font.Bold = false;
                break;
            case CellStyle.Header:
                range.Font.Size = 10;
                range.Font.Bold = true;
                break;

            case CellStyle.Subheader:
                range.Font.Size = 10;
                range.Font.Bold = true;
                range.VerticalAlignment = Constants.xlJustify;
                // Subheader rows are made twice the standard height, with text justified
                // vertically.
                range.RowHeight = worksheet.StandardHeight * 2;
                break;

            case CellStyle.Title:
                range.Font.Size = 16;
                range.Font.Bold = true;
                break;

            case CellStyle.Note:
                range.Font.Size = 10;
                range.Font.Bold = false;
                range.Font.Color = 255;     // RGB(0xFF, 0x00, 0x00)
                break;

            case CellStyle.Warning:
                range.Font.Size = 10;
                range.Font.Bold = false;
                range.Font.Color = 10040115;
                break;
        }
    }

    /// <summary>
    /// Holds up to BatchSize rows of columnCount values each. They occupy consecutive sheet rows
    /// starting at firstRow, which is -1 while the buffer is empty, within the column block that
    /// begins at startColumn.
    /// </summary>
    private class RowBuffer
    {
        private const int BatchSize = 1000;
        private readonly int columnCount;
        private object[,] rows;
        private int firstRow;
        private int rowCount;
        private ExcelSheetWriter writer;
        private bool linksFailed;
        private int startColumn = 1;

        public RowBuffer(int columnCount, ExcelSheetWriter writer)
        {
            this.columnCount = columnCount;
            this.writer = writer;
            rows = new object[BatchSize, columnCount];
            firstRow = -1;
            rowCount = 0;
        }

        /// <summary>
        /// Copies only the filled rows so the array matches the size of the target range exactly.
        /// An empty buffer throws, although Flush never calls this when the buffer is empty.
        /// </summary>
        private object[,] CopyFilledRows()
        {
            if (rowCount == 0)
            {
                throw new CommandLineException(ResourceStrings.GetString(28710));
            }

            object[,] copy = new object[rowCount, columnCount];
            for (int row = 0; row < rowCount; row++)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    copy[row, column] = rows[row, column];
                }
            }
            return copy;
        }

        public void Flush()
        {
            if (rowCount == 0)
                return;

            // For example, 1000 rows starting at row 1001 end at row 2000.
            int lastRow = firstRow + (rowCount - 1);

            if (lastRow > writer.maxRows)
            {
                throw new CommandLineException(ResourceStrings.GetString(28712));
            }

            object[,] data;
            // A full batch already has the exact size, so the buffer array is passed without
            // copying.
            if (rowCount == BatchSize)
            {
                data = rows;
            }
            else
            {
                data = CopyFilledRows();
            }

            string first = AppHelpers.FormatCellReference(firstRow, startColumn);
            int lastColumn = startColumn + columnCount - 1;
            string last = AppHelpers.FormatCellReference(lastRow, lastColumn);
            Range range = writer.worksheet.get_Range(first, last);
            range.Value2 = data;
            // The whole batch gets the writer's style as it is now, which is why style changes
            // flush first.
            writer.ApplyStyle(range);

            // too many hyperlinks for the workbook: stop adding links and leave a notice
            if (writer.session.AddHyperlinks && writer.linkMode == LinkMode.SetLinks && writer.hyperlinks != null && !linksFailed)
            {
                try
                {
                    // In SetLinks mode, rows before 14 in the first block get no links. If adding
                    // links fails, a notice goes into row 9.
                    AddHyperlinks(14, firstRow, lastRow, startColumn, lastColumn, data);
                }
                catch (COMException)
                {
                    // The buffer is marked empty before the notice is written.
                    // WriteLinkOverflowNotice sets CurrentStyle and calls WriteRowAt, and both
                    // flush; with rowCount at 0, those nested flushes return at once instead of
                    // writing this batch again.
                    rowCount = 0;
                    firstRow = -1;
                    // Once set, linksFailed stops both link passes for all later batches of this
                    // buffer.
                    linksFailed = true;
                    WriteLinkOverflowNotice(9);
                }
            }

            if (writer.session.AddHyperlinks && writer.linkMode == LinkMode.SetAlternateLinks && writer.hyperlinks != null && !linksFailed)
            {
                try
                {
                    // SetAlternateLinks uses row 9 as its first linked row and row 4 for its
                    // notice.
                    AddHyperlinks(9, firstRow, lastRow, startColumn, lastColumn, data);
                }
                catch (COMException)
                {
                    rowCount = 0;
                    firstRow = -1;
                    linksFailed = true;
                    WriteLinkOverflowNotice(4);
                }
            }
            rowCount = 0;
            firstRow = -1;
        }

        /// <summary>
        /// Writes the notice in column 1 in Note style, then restores the previous style.
        /// </summary>
        private void WriteLinkOverflowNotice(int row)
        {
            string text = ResourceStrings.GetString(28749);
            CellStyle savedStyle = writer.CurrentStyle;
            writer.CurrentStyle = CellStyle.Note;
            writer.WriteRowAt(row, text);
            writer.CurrentStyle = savedStyle;
        }

        /// <summary>
        /// Returns the text before the first comma. For example, "a,b" gives "a", ",b" gives an
        /// empty string, and text without a comma comes back unchanged.
        /// </summary>
        private static string TrimAtComma(string text)
        {
            int commaIndex = text.IndexOf(',');
            if (commaIndex != -1)
            {
                if (commaIndex == 0)
                {
                    text = "";
                }
                else
                {
                    text = text.Substring(0, commaIndex);
                }
            }

            return text;
        }

        /// <summary>
        /// Reads data columns 0 to 4 of each row, so it does nothing for narrower blocks. dataRow
        /// follows the batch array row by row, including rows skipped as lying before firstDataRow,
        /// which only happens in the first block.
        /// </summary>
        private void AddHyperlinks(int firstDataRow, int fromRow, int toRow, int fromColumn, int toColumn, object[,] data)
        {
            if (columnCount < 5)
            {
                return;
            }

            WorkbookSession session = writer.session;
            Hyperlinks links = writer.hyperlinks;
            string sourceTarget = writer.sourceLinkTarget;
            string targetTarget = writer.targetLinkTarget;

            object missing = System.Reflection.Missing.Value;
            int dataRow = 0;
            for (int row = fromRow; row <= toRow; row++)
            {
                if (row >= firstDataRow || fromColumn > 1)
                {
                    bool hasSourceLink = false;
                    bool hasTargetLink = false;

                    object sourceLinkValue = data[dataRow, 3];
                    object targetLinkValue = data[dataRow, 4];
                    string sourceReference = sourceLinkValue as string;
                    string targetReference = targetLinkValue as string;

                    // A non-empty reference in data column 3 marks the row as linked, even when it
                    // equals the resource value that suppresses the link itself. The link goes to
                    // the first file path, at a sub-address built from the source target and the
                    // reference cut at its first comma.
                    if (sourceReference != null && sourceReference != string.Empty)
                    {
                        hasSourceLink = true;
                        if (String.CompareOrdinal(sourceReference, ResourceStrings.GetString(30599)) != 0)
                        {
                            sourceReference = TrimAtComma(sourceReference);
                            string address = AppHelpers.FormatCellAddress(row, fromColumn + 3);
                            Range cell = writer.worksheet.get_Range(address, missing);
                            string subAddress = string.Format(ResourceStrings.GetString(30594), sourceTarget, sourceReference);
                            links.Add(cell, session.FirstFilePath, subAddress, missing, missing);
                        }
                    }

                    if (targetReference != null && targetReference != string.Empty)
                    {
                        hasTargetLink = true;
                        if (String.CompareOrdinal(targetReference, ResourceStrings.GetString(30599)) != 0)
                        {
                            targetReference = TrimAtComma(targetReference);
                            string address = AppHelpers.FormatCellAddress(row, fromColumn + 4);
                            Range cell = writer.worksheet.get_Range(address, missing);
                            string subAddress = string.Format(ResourceStrings.GetString(30594), targetTarget, targetReference);
                            links.Add(cell, session.SecondFilePath, subAddress, missing, missing);
                        }
                    }

                    object keyValue = data[dataRow, 0];
                    object sourceValue = data[dataRow, 1];
                    object targetValue = data[dataRow, 2];
                    string key = keyValue as string;
                    string sourceText = sourceValue as string;
                    string targetText = targetValue as string;

                    // Cells in block columns 1 and 2 are linked only when the row has a reference
                    // and data columns 0 to 2 all hold strings. The key is cut at its first comma.
                    if (hasSourceLink || hasTargetLink)
                    {
                        if (key != null && sourceText != null && targetText != null)
                        {
                            key = TrimAtComma(key);
                            string sourceAddress = AppHelpers.FormatCellAddress(row, fromColumn + 1);
                            Range sourceCell = writer.worksheet.get_Range(sourceAddress, missing);
                            string targetAddress = AppHelpers.FormatCellAddress(row, fromColumn + 2);
                            Range targetCell = writer.worksheet.get_Range(targetAddress, missing);

                            // Outside batch mode, links point into the open source and target
                            // workbooks by name. In batch mode they point to the output paths when
                            // those are set, and otherwise to the open workbooks only if
                            // ShowInExcel is set.
                            if (!session.IsBatch)
                            {
                                if (sourceTarget != null)
                                {
                                    if (sourceText.Length == 0)
                                    {
                                        // For an empty cell, the last argument gives a display
                                        // text from resources, so the link still has visible text.
                                        links.Add(sourceCell, "", string.Format(ResourceStrings.GetString(30600), session.SourceWorkbook.Name, sourceTarget, key),
                                            missing, ResourceStrings.GetString(30649));
                                    }
                                    else
                                    {
                                        links.Add(sourceCell, "", string.Format(ResourceStrings.GetString(30600), session.SourceWorkbook.Name, sourceTarget, key),
                                            missing, missing);
                                    }
                                }
                                if (targetTarget != null)
                                {
                                    if (targetText.Length == 0)
                                    {
                                        links.Add(targetCell, "", string.Format(ResourceStrings.GetString(30600), session.TargetWorkbook.Name, targetTarget, key),
                                            missing, ResourceStrings.GetString(30649));
                                    }
                                    else
                                    {
                                        links.Add(targetCell, "", string.Format(ResourceStrings.GetString(30600), session.TargetWorkbook.Name, targetTarget, key),
                                            missing, missing);
                                    }
                                }
                            }
                            else
                            {
                                if (session.FirstOutputPath != null)
                                {
                                    if (sourceTarget != null)
                                    {
                                        if (sourceText.Length == 0)
                                        {
                                            links.Add(sourceCell, session.FirstOutputPath, string.Format(ResourceStrings.GetString(30594), sourceTarget, key),
                                                missing, ResourceStrings.GetString(30649));
                                        }
                                        else
                                        {
                                            links.Add(sourceCell, session.FirstOutputPath, string.Format(ResourceStrings.GetString(30594), sourceTarget, key),
                                                missing, missing);
                                        }
                                    }
                                }
                                else if (session.ShowInExcel && sourceTarget != null)
                                {
                                    if (sourceText.Length == 0)
                                    {
                                        links.Add(sourceCell, "", string.Format(ResourceStrings.GetString(30600), session.SourceWorkbook.Name, sourceTarget, key),
                                            missing, ResourceStrings.GetString(30649));
                                    }
                                    else
                                    {
                                        links.Add(sourceCell, "", string.Format(ResourceStrings.GetString(30600), session.SourceWorkbook.Name, sourceTarget, key),
                                            missing, missing);
                                    }
                                }

                                if (session.SecondOutputPath != null)
                                {
                                    if (targetTarget != null)
                                    {
                                        if (targetText.Length == 0)
                                        {
                                            links.Add(targetCell, session.SecondOutputPath, string.Format(ResourceStrings.GetString(30594), targetTarget, key),
                                                missing, ResourceStrings.GetString(30649));
                                        }
                                        else
                                        {
                                            links.Add(targetCell, session.SecondOutputPath, string.Format(ResourceStrings.GetString(30594), targetTarget, key),
                                                missing, missing);
                                        }
                                    }
                                }
                                else if (session.ShowInExcel && targetTarget != null)
                                {
                                    if (targetText.Length == 0)
                                    {
                                        links.Add(targetCell, "", string.Format(ResourceStrings.GetString(30600), session.TargetWorkbook.Name, targetTarget, key),
                                            missing, ResourceStrings.GetString(30649));
                                    }
                                    else
                                    {
                                        links.Add(targetCell, "", string.Format(ResourceStrings.GetString(30600), session.TargetWorkbook.Name, targetTarget, key),
                                            missing, missing);
                                    }
                                }
                            }
                        }
                    }
                }
                dataRow++;
            }
        }

        /// <summary>
        /// Row maxRows is kept for the notice, so a block holds data only up to row maxRows - 1.
        /// With 5 columns, for example, the block at column 1 continues at column 7 and ends at
        /// column 11.
        /// </summary>
        private void WrapIfFull(ref int row)
        {
            if (row == writer.maxRows)
            {
                int blockWidth = columnCount + 1;
                int nextColumn = startColumn + blockWidth;
                int lastColumn = nextColumn + columnCount - 1;
                // Flushes while startColumn still points at the old block, so pending rows land
                // there.
                Flush();
                // If the next block would pass the last column, a limit notice replaces the
                // continuation notice and writing stops with RowLimitException.
                if (lastColumn > writer.maxColumns)
                {
                    WriteLimitNotice(startColumn);
                    throw new RowLimitException(ResourceStrings.GetString(30631));
                }
                WriteContinuationNotice(startColumn, blockWidth);
                writer.ApplyColumnAlignments(nextColumn);
                writer.ApplyColumnFormats(nextColumn);
                writer.ApplyColumnWidths(nextColumn);
                startColumn = nextColumn;
                // Through ref, this also sets the writer's currentRow back to 1.
                row = 1;
            }
        }

        private void WriteLimitNotice(int column)
        {
            object missing = System.Reflection.Missing.Value;
            string address = AppHelpers.FormatCellReference(writer.maxRows, column);
            Range cell = writer.worksheet.get_Range(address, missing);
            cell.Value2 = ResourceStrings.GetString(30661);
            writer.ApplyStyle(cell, CellStyle.Note);
        }

        /// <summary>
        /// The notice text is a resource string, then the block width, then another resource
        /// string. It is written in the last row of the block that has just been filled.
        /// </summary>
        private void WriteContinuationNotice(int column, int offset)
        {
            object missing = System.Reflection.Missing.Value;
            string address = AppHelpers.FormatCellReference(writer.maxRows, column);
            Range cell = writer.worksheet.get_Range(address, missing);
            cell.Value2 = string.Concat(ResourceStrings.GetString(30495), offset.ToString(), ResourceStrings.GetString(30544));
            writer.ApplyStyle(cell, CellStyle.Note);
        }

        /// <summary>
        /// The wrap check runs first, so firstRow records the row in effect after any wrap. A full
        /// batch is flushed and a new one starts at this row.
        /// </summary>
        public int AddRow(ref int row, object[] values)
        {
            WrapIfFull(ref row);

            // write the batch out once it is full
            if (rowCount > BatchSize - 1)
            {
                Flush();
                firstRow = row;
            }
            else if (rowCount == 0)
            {
                firstRow = row;
            }

            int valueCount = values.Length;
            for (int column = 0; column < valueCount; column++)
            {
                rows[rowCount, column] = values[column];
            }
            // Buffer slots are reused across batches, so columns without a value are cleared to
            // keep an earlier row's data out.
            for (int column = valueCount; column < columnCount; column++)
            {
                rows[rowCount, column] = null;
            }
            rowCount++;
            // Returns the block's first column, which WriteValues reports to its caller.
            return startColumn;
        }

        /// <summary>
        /// Behaves like AddRow with every column null, so an empty row counts toward wrapping and
        /// batching.
        /// </summary>
        public void AddEmptyRow(ref int row)
        {
            WrapIfFull(ref row);

            // write the batch out once it is full
            if (rowCount > BatchSize - 1)
            {
                Flush();
                firstRow = row;
            }
            else if (rowCount == 0)
            {
                firstRow = row;
            }

            for (int column = 0; column < columnCount; column++)
            {
                rows[rowCount, column] = null;
            }
            rowCount++;
        }
    }
}


/// <summary>
/// A separate type lets callers tell the row or column limit apart from other CommandLineException
/// errors.
/// </summary>
internal class RowLimitException : CommandLineException
{
    public RowLimitException(string message) : base(message) { }
}

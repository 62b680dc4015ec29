/*
 * Compares two Excel workbooks through the interop layer, pairing worksheets by name. Depending on
 * WorkbookSession options it writes a report workbook, colors, aligns or hides rows in the
 * compared sheets, and saves them. Execute runs a fixed order: match sheets and set protected
 * pairs aside, build report sheets and headers, compare defined names, reset colors or unhide,
 * insert blank rows and columns to align keyed lines, compare comments, compare cells, then write
 * summaries, save and close. The parallel arrays sourceSheets, targetSheets, reportSheets and the
 * index mappers share one pair index. Counters and failure flags gathered on the way become
 * Execute's integer result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Excel = CyraRen.ExcelInteropLayerInterfaces;

/// <summary>
/// Поддерживает сравнение двух указанных книг, с созданием результирующей книги, либо без этого.
/// </summary>
internal class WorkbookComparer : BackgroundTask
{
    public const int SpareNine = 9;
    public const int SpareFourteen = 14;
    public const int SpareFourC = 4;
    public const int SpareNineB = 9;

    /// <summary>
    /// Characters that writeOwnershipMarker writes, one at a time, into the marker file when that
    /// file does not exist yet.
    /// </summary>
    private const string OwnershipMarkerText = "OWNERSHIP_MARKER_PLACEHOLDER";

    /// <summary>
    /// Set on the first call to ensureOwnershipMarker, before the file is checked, so the folder
    /// and file work is tried at most once per comparer even when it fails.
    /// </summary>
    private bool ownershipMarkerChecked;
    private Excel.Application application;
    private WorkbookSession session;
    private WorkbookWriter reportWriter;
    /// <summary>
    /// Report sheet writers. Slots 0 to pairs-1 follow sourceSheets order, then come the names and
    /// comments sheets when enabled, and the summary sheet is always last. namesSheet,
    /// commentsSheet and summarySheet point at entries of this same array.
    /// </summary>
    private ExcelSheetWriter[] reportSheets;
    /// <summary>
    /// The last entry of reportSheets. Per-pair counts, error messages, protected and one-sided
    /// sheet lists and the names and comments totals are all appended here.
    /// </summary>
    private ExcelSheetWriter summarySheet;
    private ExcelSheetWriter namesSheet;
    private ExcelSheetWriter commentsSheet;
    /// <summary>
    /// One mapper per unprotected pair, indexed like sourceSheets. They exist only when
    /// trackIndexes is set; alignment records inserted spans in them, and the report uses them to
    /// turn positions in the aligned sheets into addresses.
    /// </summary>
    private IndexMapper[] sourceMappers;
    private IndexMapper[] targetMappers;
    /// <summary>
    /// True when rows or columns are aligned. Every mapper access is guarded by it, because without
    /// alignment the mapper arrays are never created.
    /// </summary>
    private bool trackIndexes;
    /// <summary>
    /// True only when differences are colored and some rows are to be hidden. It guards every write
    /// to changedRows and expandedRows, which are null otherwise.
    /// </summary>
    private bool trackRowVisibility;
    /// <summary>
    /// One flag per worksheet row, with row r stored at index r - 1. The comparison sets it for
    /// rows holding a difference, and hideRows reads it. It is cleared before each pair.
    /// </summary>
    private bool[] changedRows;
    /// <summary>
    /// Working copy of changedRows that the margin modes of hideRows widen by neighbouring rows. It
    /// is cleared together with changedRows before each pair.
    /// </summary>
    private bool[] expandedRows;
    /// <summary>
    /// Names counters run across the workbook-level, pair and one-sided passes. They feed the names
    /// totals row, the summary line and Execute's -101/-102 decision.
    /// </summary>
    private int addedNamesCount;
    private int removedNamesCount;
    private int changedNamesCount;
    /// <summary>
    /// Set by any names pass that hits an exception. Execute returns -8 for it, and
    /// writeNamesSummary adds a failure note.
    /// </summary>
    private bool namesComparisonFailed;
    private int addedCommentsCount;
    private int removedCommentsCount;
    private int changedCommentsCount;
    private bool commentsComparisonFailed;
    /// <summary>
    /// Parallel arrays of matched sheets, where entry i of each forms pair i. After
    /// separateProtectedSheets they hold only pairs where neither sheet protects its contents.
    /// </summary>
    private Excel.Worksheet[] sourceSheets;
    private Excel.Worksheet[] targetSheets;
    /// <summary>
    /// Sheets found in only one workbook. They are listed in the summary and their names and
    /// comments count as removed or added. Both are empty arrays in selected-sheets mode.
    /// </summary>
    private Excel.Worksheet[] sourceOnlySheets;
    private Excel.Worksheet[] targetOnlySheets;
    /// <summary>
    /// Pairs where either sheet protects its contents, in parallel arrays. They are skipped by
    /// alignment and cell comparison, but names and comments are still compared.
    /// </summary>
    private Excel.Worksheet[] protectedSourceSheets;
    private Excel.Worksheet[] protectedTargetSheets;
    /// <summary>
    /// These flags are turned into Execute's negative return codes in a fixed order of precedence.
    /// </summary>
    private bool hasProtectedSheets;
    private bool hasUnmatchedSheets;
    private bool alignmentFailed;
    /// <summary>
    /// Filled through ref arguments by VbaDiffReport.Run and read at the end of Execute.
    /// </summary>
    private bool firstVbaUnreadable;
    private bool secondVbaUnreadable;
    private int vbaAddedCount;
    private int vbaRemovedCount;
    private int vbaChangedCount;

    #region Comments

    /// <summary>
    /// Runs the comment passes: unprotected pairs, then protected pairs, then sheets found on one
    /// side only. It closes with a bold totals row built from the field counters, so the totals
    /// cover every pass. An exception that escapes a lower handler skips the remaining passes and
    /// the totals row, writes one error row and sets commentsComparisonFailed. Execute maps that
    /// flag to -9.
    /// </summary>
    private void compareComments()
    {
        ExcelSheetWriter.CellStyle savedStyle;
        try
        {
            // Index mapping is used only for this call. The mapper arrays are indexed by position
            // in sourceSheets, and protected pairs sit in separate arrays that were never aligned,
            // so they get plain addresses.
            compareCommentsOfSheetPairs(sourceSheets, targetSheets, true);
            compareCommentsOfSheetPairs(protectedSourceSheets, protectedTargetSheets, false);
            compareCommentsOfUnmatchedSheets();
            commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Bold;
            commentsSheet.AppendRow(new object[] {
                ResourceStrings.GetString(36744) + addedCommentsCount +
                ResourceStrings.GetString(36773) + removedCommentsCount +
                ResourceStrings.GetString(36822) + changedCommentsCount
            });
            commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
        }
        catch (ThreadAbortException)
        {
        }
        catch (Exception)
        {
            // The style is saved and restored around the error row so that error formatting does
            // not carry over to rows written later on the comments sheet.
            savedStyle = commentsSheet.CurrentStyle;
            commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Error;
            commentsSheet.AppendRow(new object[] { ResourceStrings.GetString(36803) });
            commentsSheet.CurrentStyle = savedStyle;
            commentsComparisonFailed = true;
        }
    }

    /// <summary>
    /// Lists comments of sheets that exist in only one workbook. Each comment on a
    /// first-workbook-only sheet counts as removed, and each on a second-workbook-only sheet counts
    /// as added. Each loop reports progress against its own count, so the numbering restarts at 1
    /// for the second loop.
    /// </summary>
    private void compareCommentsOfUnmatchedSheets()
    {
        int sheetsCount = sourceOnlySheets.Length;
        for (int sheetIndex = 0; sheetIndex < sheetsCount; sheetIndex++)
        {
            Excel.Worksheet sheet = sourceOnlySheets[sheetIndex];
            reportUnmatchedCommentProgress(sheet.Name, sheetIndex + 1, sheetsCount);
            // Link text is given only for the side that has the sheet; the missing side gets null.
            commentsSheet.SetAlternateLinkTexts(sheet.Name, null);
            writeCommentsOfUnmatchedSheet(sheet, true);
        }

        sheetsCount = targetOnlySheets.Length;
        for (int sheetIndex = 0; sheetIndex < sheetsCount; sheetIndex++)
        {
            Excel.Worksheet sheet = targetOnlySheets[sheetIndex];
            reportUnmatchedCommentProgress(sheet.Name, sheetIndex + 1, sheetsCount);
            commentsSheet.SetAlternateLinkTexts(null, sheet.Name);
            writeCommentsOfUnmatchedSheet(sheet, false);
        }
    }

    /// <summary>
    /// Writes a bold heading made of the sheet name plus a side-specific suffix, then one row per
    /// comment. A sheet without comments gets a heading with a different suffix instead. Counters
    /// rise as each comment is written, so a failure partway keeps the rows and counts already
    /// produced and adds an error row. A blank row always follows, to separate sheets.
    /// </summary>
    private void writeCommentsOfUnmatchedSheet(Excel.Worksheet sheet, bool isSourceSheet)
    {
        string suffix = isSourceSheet ? ResourceStrings.GetString(36713) : ResourceStrings.GetString(36652);
        Excel.Comments comments = sheet.Comments;
        if (comments.Count > 0)
        {
            ExcelSheetWriter.CellStyle savedStyle;

            commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Bold;
            commentsSheet.AppendRow(new object[] { sheet.Name + suffix });
            commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
            try
            {
                foreach (Excel.Comment comment in comments)
                {
                    // A comment's Parent is the cell it is attached to; that cell's row and column
                    // become the reported position.
                    Excel.Range cell = (Excel.Range)comment.Parent;
                    CellPosition position = new CellPosition(cell.Row, cell.Column);
                    // Passing Missing.Value for all three optional arguments of Comment.Text reads
                    // the text without changing it.
                    writeUnmatchedComment(position, comment.Text(Missing.Value, Missing.Value, Missing.Value), isSourceSheet);
                    if (isSourceSheet)
                    {
                        removedCommentsCount++;
                    }
                    else
                    {
                        addedCommentsCount++;
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception)
            {
                savedStyle = commentsSheet.CurrentStyle;
                commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Error;
                commentsSheet.AppendRow(new object[] { ResourceStrings.GetString(36566) });
                commentsSheet.CurrentStyle = savedStyle;
                commentsComparisonFailed = true;
            }
        }
        else
        {
            commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Bold;
            commentsSheet.AppendRow(new object[] { sheet.Name + ResourceStrings.GetString(36605) });
            commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
        }

        commentsSheet.AdvanceRow();
    }

    /// <summary>
    /// For each pair at the same index in the two arrays, writes a heading, reads both sheets'
    /// comments into sorted position lists and text maps, and lets compareCommentLists write the
    /// differences. A failure in one pair writes an error row and sets the flag, and the loop then
    /// continues with the next pair. A blank row always closes each pair's block.
    /// </summary>
    private void compareCommentsOfSheetPairs(Excel.Worksheet[] sources, Excel.Worksheet[] targets, bool useIndexMapping)
    {
        // targets is read with the same pairIndex, so both arrays must have the same length and
        // order; matchSheets and separateProtectedSheets build them that way.
        for (int pairsCount = sources.Length, pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            Excel.Worksheet source = sources[pairIndex];
            Excel.Worksheet target = targets[pairIndex];
            reportCommentProgress(source.Name, target.Name, pairIndex + 1, pairsCount);
            commentsSheet.SetAlternateLinkTexts(source.Name, target.Name);
            commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Bold;

            Excel.Comments sourceComments;
            List<CellPosition> sourcePositions;
            Dictionary<CellPosition, string> sourceTexts;
            Excel.Comments targetComments;
            List<CellPosition> targetPositions;
            Dictionary<CellPosition, string> targetTexts;
            ExcelSheetWriter.CellStyle savedStyle;

            // The comparison ignores case. 'Data' against 'DATA' gets the single-name heading, and
            // only names differing in more than case get the two-name heading.
            if (string.Compare(source.Name, target.Name, true) != 0)
            {
                commentsSheet.AppendRow(new object[] {
                    ResourceStrings.GetString(36365) + source.Name + ResourceStrings.GetString(36400) + target.Name + ResourceStrings.GetString(36391)
                });
            }
            else
            {
                commentsSheet.AppendRow(new object[] {
                    ResourceStrings.GetString(36365) + source.Name + ResourceStrings.GetString(36384)
                });
            }

            commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
            try
            {
                sourceComments = source.Comments;
                // Capacities come from the comment counts. collectComments may add fewer entries,
                // since it keeps only the first comment per cell.
                sourcePositions = new List<CellPosition>(sourceComments.Count);
                sourceTexts = new Dictionary<CellPosition, string>(sourceComments.Count);
                targetComments = target.Comments;
                targetPositions = new List<CellPosition>(targetComments.Count);
                targetTexts = new Dictionary<CellPosition, string>(targetComments.Count);
                collectComments(sourceComments, sourcePositions, sourceTexts);
                collectComments(targetComments, targetPositions, targetTexts);
                // pairIndex is passed on as the sheet index, so mapped addresses use this pair's
                // mappers.
                compareCommentLists(sourcePositions, sourceTexts, targetPositions, targetTexts, useIndexMapping, pairIndex);
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception)
            {
                savedStyle = commentsSheet.CurrentStyle;
                commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Error;
                commentsSheet.AppendRow(new object[] { ResourceStrings.GetString(36398) });
                commentsSheet.CurrentStyle = savedStyle;
                commentsComparisonFailed = true;
            }

            commentsSheet.AdvanceRow();
        }
    }

    /// <summary>
    /// Makes three passes over positions already sorted by collectComments. Positions only in the
    /// first sheet are written with an empty second text and counted as removed. Positions only in
    /// the second sheet are written with an empty first text and counted as added. Positions in
    /// both are compared using the session's case, whitespace and smart-character options and
    /// written only when they differ. Example: first-sheet comments at B2 and C3 against equal C3
    /// and a new D4 give one removed row (B2), one added row (D4) and no changed row.
    /// </summary>
    private void compareCommentLists(
        List<CellPosition> sourcePositions,
        Dictionary<CellPosition, string> sourceTexts,
        List<CellPosition> targetPositions,
        Dictionary<CellPosition, string> targetTexts,
        bool useIndexMapping,
        int sheetIndex
        )
    {
        int changedCount = 0;
        int addedCount = 0;
        int removedCount = 0;

        // Membership is tested against the other side's dictionary, so matching depends on
        // CellPosition equality, not on list order.
        foreach (CellPosition position in sourcePositions)
        {
            if (!targetTexts.ContainsKey(position))
            {
                if (useIndexMapping)
                {
                    writeMappedCommentDifference(position, sourceTexts[position], "", sheetIndex);
                }
                else
                {
                    writeCommentDifference(position, sourceTexts[position], "");
                }

                removedCount++;
                removedCommentsCount++;
            }
        }

        // The added pass runs after all removals, so the report lists removed comments first, then
        // added ones, then changed ones.
        foreach (CellPosition position in targetPositions)
        {
            if (!sourceTexts.ContainsKey(position))
            {
                if (useIndexMapping)
                {
                    writeMappedCommentDifference(position, "", targetTexts[position], sheetIndex);
                }
                else
                {
                    writeCommentDifference(position, "", targetTexts[position]);
                }

                addedCount++;
                addedCommentsCount++;
            }
        }

        string sourceText, targetText;
        // The changed pass walks first-sheet positions again, so changed rows appear in
        // first-sheet position order.
        foreach (CellPosition position in sourcePositions)
        {
            if (targetTexts.ContainsKey(position))
            {
                sourceText = sourceTexts[position];
                targetText = targetTexts[position];
                if (AppHelpers.CompareWithOptions(sourceText, targetText, session.IgnoreCase, session.WhitespaceHandling, session.IgnoreSmartCharDiffs) != 0)
                {
                    if (useIndexMapping)
                    {
                        writeMappedCommentDifference(position, sourceText, targetText, sheetIndex);
                    }
                    else
                    {
                        writeCommentDifference(position, sourceText, targetText);
                    }

                    changedCount++;
                    changedCommentsCount++;
                }
            }
        }

        // Local counts, not the field totals, decide this line. The no-differences row appears
        // only when this pair produced no removed, added or changed entry.
        if (changedCount + addedCount + removedCount == 0)
        {
            commentsSheet.AppendRow(new object[] { ResourceStrings.GetString(36469) });
        }
    }

    /// <summary>
    /// Writes one five-column row: address, first text, second text, first address, second address.
    /// For a first-workbook-only sheet the text and address fill the first-side columns; for a
    /// second-workbook-only sheet the second-side columns are filled. No mapping is applied, since
    /// only matched unprotected pairs are aligned.
    /// </summary>
    private void writeUnmatchedComment(CellPosition position, string text, bool isSourceSheet)
    {
        text = AppHelpers.QuoteLeadingEquals(text);
        string address;
        if (session.UseA1Style)
        {
            address = AppHelpers.FormatCellReference(position.Row, position.Column);
        }
        else
        {
            address = AppHelpers.FormatR1C1Reference(position.Row, position.Column);
        }

        if (isSourceSheet)
        {
            commentsSheet.AppendRow(new object[] { address, text, "", address, "" });
            return;
        }

        commentsSheet.AppendRow(new object[] { address, "", text, "", address });
    }

    /// <summary>
    /// Used for protected pairs. The same cell address fills the first, fourth and fifth columns,
    /// because protected sheets are never aligned and positions need no translation.
    /// </summary>
    private void writeCommentDifference(CellPosition position, string sourceText, string targetText)
    {
        sourceText = AppHelpers.QuoteLeadingEquals(sourceText);
        targetText = AppHelpers.QuoteLeadingEquals(targetText);
        string address;
        if (session.UseA1Style)
        {
            address = AppHelpers.FormatCellReference(position.Row, position.Column);
        }
        else
        {
            address = AppHelpers.FormatR1C1Reference(position.Row, position.Column);
        }

        commentsSheet.AppendRow(new object[] { address, sourceText, targetText, address, address });
    }

    /// <summary>
    /// Used for unprotected pairs, whose comments are read after rows or columns may have been
    /// inserted. The first column is the position as read. With trackIndexes set, the fourth and
    /// fifth columns are that position passed through the pair's first- and second-sheet mappers.
    /// Without index tracking nothing was inserted, so all three address columns show the same
    /// cell.
    /// </summary>
    private void writeMappedCommentDifference(CellPosition position, string sourceText, string targetText, int sheetIndex)
    {
        sourceText = AppHelpers.QuoteLeadingEquals(sourceText);
        targetText = AppHelpers.QuoteLeadingEquals(targetText);
        int row = position.Row;
        int column = position.Column;
        string address;
        if (session.UseA1Style)
        {
            address = AppHelpers.FormatCellReference(row, column);
        }
        else
        {
            address = AppHelpers.FormatR1C1Reference(row, column);
        }

        string sourceAddress, targetAddress;
        // Both side addresses start as a resource-supplied text, which remains when a mapper does
        // not yield a usable position.
        sourceAddress = targetAddress = ResourceStrings.GetString(36463);
        int sourceRow, sourceColumn, targetRow, targetColumn;
        if (trackIndexes)
        {
            sourceRow = sourceMappers[sheetIndex].MapRow(row);
            sourceColumn = sourceMappers[sheetIndex].MapColumn(column);
            targetRow = targetMappers[sheetIndex].MapRow(row);
            targetColumn = targetMappers[sheetIndex].MapColumn(column);
            // Both mapped coordinates must be non-zero. A 0 from either MapRow or MapColumn leaves
            // that side without an address.
            if (sourceRow != 0 && sourceColumn != 0)
            {
                if (session.UseA1Style)
                {
                    sourceAddress = AppHelpers.FormatCellReference(sourceRow, sourceColumn);
                }
                else
                {
                    sourceAddress = AppHelpers.FormatR1C1Reference(sourceRow, sourceColumn);
                }
            }

            if (targetRow != 0 && targetColumn != 0)
            {
                if (session.UseA1Style)
                {
                    targetAddress = AppHelpers.FormatCellReference(targetRow, targetColumn);
                }
                else
                {
                    targetAddress = AppHelpers.FormatR1C1Reference(targetRow, targetColumn);
                }
            }
        }
        else
        {
            sourceAddress = targetAddress = address;
        }

        commentsSheet.AppendRow(new object[] { address, sourceText, targetText, sourceAddress, targetAddress });
    }

    /// <summary>
    /// Fills positions and texts from one Comments collection, keeping only the first comment found
    /// for each cell. It then sorts positions, so the report follows CellPosition order. The list
    /// and dictionary must start empty; the dictionary supplies the presence tests and text lookups
    /// used by compareCommentLists.
    /// </summary>
    private void collectComments(Excel.Comments comments, List<CellPosition> positions, Dictionary<CellPosition, string> texts)
    {
        Excel.Range cell;
        CellPosition position;
        foreach (Excel.Comment comment in comments)
        {
            cell = (Excel.Range)comment.Parent;
            position = new CellPosition(cell.Row, cell.Column);
            if (!texts.ContainsKey(position))
            {
                positions.Add(position);
                texts.Add(position, comment.Text(Missing.Value, Missing.Value, Missing.Value));
            }
        }

        // Sorting uses CellPosition's own ordering.
        positions.Sort();
    }

    /// <summary>
    /// Appends the comment totals line to the summary, with a failure note only when
    /// commentsComparisonFailed is set. It then writes a label whose cell position, returned by
    /// WriteValues, receives a sheet link when AddHyperlinks is on. It must run after
    /// compareComments so that the counters are final.
    /// </summary>
    private void writeCommentsSummary()
    {
        int row, column;
        string failureNote = "";
        if (commentsComparisonFailed)
        {
            failureNote = ResourceStrings.GetString(36458);
        }

        summarySheet.AppendRow(new object[] {
            ResourceStrings.GetString(36252) + addedCommentsCount +
            ResourceStrings.GetString(36273) + removedCommentsCount +
            ResourceStrings.GetString(36258) + changedCommentsCount +
            ResourceStrings.GetString(36319) + failureNote
        });
        // WriteValues reports the row and column it wrote to, which lets the link be attached to
        // exactly that cell.
        summarySheet.WriteValues(out row, out column, new object[] { ResourceStrings.GetString(36317) });
        if (session.AddHyperlinks)
        {
            summarySheet.AddSheetLink(row, column, ResourceStrings.GetString(36149), 1, 1);
        }
    }

    #endregion

    #region Names

    /// <summary>
    /// Compares defined names. Workbook-level names come first, in whole-workbook mode only, then
    /// names of unprotected and protected pairs, then names on one-sided sheets, and a bold totals
    /// row closes the sheet. Execute runs this before any alignment, so reference texts are read
    /// from the sheets as opened. An escaping exception skips the remaining passes and sets
    /// namesComparisonFailed.
    /// </summary>
    private void compareNames()
    {
        ExcelSheetWriter.CellStyle savedStyle;
        try
        {
            // Workbook-level names are compared only when whole workbooks are compared; in
            // selected-sheets mode only the sheets' own names take part.
            if (session.Mode == WorkbookSession.ModeKind.WholeWorkbooks)
            {
                compareWorkbookNames();
            }

            compareNamesOfSheetPairs(sourceSheets, targetSheets);
            compareNamesOfSheetPairs(protectedSourceSheets, protectedTargetSheets);
            compareNamesOfUnmatchedSheets();
            namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Bold;
            namesSheet.AppendRow(new object[] {
                ResourceStrings.GetString(36139) + addedNamesCount +
                ResourceStrings.GetString(36184) + removedNamesCount +
                ResourceStrings.GetString(36169) + changedNamesCount
            });
            namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
        }
        catch (ThreadAbortException)
        {
        }
        catch (Exception)
        {
            savedStyle = namesSheet.CurrentStyle;
            namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Error;
            namesSheet.AppendRow(new object[] { ResourceStrings.GetString(36198) });
            namesSheet.CurrentStyle = savedStyle;
            namesComparisonFailed = true;
        }
    }

    /// <summary>
    /// Names counterpart of compareCommentsOfUnmatchedSheets. Every name on a first-workbook-only
    /// sheet counts as removed and every name on a second-workbook-only sheet counts as added, with
    /// progress counted separately for each loop.
    /// </summary>
    private void compareNamesOfUnmatchedSheets()
    {
        int sheetsCount = sourceOnlySheets.Length;
        for (int sheetIndex = 0; sheetIndex < sheetsCount; sheetIndex++)
        {
            Excel.Worksheet sheet = sourceOnlySheets[sheetIndex];
            reportUnmatchedNameProgress(sheet.Name, sheetIndex + 1, sheetsCount);
            writeNamesOfUnmatchedSheet(sheet, true);
        }

        sheetsCount = targetOnlySheets.Length;
        for (int sheetIndex = 0; sheetIndex < sheetsCount; sheetIndex++)
        {
            Excel.Worksheet sheet = targetOnlySheets[sheetIndex];
            reportUnmatchedNameProgress(sheet.Name, sheetIndex + 1, sheetsCount);
            writeNamesOfUnmatchedSheet(sheet, false);
        }
    }

    /// <summary>
    /// Writes a bold heading for a one-sided sheet, then one row per name: the name with its sheet
    /// prefix stripped, and its R1C1 reference text with a resource prefix in the column of the
    /// side that has it. A sheet without names gets a heading with a different suffix.
    /// stripSheetPrefix can throw, which lands in the error handler after the rows already written.
    /// </summary>
    private void writeNamesOfUnmatchedSheet(Excel.Worksheet sheet, bool isSourceSheet)
    {
        string suffix = isSourceSheet ? ResourceStrings.GetString(35850) : ResourceStrings.GetString(36042);
        Excel.Names names = sheet.Names;
        if (names.Count > 0)
        {
            ExcelSheetWriter.CellStyle savedStyle;

            namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Bold;
            namesSheet.AppendRow(new object[] { sheet.Name + suffix });
            namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
            try
            {
                // The loop reads sheet.Names again; the collection fetched above only decides
                // between the two headings.
                foreach (Excel.Name name in sheet.Names)
                {
                    if (isSourceSheet)
                    {
                        namesSheet.AppendRow(new object[] {
                            stripSheetPrefix(name.get_Name()),
                            string.Concat(ResourceStrings.GetString(35914), name.RefersToR1C1),
                            ""
                        });
                        removedNamesCount++;
                    }
                    else
                    {
                        namesSheet.AppendRow(new object[] {
                            stripSheetPrefix(name.get_Name()),
                            "",
                            string.Concat(ResourceStrings.GetString(35914), name.RefersToR1C1)
                        });
                        addedNamesCount++;
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception)
            {
                savedStyle = namesSheet.CurrentStyle;
                namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Error;
                namesSheet.AppendRow(new object[] { ResourceStrings.GetString(35912) });
                namesSheet.CurrentStyle = savedStyle;
                namesComparisonFailed = true;
            }
        }
        else
        {
            namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Bold;
            namesSheet.AppendRow(new object[] { sheet.Name + ResourceStrings.GetString(33682) });
            namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
        }

        namesSheet.AdvanceRow();
    }

    /// <summary>
    /// Compares names defined at workbook level, reporting progress as step 1 of 2 and writing a
    /// bold section heading. Both name sets are collected into case-insensitive maps, and
    /// compareNameLists writes the differences. Errors are contained here, so a failure on workbook
    /// names still lets compareNames go on to the per-sheet passes. A blank row ends the section.
    /// </summary>
    private void compareWorkbookNames()
    {
        Excel.Names sourceNames;
        List<string> sourceNameList;
        Dictionary<string, string> sourceFormulas;
        Excel.Names targetNames;
        List<string> targetNameList;
        Dictionary<string, string> targetFormulas;
        ExcelSheetWriter.CellStyle savedStyle;

        reportNameProgress(session.SourceWorkbook.Name, session.TargetWorkbook.Name, 1, 2);
        namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Bold;
        namesSheet.AppendRow(new object[] { ResourceStrings.GetString(33701) });
        namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
        try
        {
            sourceNames = session.SourceWorkbook.Names;
            sourceNameList = new List<string>();
            // OrdinalIgnoreCase makes 'Rate' and 'RATE' the same key. One workbook holding both
            // spellings would make Dictionary.Add throw, which the handler below reports.
            sourceFormulas = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            targetNames = session.TargetWorkbook.Names;
            targetNameList = new List<string>();
            targetFormulas = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            collectWorkbookNames(sourceNames, sourceNameList, sourceFormulas, targetNames, targetNameList, targetFormulas);
            compareNameLists(sourceNameList, sourceFormulas, targetNameList, targetFormulas);
        }
        catch (ThreadAbortException)
        {
        }
        catch (Exception)
        {
            savedStyle = namesSheet.CurrentStyle;
            namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Error;
            namesSheet.AppendRow(new object[] { ResourceStrings.GetString(33753) });
            namesSheet.CurrentStyle = savedStyle;
            namesComparisonFailed = true;
        }

        namesSheet.AdvanceRow();
    }

    /// <summary>
    /// Names counterpart of compareCommentsOfSheetPairs. For each pair it writes a heading naming
    /// one or both sheets, collects both sheets' names with the sheet prefix stripped, and compares
    /// them with compareNameLists. A failure writes an error row for that pair only, and every pair
    /// block ends with a blank row.
    /// </summary>
    private void compareNamesOfSheetPairs(Excel.Worksheet[] sources, Excel.Worksheet[] targets)
    {
        for (int pairsCount = sources.Length, pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            Excel.Worksheet source = sources[pairIndex];
            Excel.Worksheet target = targets[pairIndex];
            reportNameProgress(source.Name, target.Name, pairIndex + 1, pairsCount);
            namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Bold;

            Excel.Names sourceNames;
            List<string> sourceNameList;
            Dictionary<string, string> sourceFormulas;
            Excel.Names targetNames;
            List<string> targetNameList;
            Dictionary<string, string> targetFormulas;
            ExcelSheetWriter.CellStyle savedStyle;

            if (string.Compare(source.Name, target.Name, true) != 0)
            {
                namesSheet.AppendRow(new object[] {
                    ResourceStrings.GetString(33763) + source.Name + ResourceStrings.GetString(33561) + target.Name + ResourceStrings.GetString(33536)
                });
            }
            else
            {
                namesSheet.AppendRow(new object[] {
                    ResourceStrings.GetString(33763) + source.Name + ResourceStrings.GetString(33545)
                });
            }

            namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
            try
            {
                sourceNames = source.Names;
                sourceNameList = new List<string>();
                sourceFormulas = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                targetNames = target.Names;
                targetNameList = new List<string>();
                targetFormulas = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                collectSheetNames(sourceNames, sourceNameList, sourceFormulas, targetNames, targetNameList, targetFormulas);
                compareNameLists(sourceNameList, sourceFormulas, targetNameList, targetFormulas);
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception)
            {
                savedStyle = namesSheet.CurrentStyle;
                namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Error;
                namesSheet.AppendRow(new object[] { ResourceStrings.GetString(33591) });
                namesSheet.CurrentStyle = savedStyle;
                namesComparisonFailed = true;
            }

            namesSheet.AdvanceRow();
        }
    }

    /// <summary>
    /// Collects sheet-level names with the sheet prefix stripped, so a name 'First!Rate' is
    /// compared with 'Second!Rate' as 'Rate' even when the two sheets are named differently. Lists
    /// keep collection order for the report; dictionaries map each stripped name to its R1C1
    /// reference text. Two names that strip to the same text ignoring case make Add throw, which
    /// the caller reports as an error for the pair.
    /// </summary>
    private void collectSheetNames(
        Excel.Names sourceNames,
        List<string> sourceNameList,
        Dictionary<string, string> sourceFormulas,
        Excel.Names targetNames,
        List<string> targetNameList,
        Dictionary<string, string> targetFormulas
        )
    {
        string sourceName;
        foreach (Excel.Name name in sourceNames)
        {
            sourceName = stripSheetPrefix(name.get_Name());
            sourceNameList.Add(sourceName);
            // RefersToR1C1 is stored for every name, whatever session.UseA1Style says, and cast
            // straight to string.
            sourceFormulas.Add(sourceName, (string)name.RefersToR1C1);
        }

        string targetName;
        foreach (Excel.Name name in targetNames)
        {
            targetName = stripSheetPrefix(name.get_Name());
            targetNameList.Add(targetName);
            targetFormulas.Add(targetName, (string)name.RefersToR1C1);
        }
    }

    /// <summary>
    /// Returns the text after the first '!', or the whole name when it has none. 'Budget!Rate'
    /// gives 'Rate' and 'Rate' stays 'Rate'. When the first '!' is the last character nothing
    /// follows it, and CommandLineException is thrown.
    /// </summary>
    private static string stripSheetPrefix(string name)
    {
        string result = name;
        int separatorIndex = name.IndexOf('!');
        if (separatorIndex != -1)
        {
            int length = name.Length;
            if (separatorIndex + 1 < length)
            {
                result = name.Substring(separatorIndex + 1, length - (separatorIndex + 1));
            }
            else
            {
                throw new CommandLineException(ResourceStrings.GetString(33617));
            }
        }

        return result;
    }

    /// <summary>
    /// Collects workbook-level names as returned by get_Name, without stripping, and skips every
    /// name containing the resource-supplied marker text. The duplicate rule of collectSheetNames
    /// applies: a name repeated ignoring case makes Add throw.
    /// </summary>
    private void collectWorkbookNames(
        Excel.Names sourceNames,
        List<string> sourceNameList,
        Dictionary<string, string> sourceFormulas,
        Excel.Names targetNames,
        List<string> targetNameList,
        Dictionary<string, string> targetFormulas
        )
    {
        string sourceName;
        foreach (Excel.Name name in sourceNames)
        {
            sourceName = name.get_Name();
            // The marker text is fetched again for every name; any name containing it is left out
            // of both the list and the dictionary.
            if (!sourceName.Contains(ResourceStrings.GetString(33658)))
            {
                sourceNameList.Add(sourceName);
                sourceFormulas.Add(sourceName, (string)name.RefersToR1C1);
            }
        }

        string targetName;
        foreach (Excel.Name name in targetNames)
        {
            targetName = name.get_Name();
            if (!targetName.Contains(ResourceStrings.GetString(33658)))
            {
                targetNameList.Add(targetName);
                targetFormulas.Add(targetName, (string)name.RefersToR1C1);
            }
        }
    }

    /// <summary>
    /// Writes name differences in three passes: names missing from the second side (removed), names
    /// missing from the first side (added), and names on both sides whose reference texts differ
    /// under the session's comparison options (changed). Because the missing names are handled
    /// first, a name in both sets is written at most once. Example: first {Rate, Tax} and second
    /// {Rate, Fee} with equal Rate give Tax removed and Fee added.
    /// </summary>
    private void compareNameLists(
        List<string> sourceNameList,
        Dictionary<string, string> sourceFormulas,
        List<string> targetNameList,
        Dictionary<string, string> targetFormulas
        )
    {
        int differencesCount = 0;
        string sourceFormula, targetFormula;

        // Each pass reads the other side's dictionary, so lookups ignore case the way the
        // dictionaries were built.
        foreach (string name in sourceNameList)
        {
            if (!targetFormulas.ContainsKey(name))
            {
                namesSheet.AppendRow(new object[] {
                    name,
                    ResourceStrings.GetString(33656) + sourceFormulas[name],
                    ""
                });
                differencesCount++;
                removedNamesCount++;
            }
        }

        foreach (string name in targetNameList)
        {
            if (!sourceFormulas.ContainsKey(name))
            {
                namesSheet.AppendRow(new object[] {
                    name,
                    "",
                    ResourceStrings.GetString(33656) + targetFormulas[name]
                });
                differencesCount++;
                addedNamesCount++;
            }
        }

        foreach (string name in sourceNameList)
        {
            if (targetFormulas.ContainsKey(name))
            {
                sourceFormula = sourceFormulas[name];
                targetFormula = targetFormulas[name];
                if (AppHelpers.CompareWithOptions(sourceFormula, targetFormula, session.IgnoreCase, session.WhitespaceHandling, session.IgnoreSmartCharDiffs) != 0)
                {
                    namesSheet.AppendRow(new object[] {
                        name,
                        ResourceStrings.GetString(33656) + sourceFormula,
                        ResourceStrings.GetString(33656) + targetFormula
                    });
                    differencesCount++;
                    changedNamesCount++;
                }
            }
        }

        // One local counter covers all three kinds, so the no-differences line appears only when
        // nothing was written for this section.
        if (differencesCount == 0)
        {
            namesSheet.AppendRow(new object[] { ResourceStrings.GetString(33638) });
        }
    }

    /// <summary>
    /// Appends the names totals line, with a failure note when namesComparisonFailed is set, plus
    /// an optionally linked label, then a blank row. In Execute the comments summary comes after
    /// this, so the blank row separates the two.
    /// </summary>
    private void writeNamesSummary()
    {
        int row, column;
        string failureNote = "";
        if (namesComparisonFailed)
        {
            failureNote = ResourceStrings.GetString(33424);
        }

        summarySheet.AppendRow(new object[] {
            ResourceStrings.GetString(33410) + addedNamesCount +
            ResourceStrings.GetString(33444) + removedNamesCount +
            ResourceStrings.GetString(33493) + changedNamesCount +
            ResourceStrings.GetString(33474) + failureNote
        });
        summarySheet.WriteValues(out row, out column, new object[] { ResourceStrings.GetString(33472) });
        if (session.AddHyperlinks)
        {
            summarySheet.AddSheetLink(row, column, ResourceStrings.GetString(33318), 1, 1);
        }

        // The comments summary does not end with this extra row, which keeps the two summaries
        // laid out differently.
        summarySheet.AdvanceRow();
    }

    #endregion

    #region Report workbook

    /// <summary>
    /// Sizes and names the report sheets, builds the report workbook through WorkbookWriter and
    /// assigns the writers. Column counts come from the AppConstants label arrays, so each sheet
    /// has as many columns as its header row. Pair sheets are named after first-workbook sheets,
    /// renamed where they clash with the fixed sheet names.
    /// </summary>
    private void createReportWorkbook()
    {
        int pairsCount = sourceSheets.Length;
        // One slot is always reserved for the summary sheet; the names and comments sheets add one
        // slot each when enabled.
        int sheetsCount = pairsCount + 1;
        if (session.CompareNames)
        {
            sheetsCount++;
        }

        if (session.CompareComments)
        {
            sheetsCount++;
        }

        reportSheets = new ExcelSheetWriter[sheetsCount];
        int[] columnCounts = new int[sheetsCount];
        string[] sheetNames = new string[sheetsCount];
        int pairColumnsCount = AppConstants.Instance.ColumnLabels.Length;
        for (int pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            columnCounts[pairIndex] = pairColumnsCount;
            sheetNames[pairIndex] = sourceSheets[pairIndex].Name;
        }

        // Extra sheets fill from the end backwards: comments takes the slot just before the
        // summary, names the slot before that. With 3 pairs and both enabled, sheetsCount is 6:
        // pairs 0–2, names 3, comments 4, summary 5. With names only, sheetsCount is 5: names 3,
        // summary 4.
        int extraIndex = sheetsCount - 2;
        int namesIndex = -1;
        int commentsIndex = -1;
        if (session.CompareComments)
        {
            columnCounts[extraIndex] = AppConstants.Instance.HeaderLabels.Length;
            sheetNames[extraIndex] = ResourceStrings.GetString(33375);
            commentsIndex = extraIndex;
            extraIndex--;
        }

        if (session.CompareNames)
        {
            columnCounts[extraIndex] = AppConstants.Instance.SectionLabels.Length;
            sheetNames[extraIndex] = ResourceStrings.GetString(33397);
            namesIndex = extraIndex;
        }

        // The summary always takes the last slot, whatever else is enabled.
        columnCounts[sheetsCount - 1] = AppConstants.Instance.FilterLabels.Length;
        sheetNames[sheetsCount - 1] = ResourceStrings.GetString(33390);

        string summaryName = ResourceStrings.GetString(33390);
        string namesName = null;
        string commentsName = null;
        if (session.CompareNames)
        {
            namesName = ResourceStrings.GetString(33397);
        }

        if (session.CompareComments)
        {
            commentsName = ResourceStrings.GetString(33375);
        }

        // Renaming must happen before WorkbookWriter creates the sheets; otherwise a
        // first-workbook sheet named like the summary, names or comments sheet would collide with
        // it.
        renameConflictingSheetNames(sheetNames, pairsCount, summaryName, namesName, commentsName);
        reportWriter = new WorkbookWriter(application, columnCounts, sheetNames, session);
        for (int pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            // The possibly renamed name is used to fetch the writer, which keeps reportSheets[i]
            // tied to pair i.
            reportSheets[pairIndex] = reportWriter.GetSheet(sheetNames[pairIndex]);
            // Link texts use the original sheet names of both workbooks, not the report sheet
            // name, which may have been renamed.
            reportSheets[pairIndex].SetLinkTexts(sourceSheets[pairIndex].Name, targetSheets[pairIndex].Name);
        }

        if (session.CompareNames)
        {
            // The fixed sheets are fetched by their resource names, which
            // renameConflictingSheetNames never changes.
            namesSheet = reportSheets[namesIndex] = reportWriter.GetSheet(ResourceStrings.GetString(33397));
        }

        if (session.CompareComments)
        {
            commentsSheet = reportSheets[commentsIndex] = reportWriter.GetSheet(ResourceStrings.GetString(33375));
        }

        summarySheet = reportSheets[sheetsCount - 1] = reportWriter.GetSheet(ResourceStrings.GetString(33390));
    }

    /// <summary>
    /// Renames, in place, any pair sheet name equal to the summary, names or comments sheet name
    /// ignoring case, so every report sheet name is distinct. usedNames holds only pair names. A
    /// null namesName or commentsName never matches, because string.Compare orders null before any
    /// non-null string.
    /// </summary>
    private void renameConflictingSheetNames(string[] sheetNames, int pairsCount, string summaryName, string namesName, string commentsName)
    {
        Dictionary<string, string> usedNames = new Dictionary<string, string>(sheetNames.Length * 2, StringComparer.CurrentCultureIgnoreCase);
        for (int index = 0; index < pairsCount; index++)
        {
            // Dictionary.Add throws on a duplicate key, so pair names must already be distinct
            // under current-culture case-insensitive comparison.
            usedNames.Add(sheetNames[index], null);
        }

        for (int index = 0; index < pairsCount; index++)
        {
            string sheetName = sheetNames[index];
            if (string.Compare(sheetName, summaryName, true) == 0)
            {
                sheetNames[index] = makeUniqueName(sheetName, usedNames);
            }
            else if (string.Compare(sheetName, namesName, true) == 0)
            {
                sheetNames[index] = makeUniqueName(sheetName, usedNames);
            }
            else if (string.Compare(sheetName, commentsName, true) == 0)
            {
                sheetNames[index] = makeUniqueName(sheetName, usedNames);
            }
        }
    }

    /// <summary>
    /// Appends a resource-supplied separator and a number, trying 2, 3, 4 and so on until the
    /// candidate is not in usedNames. A lone clash therefore ends in 2. The candidate returned is
    /// not added to usedNames.
    /// </summary>
    private static string makeUniqueName(string name, Dictionary<string, string> usedNames)
    {
        int suffix = 1;
        string candidate;
        do
        {
            suffix++;
            candidate = name + ResourceStrings.GetString(33179) + suffix;
        } while (usedNames.ContainsKey(candidate));

        return candidate;
    }

    #endregion

    #region Alignment of keyed rows and columns

    /// <summary>
    /// Aligns columns when modified keys count as add plus delete. Matched key pairs are aligned by
    /// alignColumnPair. A first-sheet key without a match whose column number is also a
    /// second-sheet key column pushes that second-sheet column right by one, so unmatched keys do
    /// not share a column. No insertion rows are written to the report.
    /// </summary>
    private void alignColumnsQuietly(int sheetIndex, Excel.Worksheet source, Excel.Worksheet target, int[,] matches, int[] sourceColumns, int[] targetColumns)
    {
        int lowerBound = matches.GetLowerBound(0);
        int upperBound = matches.GetUpperBound(0);
        int searchStart = 0;
        // The match rows are (first index, second index) pairs. They are spread into arrays
        // indexed by first-sheet key, so the loop below can walk first-sheet keys in order and
        // look up each one's partner.
        bool[] isMatched = new bool[sourceColumns.Length];
        int[] matchedIndexes = new int[sourceColumns.Length];
        for (int matchIndex = lowerBound; matchIndex <= upperBound; matchIndex++)
        {
            int sourceIndex = matches[matchIndex, 0];
            int targetIndex = matches[matchIndex, 1];
            isMatched[sourceIndex] = true;
            matchedIndexes[sourceIndex] = targetIndex;
        }

        bool inserted = false;
        // Any failed insert breaks out of the loop, leaving the rest of this pair unaligned. The
        // failure has already been reported and alignmentFailed set.
        for (int count = sourceColumns.Length, sourceIndex = 0; sourceIndex < count; sourceIndex++)
        {
            if (isMatched[sourceIndex])
            {
                int targetIndex = matchedIndexes[sourceIndex];
                if (alignColumnPair(sheetIndex, source, target, sourceColumns[sourceIndex], targetColumns[targetIndex], sourceIndex, targetIndex, sourceColumns, targetColumns, ref inserted))
                {
                    continue;
                }

                break;
            }

            int sourceColumn = sourceColumns[sourceIndex];
            // BinarySearch needs targetColumns in ascending order; it is built ascending and only
            // ever shifted from an index onward, which keeps that order. searchStart only moves
            // forward, because first-sheet columns are visited in ascending order. Example:
            // unmatched key at column 4 and second-sheet keys at 2, 4, 7 → found at index 1, a
            // column is inserted at 4, and the positions become 2, 5, 8.
            int position = Array.BinarySearch<int>(targetColumns, searchStart, targetColumns.Length - searchStart, sourceColumn);
            if (position >= 0)
            {
                searchStart = position;
                if (!insertColumnsAt(sheetIndex, target, sourceColumn, position, targetColumns, 1, ref inserted))
                {
                    break;
                }
            }
        }

        // A blank row is advanced on the pair's report sheet only if something was inserted.
        if (inserted)
        {
            advanceReportRow(sheetIndex);
        }
    }

    /// <summary>
    /// Inserts count columns at the given column, shifts the stored positions from position onward,
    /// and records the span. The span always goes to targetMappers, so callers must pass the second
    /// sheet. Returns false after writing the failure report.
    /// </summary>
    private bool insertColumnsAt(int sheetIndex, Excel.Worksheet sheet, int column, int position, int[] columns, int count, ref bool inserted)
    {
        if (insertColumns(sheet, column, count))
        {
            shiftColumnPositions(count, columns, position);
            if (trackIndexes)
            {
                targetMappers[sheetIndex].AddColumnSpan(column, count);
            }

            inserted = true;
        }
        else
        {
            reportInsertFailure(sheetIndex, sheet.Name);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gives a matched key pair one column number by inserting blank columns into the sheet where
    /// the key sits further left. Example: first-sheet key at 3, second-sheet key at 5 → 2 columns
    /// are inserted at column 3 of the first sheet, and the first sheet's positions from
    /// sourceIndex on grow by 2. Equal columns need nothing. Returns false when Excel refuses the
    /// insert.
    /// </summary>
    private bool alignColumnPair(
        int sheetIndex,
        Excel.Worksheet source,
        Excel.Worksheet target,
        int sourceColumn,
        int targetColumn,
        int sourceIndex,
        int targetIndex,
        int[] sourceColumns,
        int[] targetColumns,
        ref bool inserted
        )
    {
        if (sourceColumn < targetColumn)
        {
            int count = targetColumn - sourceColumn;
            if (insertColumns(source, sourceColumn, count))
            {
                // The shift starts at sourceIndex inclusive, so this key moves too, and later keys
                // keep their positions relative to the current layout.
                shiftColumnPositions(count, sourceColumns, sourceIndex);
                if (trackIndexes)
                {
                    sourceMappers[sheetIndex].AddColumnSpan(sourceColumn, count);
                }

                inserted = true;
            }
            else
            {
                reportInsertFailure(sheetIndex, source.Name);
                return false;
            }
        }
        else if (sourceColumn > targetColumn)
        {
            int count = sourceColumn - targetColumn;
            if (insertColumns(target, targetColumn, count))
            {
                shiftColumnPositions(count, targetColumns, targetIndex);
                if (trackIndexes)
                {
                    targetMappers[sheetIndex].AddColumnSpan(targetColumn, count);
                }

                inserted = true;
            }
            else
            {
                reportInsertFailure(sheetIndex, target.Name);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Row counterpart of alignColumnsQuietly. Matched key rows are aligned by alignRowPair, and an
    /// unmatched first-sheet key whose row number is also a second-sheet key row pushes that
    /// second-sheet row down by one. A failed insert stops this pair.
    /// </summary>
    private void alignRowsQuietly(int sheetIndex, Excel.Worksheet source, Excel.Worksheet target, int[,] matches, int[] sourceRows, int[] targetRows)
    {
        int lowerBound = matches.GetLowerBound(0);
        int upperBound = matches.GetUpperBound(0);
        int searchStart = 0;
        bool[] isMatched = new bool[sourceRows.Length];
        int[] matchedIndexes = new int[sourceRows.Length];
        for (int matchIndex = lowerBound; matchIndex <= upperBound; matchIndex++)
        {
            int sourceIndex = matches[matchIndex, 0];
            int targetIndex = matches[matchIndex, 1];
            isMatched[sourceIndex] = true;
            matchedIndexes[sourceIndex] = targetIndex;
        }

        bool inserted = false;
        for (int count = sourceRows.Length, sourceIndex = 0; sourceIndex < count; sourceIndex++)
        {
            if (isMatched[sourceIndex])
            {
                int targetIndex = matchedIndexes[sourceIndex];
                if (alignRowPair(sheetIndex, source, target, sourceRows[sourceIndex], targetRows[targetIndex], sourceIndex, targetIndex, sourceRows, targetRows, ref inserted))
                {
                    continue;
                }

                break;
            }

            // Same binary search over ascending second-sheet key rows as for columns. Example:
            // unmatched key at row 10 and second-sheet keys at 3, 10, 12 → one row is inserted at
            // 10 and the positions become 3, 11, 13.
            int sourceRow = sourceRows[sourceIndex];
            int position = Array.BinarySearch<int>(targetRows, searchStart, targetRows.Length - searchStart, sourceRow);
            if (position >= 0)
            {
                searchStart = position;
                if (!insertRowsAt(sheetIndex, target, sourceRow, position, targetRows, 1, ref inserted))
                {
                    break;
                }
            }
        }

        if (inserted)
        {
            advanceReportRow(sheetIndex);
        }
    }

    /// <summary>
    /// Inserts count rows, shifts positions from position onward and records the span in
    /// targetMappers, so it must be given the second sheet. Returns false after reporting a failed
    /// insert.
    /// </summary>
    private bool insertRowsAt(int sheetIndex, Excel.Worksheet sheet, int row, int position, int[] rows, int count, ref bool inserted)
    {
        if (insertRows(sheet, row, count))
        {
            shiftRowPositions(count, rows, position);
            if (trackIndexes)
            {
                targetMappers[sheetIndex].AddRowSpan(row, count);
            }

            inserted = true;
        }
        else
        {
            reportInsertFailure(sheetIndex, sheet.Name);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Row counterpart of alignColumnPair. Example: first-sheet key at row 8, second-sheet key at
    /// row 5 → 3 rows are inserted at row 5 of the second sheet and its positions from targetIndex
    /// on grow by 3, putting the key at row 8.
    /// </summary>
    private bool alignRowPair(
        int sheetIndex,
        Excel.Worksheet source,
        Excel.Worksheet target,
        int sourceRow,
        int targetRow,
        int sourceIndex,
        int targetIndex,
        int[] sourceRows,
        int[] targetRows,
        ref bool inserted
        )
    {
        if (sourceRow < targetRow)
        {
            int count = targetRow - sourceRow;
            if (insertRows(source, sourceRow, count))
            {
                shiftRowPositions(count, sourceRows, sourceIndex);
                if (trackIndexes)
                {
                    sourceMappers[sheetIndex].AddRowSpan(sourceRow, count);
                }

                inserted = true;
            }
            else
            {
                reportInsertFailure(sheetIndex, source.Name);
                return false;
            }
        }
        else if (sourceRow > targetRow)
        {
            int count = sourceRow - targetRow;
            if (insertRows(target, targetRow, count))
            {
                shiftRowPositions(count, targetRows, targetIndex);
                if (trackIndexes)
                {
                    targetMappers[sheetIndex].AddRowSpan(targetRow, count);
                }

                inserted = true;
            }
            else
            {
                reportInsertFailure(sheetIndex, target.Name);
                return false;
            }
        }

        return true;
    }

    #endregion

    /// <summary>
    /// On the first call per instance, makes sure a marker file exists. The path is
    /// AppHelpers.BuildDataFolderPath plus a resource file name; the folder is created if needed
    /// and the file is written only when absent. Every exception is swallowed, so the comparison
    /// continues whether or not the file could be written.
    /// </summary>
    private void ensureOwnershipMarker()
    {
        if (ownershipMarkerChecked)
        {
            return;
        }

        // The flag is set before the attempt, so a failed attempt is not retried on later pairs.
        ownershipMarkerChecked = true;
        try
        {
            string folderPath = AppHelpers.BuildDataFolderPath();
            string filePath = folderPath + ResourceStrings.GetString(33177);
            if (!File.Exists(filePath))
            {
                DirectoryInfo folder = new DirectoryInfo(folderPath);
                if (!folder.Exists)
                {
                    folder.Create();
                }

                writeOwnershipMarker(filePath);
            }
        }
        catch (ThreadAbortException)
        {
        }
        catch
        {
        }
    }

    /// <summary>
    /// Writes OwnershipMarkerText character by character through a writer from
    /// AppHelpers.CreateFileWriter. The finally block flushes and closes the writer even when a
    /// write throws; the exception still propagates to ensureOwnershipMarker.
    /// </summary>
    private void writeOwnershipMarker(string filePath)
    {
        StreamWriter writer = null;
        try
        {
            writer = AppHelpers.CreateFileWriter(filePath);
            for (int count = OwnershipMarkerText.Length, index = 0; index < count; index++)
            {
                writer.Write(OwnershipMarkerText[index]);
            }
        }
        finally
        {
            if (writer != null)
            {
                writer.Flush();
                writer.Close();
                writer = null;
            }
        }
    }

    /// <summary>
    /// Stores the application and session and derives two switches from session options: index
    /// tracking when rows or columns are aligned, and per-row change tracking when differences are
    /// colored and rows are to be hidden. All counters and failure flags start cleared.
    /// </summary>
    public WorkbookComparer(Excel.Application application, WorkbookSession session)
    {
        this.application = application;
        this.session = session;
        if (session.AlignRows || session.AlignColumns)
        {
            trackIndexes = true;
        }
        else
        {
            trackIndexes = false;
        }

        // The two row arrays, each with one flag per possible worksheet row, are allocated only
        // when rows may be hidden. Everywhere else they stay null, and every use is guarded by
        // trackRowVisibility.
        if (session.ColorDifferences && session.HideRows != WorkbookSession.ImportKind.KeepAllRows)
        {
            trackRowVisibility = true;
            changedRows = new bool[ExcelVersionInfo.MaxRows];
            expandedRows = new bool[ExcelVersionInfo.MaxRows];
        }
        else
        {
            trackRowVisibility = false;
            changedRows = null;
            expandedRows = null;
        }

        addedNamesCount = removedNamesCount = changedNamesCount = 0;
        namesComparisonFailed = false;
        addedCommentsCount = removedCommentsCount = changedCommentsCount = 0;
        commentsComparisonFailed = false;
        hasProtectedSheets = false;
        hasUnmatchedSheets = false;
        alignmentFailed = false;
        firstVbaUnreadable = false;
        secondVbaUnreadable = false;
        vbaAddedCount = vbaRemovedCount = vbaChangedCount = 0;
    }

    /// <summary>
    /// Closes the report workbook only if createReportWorkbook ran; with no report, reportWriter
    /// stays null.
    /// </summary>
    public override void OnFinished()
    {
        if (reportWriter != null)
        {
            reportWriter.CloseWorkbook();
        }
    }

    #region Главный метод запуска

    /// <summary>
    /// Runs the whole comparison and returns a status: 0 or the saturated cell-difference count, or
    /// a negative code. The step order matters. Names are read before alignment and comments after
    /// it. Mappers are created before alignment and built after it. Summaries come after the counts
    /// they total, and saving comes before the compared workbooks may be closed.
    /// </summary>
    protected override int Execute()
    {
        int result = 0;
        // Must run first, because every later step reads the sheet arrays it fills.
        // separateProtectedSheets inside it also decides which pairs count as unprotected.
        matchSheets();
        if (session.CreateReport)
        {
            // The report structure and headers come before any pass writes rows. Protected and
            // one-sided sheets are listed at the top of the summary, above the per-pair counts.
            createReportWorkbook();
            writeReportHeaders();
            writeProtectedSheets();
            writeUnmatchedSheets();
        }

        if (session.CreateReport && session.CompareNames)
        {
            // Names are compared before alignment inserts anything, so reference texts are read as
            // the sheets were opened.
            compareNames();
        }

        if (session.ColorDifferences)
        {
            // Colors are reset and sheets unhidden before alignment, so the color given to
            // inserted rows and columns is not wiped out afterwards.
            if (session.RemoveExistingColor)
            {
                resetSheetColors();
            }

            if (session.UnhideSheetsRowsColumns)
            {
                unhideSheets();
            }
        }

        // Mappers must exist before alignment records inserted spans in them. Their tables are
        // built only once both alignments are done.
        createIndexMappers();
        if (session.AlignRows)
        {
            alignSheetRows();
        }

        if (session.AlignColumns)
        {
            alignSheetColumns();
        }

        // Tables are built after every insertion has been recorded. Comment and cell difference
        // rows below look up addresses through them.
        buildIndexMappers();
        if (session.CreateReport && session.CompareComments)
        {
            // Comments are read after alignment, so their positions refer to the aligned sheets
            // and are translated through the built mappers.
            compareComments();
        }

        // DoEvents lets a pending cancel request be seen. A cancel returns -9 at once, skipping
        // the cell comparison, summaries, saving and closing.
        AppContext.GetInstance().DoEvents();
        if (AppFlags.CancelRequested)
        {
            return -9;
        }

        // Cells are compared only when something uses the result (report, coloring or precise
        // coloring), and only when RunState.ShouldRun() returns false.
        if (session.CreateReport || session.ColorDifferences || session.ColorPreciseOnWorkbooks)
        {
            if (!RunState.ShouldRun())
            {
                result = compareSheets();
            }
        }

        if (session.CreateReport)
        {
            if (session.CompareNames || session.CompareComments)
            {
                // Two blank rows separate the per-pair summary lines from the names and comments
                // totals.
                summarySheet.AdvanceRow();
                summarySheet.AdvanceRow();
            }

            if (session.CompareNames)
            {
                writeNamesSummary();
            }

            if (session.CompareComments)
            {
                writeCommentsSummary();
            }

            flushReportSheets();
            if (session.ColorAlternateRows)
            {
                colorReportSheets();
            }

            if (session.ColorPreciseOnReport)
            {
                highlightReportDifferences();
            }

            reportWriter.Activate();
        }

        // Saving comes before the workbooks may be closed below and before the VBA report. That
        // report adds its unreadable flags and counts into this comparer's fields through ref
        // arguments.
        saveWorkbooks();
        if (session.VbaReportFolder != null)
        {
            new VbaDiffReport(session, this).Run(ref firstVbaUnreadable, ref secondVbaUnreadable, ref vbaAddedCount, ref vbaRemovedCount, ref vbaChangedCount);
        }

        object missing = Missing.Value;
        // When no option needs the compared workbooks afterwards (no alignment, coloring, precise
        // coloring or hyperlinks), both are closed without saving changes and the session's
        // references are cleared.
        if (!session.AlignRows && !session.AlignColumns && !session.ColorDifferences && !session.ColorPreciseOnWorkbooks && !session.AddHyperlinks)
        {
            session.SourceWorkbook.Close(false, missing, missing);
            session.TargetWorkbook.Close(false, missing, missing);
            session.SourceWorkbook = null;
            session.TargetWorkbook = null;
        }

        // Failure codes are checked in a fixed order and the first that applies wins: protected
        // sheets -3, one-sided sheets -4, alignment failure -5, unreadable VBA in the first or
        // second workbook -6 or -7, names failure -8, comments failure -9. A run with both
        // protected and one-sided sheets therefore returns -3.
        if (hasProtectedSheets)
        {
            return -3;
        }

        if (hasUnmatchedSheets)
        {
            return -4;
        }

        if (alignmentFailed)
        {
            return -5;
        }

        if (firstVbaUnreadable)
        {
            return -6;
        }

        if (secondVbaUnreadable)
        {
            return -7;
        }

        if (namesComparisonFailed)
        {
            return -8;
        }

        if (commentsComparisonFailed)
        {
            return -9;
        }

        // With no failure flag set, the cell result decides the code. 0 cell differences but some
        // comment, name or VBA difference gives -101. A positive count with such differences gives
        // -102. Otherwise the cell result is returned as is, including a negative one from
        // compareSheets.
        bool commentsDiffer = addedCommentsCount > 0 || removedCommentsCount > 0 || changedCommentsCount > 0;
        bool namesDiffer = addedNamesCount > 0 || removedNamesCount > 0 || changedNamesCount > 0;
        bool vbaDiffers = vbaAddedCount > 0 || vbaRemovedCount > 0 || vbaChangedCount > 0;
        if (result == 0)
        {
            if (commentsDiffer || namesDiffer || vbaDiffers)
            {
                return -101;
            }

            return result;
        }

        if (result > 0)
        {
            if (commentsDiffer || namesDiffer || vbaDiffers)
            {
                return -102;
            }

            return result;
        }

        return result;
    }

    /// <summary>
    /// Sets Excel's Saved flag on the report and on each compared workbook that has an output path
    /// and is still open. Excel then treats them as having no unsaved changes. The null checks
    /// matter because Execute may already have closed and cleared the compared workbooks.
    /// </summary>
    public void MarkWorkbooksSaved()
    {
        string reportPath = session.ReportPath;
        string sourcePath = session.FirstOutputPath;
        string targetPath = session.SecondOutputPath;
        if (session.CreateReport && reportPath != null && reportWriter != null)
        {
            reportWriter.MarkSaved();
        }

        if (sourcePath != null && session.SourceWorkbook != null)
        {
            session.SourceWorkbook.Saved = true;
        }

        if (targetPath != null && session.TargetWorkbook != null)
        {
            session.TargetWorkbook.Saved = true;
        }
    }

    /// <summary>
    /// Saves the report to session.ReportPath and each compared workbook to its output path,
    /// skipping any whose path is null. It assumes the compared workbooks are still open; Execute
    /// closes them only after this call.
    /// </summary>
    private void saveWorkbooks()
    {
        string reportPath = session.ReportPath;
        string sourcePath = session.FirstOutputPath;
        string targetPath = session.SecondOutputPath;
        if (session.CreateReport && reportPath != null)
        {
            reportWriter.SaveAs(reportPath);
        }

        if (sourcePath != null)
        {
            session.SourceWorkbook.SaveAsRespectingFileExtension(sourcePath);
        }

        if (targetPath != null)
        {
            session.TargetWorkbook.SaveAsRespectingFileExtension(targetPath);
        }
    }

    #endregion

    /// <summary>
    /// Creates a first-sheet and a second-sheet mapper for each unprotected pair, told which
    /// dimensions are aligned. It does nothing without alignment, leaving the arrays null.
    /// </summary>
    private void createIndexMappers()
    {
        if (!trackIndexes)
        {
            return;
        }

        int pairsCount = sourceSheets.Length;
        sourceMappers = new IndexMapper[pairsCount];
        targetMappers = new IndexMapper[pairsCount];
        for (int pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            sourceMappers[pairIndex] = new IndexMapper(session.AlignRows, session.AlignColumns);
            targetMappers[pairIndex] = new IndexMapper(session.AlignRows, session.AlignColumns);
        }
    }

    /// <summary>
    /// Turns the spans recorded during alignment into lookup tables, for both mappers of every
    /// pair. It must run after all insertions and before any MapRow, MapColumn or FormatAddresses
    /// call.
    /// </summary>
    private void buildIndexMappers()
    {
        if (!trackIndexes)
        {
            return;
        }

        for (int pairsCount = sourceSheets.Length, pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            sourceMappers[pairIndex].BuildTables();
            targetMappers[pairIndex].BuildTables();
        }
    }

    /// <summary>
    /// Flushes every report sheet writer, including the names, comments and summary sheets, which
    /// are entries of the same array.
    /// </summary>
    private void flushReportSheets()
    {
        for (int sheetIndex = reportSheets.GetLowerBound(0); sheetIndex <= reportSheets.GetUpperBound(0); sheetIndex++)
        {
            reportSheets[sheetIndex].FlushBuffer();
        }
    }

    #region Hiding rows

    /// <summary>
    /// After a pair is compared, hides rows in both sheets according to session.HideRows, using the
    /// changedRows flags from the comparison. Plain modes use changedRows directly, and margin
    /// modes widen the flags by up to four neighbouring rows into expandedRows. A failure on the
    /// first sheet shows a dialog and reports, then the second sheet is still tried. A later
    /// failure reports only if nothing was reported yet.
    /// </summary>
    private void hideRows(int sheetIndex, Excel.Worksheet source, Excel.Worksheet target)
    {
        bool failureReported = false;
        try
        {
            if (!session.UnhideSheetsRowsColumns)
            {
                // When sheets were not unhidden globally, this pair is made fully visible first,
                // so rows that were already hidden do not stay hidden alongside the new hiding.
                unhideSheetPair(source, target);
            }

            bool[] rowFlags = null;
            bool markValue;
            // markValue is the flag value that spreads to neighbours. It is true in the
            // hide-unchanged modes, where changed rows keep their neighbours visible, and false in
            // the hide-changed modes, where unchanged rows keep their neighbours visible.
            if (session.HideRows == WorkbookSession.ImportKind.HideUnchangedRows || session.HideRows == WorkbookSession.ImportKind.HideUnchangedRowsWithMargin)
            {
                markValue = true;
            }
            else
            {
                // In the hide-changed modes expandedRows starts as a copy of changedRows and the
                // margins can only clear flags. In the hide-unchanged modes it keeps the all-false
                // state from compareSheets and the margins can only set flags.
                Array.Copy(changedRows, expandedRows, ExcelVersionInfo.MaxRows);
                markValue = false;
            }

            if (session.HideRows == WorkbookSession.ImportKind.HideUnchangedRows || session.HideRows == WorkbookSession.ImportKind.HideChangedRows)
            {
                rowFlags = changedRows;
            }
            else if (session.HideRows == WorkbookSession.ImportKind.HideUnchangedRowsWithMargin || session.HideRows == WorkbookSession.ImportKind.HideChangedRowsWithMargin)
            {
                int sourceRowsCount, sourceColumnsCount;
                AppHelpers.GetUsedExtent(source, out sourceRowsCount, out sourceColumnsCount);
                int targetRowsCount, targetColumnsCount;
                AppHelpers.GetUsedExtent(target, out targetRowsCount, out targetColumnsCount);
                // Margins cover the larger used row count of the two sheets, so rows beyond the
                // shorter sheet are still handled.
                int rowsCount = targetRowsCount > sourceRowsCount ? targetRowsCount : sourceRowsCount;
                int margin = 0;
                // Forward pass: each row holding markValue resets the margin to 4, and up to four
                // following rows take the same value. The backward pass does the same upwards.
                // Example in hide-unchanged-with-margin: with only index 10 changed, indexes 6 to
                // 14 become true, and every other row stays false and gets hidden.
                for (int rowIndex = 0; rowIndex < rowsCount; rowIndex++)
                {
                    if (changedRows[rowIndex] == markValue)
                    {
                        margin = 4;
                        expandedRows[rowIndex] = markValue;
                    }
                    else if (margin > 0)
                    {
                        expandedRows[rowIndex] = markValue;
                        margin--;
                    }
                }

                margin = 0;
                for (int rowIndex = rowsCount - 1; rowIndex >= 0; rowIndex--)
                {
                    if (changedRows[rowIndex] == markValue)
                    {
                        margin = 4;
                        expandedRows[rowIndex] = markValue;
                    }
                    else if (margin > 0)
                    {
                        expandedRows[rowIndex] = markValue;
                        margin--;
                    }
                }

                rowFlags = expandedRows;
            }

            // The first sheet has its own handler, so its failure is reported once and the second
            // sheet is still processed.
            try
            {
                hideRowsOfSheet(source, rowFlags);
            }
            catch (ThreadAbortException)
            {
            }
            catch
            {
                AppHelpers.ShowInfoDialog(ResourceStrings.GetString(33166) + source.Name + ResourceStrings.GetString(33216) + target.Name + ResourceStrings.GetString(33226));
                reportHideFailure(sheetIndex, source.Name, target.Name);
                failureReported = true;
            }

            // A failure here reaches the outer handler, which reports only if the first sheet's
            // failure was not already reported.
            hideRowsOfSheet(target, rowFlags);
        }
        catch (ThreadAbortException)
        {
        }
        catch
        {
            if (!failureReported)
            {
                AppHelpers.ShowInfoDialog(ResourceStrings.GetString(33166) + source.Name + ResourceStrings.GetString(33216) + target.Name + ResourceStrings.GetString(33226));
                reportHideFailure(sheetIndex, source.Name, target.Name);
            }
        }
    }

    /// <summary>
    /// Hides flagged rows up to the used row count through a chain of fallbacks. It first collects
    /// blocks of up to 1000 rows into segments and hides those, then hides blocks of up to 1000
    /// directly, then blocks of up to 100, and finally one row at a time. startIndex is passed by
    /// reference, so each fallback resumes at the row where the previous attempt failed. A failure
    /// in the last step propagates.
    /// </summary>
    private void hideRowsOfSheet(Excel.Worksheet sheet, bool[] rowFlags)
    {
        int rowsCount, columnsCount;
        AppHelpers.GetUsedExtent(sheet, out rowsCount, out columnsCount);
        int lastIndex = rowsCount - 1;
        int startIndex = 0;
        try
        {
            hideRowsInBlocks(sheet, rowFlags, true, ref startIndex, lastIndex, 1000);
        }
        catch (ThreadAbortException)
        {
        }
        catch
        {
            try
            {
                hideRowsInBlocks(sheet, rowFlags, false, ref startIndex, lastIndex, 1000);
            }
            catch (ThreadAbortException)
            {
            }
            catch
            {
                try
                {
                    hideRowsInBlocks(sheet, rowFlags, false, ref startIndex, lastIndex, 100);
                }
                catch (ThreadAbortException)
                {
                }
                catch
                {
                    hideRowsOneByOne(sheet, rowFlags, startIndex, lastIndex);
                }
            }
        }
    }

    /// <summary>
    /// Last-resort path: hides each row whose flag equals the hide value, one range per row, from
    /// startIndex to lastIndex inclusive. Array index i is worksheet row i + 1.
    /// </summary>
    private void hideRowsOneByOne(Excel.Worksheet sheet, bool[] rowFlags, int startIndex, int lastIndex)
    {
        object missing = Missing.Value;
        bool hiddenValue;
        if (session.HideRows == WorkbookSession.ImportKind.HideUnchangedRows || session.HideRows == WorkbookSession.ImportKind.HideUnchangedRowsWithMargin)
        {
            hiddenValue = false;
        }
        else
        {
            hiddenValue = true;
        }

        for (int rowIndex = startIndex; rowIndex <= lastIndex; rowIndex++)
        {
            if (rowFlags[rowIndex] == hiddenValue)
            {
                int row = rowIndex + 1;
                sheet.get_Range(row.ToString() + ResourceStrings.GetString(33224) + row.ToString(), missing).Rows.Hidden = true;
            }
        }
    }

    /// <summary>
    /// Groups rows to hide into runs of consecutive rows no longer than maxBlockSize and hides each
    /// run as one range. The hide value is false in the hide-unchanged modes and true in the
    /// hide-changed modes. With collectFirst, run texts go to a SegmentBuilder and are hidden after
    /// the scan from its Segments list; otherwise each run is hidden as soon as it closes.
    /// resumeIndex is set to the zero-based start of the run about to be hidden.
    /// </summary>
    private void hideRowsInBlocks(Excel.Worksheet sheet, bool[] rowFlags, bool collectFirst, ref int resumeIndex, int lastIndex, int maxBlockSize)
    {
        object missing = Missing.Value;
        SegmentBuilder segments = collectFirst ? new SegmentBuilder() : null;
        bool hiddenValue;
        if (session.HideRows == WorkbookSession.ImportKind.HideUnchangedRows || session.HideRows == WorkbookSession.ImportKind.HideUnchangedRowsWithMargin)
        {
            hiddenValue = false;
        }
        else
        {
            hiddenValue = true;
        }

        // blockStart is -1 while no run is open, and blockEnd is -1 while the open run has one
        // row. Example with rows 3, 4, 5, 8 to hide: 3 opens a run, 4 sets its end, 5 extends it,
        // 8 is not adjacent so 3..5 is emitted and 8 opens a new run, which the tail code emits as
        // 8..8.
        int startIndex = resumeIndex;
        int blockStart = -1;
        int blockEnd = -1;
        for (int rowIndex = startIndex; rowIndex <= lastIndex; rowIndex++)
        {
            if (rowFlags[rowIndex] == hiddenValue)
            {
                int row = rowIndex + 1;
                if (blockStart == -1)
                {
                    blockStart = row;
                }
                else if (blockEnd != -1)
                {
                    int blockSize = blockEnd - blockStart + 1;
                    // The size check uses the run before extending it, so a run can reach exactly
                    // maxBlockSize rows; the next adjacent row then starts a new run.
                    if (row == blockEnd + 1 && blockSize < maxBlockSize)
                    {
                        blockEnd = row;
                    }
                    else
                    {
                        if (collectFirst)
                        {
                            segments.AppendText(blockStart.ToString() + ResourceStrings.GetString(33270) + blockEnd.ToString());
                        }
                        else
                        {
                            resumeIndex = blockStart - 1;
                            sheet.get_Range(blockStart.ToString() + ResourceStrings.GetString(33270) + blockEnd.ToString(), missing).Rows.Hidden = true;
                        }

                        blockStart = row;
                        blockEnd = -1;
                    }
                }
                else if (row == blockStart + 1)
                {
                    blockEnd = row;
                }
                else
                {
                    // A one-row run is emitted with the same row number on both sides of the
                    // separator.
                    string rowText = blockStart.ToString();
                    if (collectFirst)
                    {
                        segments.AppendText(rowText + ResourceStrings.GetString(33270) + rowText);
                    }
                    else
                    {
                        resumeIndex = blockStart - 1;
                        sheet.get_Range(rowText + ResourceStrings.GetString(33270) + rowText, missing).Rows.Hidden = true;
                    }

                    blockStart = row;
                }
            }
        }

        // The scan ends with a run still open; it is emitted here, either as a multi-row run or as
        // a single row.
        if (blockStart != -1 && blockEnd != -1)
        {
            if (collectFirst)
            {
                segments.AppendText(blockStart.ToString() + ResourceStrings.GetString(33270) + blockEnd.ToString());
            }
            else
            {
                resumeIndex = blockStart - 1;
                sheet.get_Range(blockStart.ToString() + ResourceStrings.GetString(33270) + blockEnd.ToString(), missing).Rows.Hidden = true;
            }
        }
        else if (blockStart != -1)
        {
            string rowText = blockStart.ToString();
            if (collectFirst)
            {
                segments.AppendText(rowText + ResourceStrings.GetString(33270) + rowText);
            }
            else
            {
                resumeIndex = blockStart - 1;
                sheet.get_Range(rowText + ResourceStrings.GetString(33270) + rowText, missing).Rows.Hidden = true;
            }
        }

        if (collectFirst)
        {
            segments.Complete();
            List<string> ranges = segments.Segments;
            foreach (string range in ranges)
            {
                try
                {
                    sheet.get_Range(range, missing).Rows.Hidden = true;
                }
                catch
                {
                    // On failure, resumeIndex becomes the zero-based index of the failed segment's
                    // first row and the exception is rethrown, so the next fallback starts there
                    // rather than at the top.
                    resumeIndex = parseFirstRow(range) - 1;
                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Returns the integer before the first ':' of a range text; '120:340' gives 120. Text without
    /// a colon throws CommandLineException, and a non-numeric prefix makes int.Parse throw.
    /// </summary>
    private static int parseFirstRow(string rangeText)
    {
        int separatorIndex = rangeText.IndexOf(':');
        if (separatorIndex == -1)
        {
            throw new CommandLineException(ResourceStrings.GetString(33268));
        }

        string firstRow = rangeText.Substring(0, separatorIndex);
        return int.Parse(firstRow);
    }

    #endregion

    /// <summary>
    /// Adds amount to a running count that stays put once it is negative. A checked overflow turns
    /// the total into -2, and further calls then leave it alone. Example: int.MaxValue plus 1 gives
    /// -2; -1 plus 5 stays -1.
    /// </summary>
    private static void addSaturating(ref int total, int amount)
    {
        if (total < 0)
        {
            return;
        }

        try
        {
            total = checked(total + amount);
        }
        catch (OverflowException)
        {
            total = -2;
        }
    }

    #region Comparing cells

    /// <summary>
    /// Compares every unprotected pair in order and combines the per-pair counts into one result.
    /// Row tracking arrays are cleared before each pair, and rows are hidden right after it. An
    /// exception sets the result to -1 and asks whether to go on; in batch mode, or when the user
    /// declines, the exception is rethrown and the loop ends.
    /// </summary>
    private int compareSheets()
    {
        int result = 0;
        Excel.Workbook sourceWorkbook = session.SourceWorkbook;
        Excel.Workbook targetWorkbook = session.TargetWorkbook;
        string sourcePrefix = sourceWorkbook.Name + ResourceStrings.GetString(33248);
        string targetPrefix = targetWorkbook.Name + ResourceStrings.GetString(33248);
        for (int pairsCount = sourceSheets.Length, pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            Excel.Worksheet source = sourceSheets[pairIndex];
            Excel.Worksheet target = targetSheets[pairIndex];
            reportSheetProgress(sourcePrefix + source.Name, targetPrefix + target.Name, pairIndex + 1, pairsCount);
            if (trackRowVisibility)
            {
                // Row flags are indexed by row alone, so without clearing them each pair's hiding
                // would include the previous pair's rows.
                Array.Clear(changedRows, 0, ExcelVersionInfo.MaxRows);
                Array.Clear(expandedRows, 0, ExcelVersionInfo.MaxRows);
            }

            try
            {
                int differencesCount = 0;
                compareSheetPair(pairIndex, source, target, ref differencesCount);
                // A negative pair count (-1 after a row-limit failure) replaces the total
                // outright. Because addSaturating ignores a negative total, later positive counts
                // no longer change it.
                if (differencesCount < 0)
                {
                    result = differencesCount;
                }
                else
                {
                    addSaturating(ref result, differencesCount);
                }

                if (trackRowVisibility)
                {
                    hideRows(pairIndex, source, target);
                }
            }
            catch (ThreadAbortException)
            {
                result = -1;
            }
            catch (Exception error)
            {
                // The result becomes -1 even when the user chooses to continue. Later pairs cannot
                // raise it again, since addSaturating leaves negative totals alone.
                result = -1;
                if (!askToContinue(pairIndex, source.Name, target.Name))
                {
                    throw error;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Asks each pair's report sheet writer, and then the names and comments sheets when present,
    /// to highlight differences inside their cells, using the session's case and smart-character
    /// options.
    /// </summary>
    private void highlightReportDifferences()
    {
        Excel.Workbook sourceWorkbook = session.SourceWorkbook;
        Excel.Workbook targetWorkbook = session.TargetWorkbook;
        string sourcePrefix = sourceWorkbook.Name + ResourceStrings.GetString(33262);
        string targetPrefix = targetWorkbook.Name + ResourceStrings.GetString(33262);
        for (int pairsCount = sourceSheets.Length, pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            Excel.Worksheet source = sourceSheets[pairIndex];
            Excel.Worksheet target = targetSheets[pairIndex];
            reportHighlightProgress(sourcePrefix + source.Name, targetPrefix + target.Name, pairIndex + 1, pairsCount);
            ExcelSheetWriter sheetWriter = reportSheets[pairIndex];
            sheetWriter.HighlightDifferences(14, 255, 1, 2, session.IgnoreCase, session.IgnoreSmartCharDiffs);
        }

        if (session.CompareNames)
        {
            namesSheet.HighlightDifferences(7, 255, 1, 2, session.IgnoreCase, session.IgnoreSmartCharDiffs);
        }

        if (session.CompareComments)
        {
            commentsSheet.HighlightDifferences(9, 255, 1, 2, session.IgnoreCase, session.IgnoreSmartCharDiffs);
        }
    }

    /// <summary>
    /// Applies range coloring to the names and comments sheets when present, the summary sheet and
    /// every pair sheet, reporting progress per pair sheet.
    /// </summary>
    private void colorReportSheets()
    {
        if (session.CompareNames)
        {
            namesSheet.ColorCellRanges(7, 16764108);
        }

        if (session.CompareComments)
        {
            commentsSheet.ColorCellRanges(9, 13434879);
        }

        summarySheet.ColorCellRanges(5, 10079487);
        for (int pairsCount = sourceSheets.Length, pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            reportColoringProgress(pairIndex + 1, pairsCount);
            ExcelSheetWriter sheetWriter = reportSheets[pairIndex];
            sheetWriter.ColorCellRanges(14, 13434828);
        }
    }

    /// <summary>
    /// Loads a sheet's formula and constant cells into tracker in blocks of 1000 whole rows up to
    /// the used row count. For example, 2500 used rows give blocks 1–1000, 1001–2000 and 2001–2500.
    /// A sheet with no used rows loads nothing.
    /// </summary>
    private void loadSheetValues(Excel.Worksheet sheet, ChangeTracker tracker)
    {
        object missing = Missing.Value;
        int rowsCount, columnsCount;
        AppHelpers.GetUsedExtent(sheet, out rowsCount, out columnsCount);
        int firstRow = 1;
        int lastRow = 1000;
        while (firstRow <= rowsCount)
        {
            if (lastRow > rowsCount)
            {
                lastRow = rowsCount;
            }

            Excel.Range block = sheet.get_Range(firstRow.ToString() + ResourceStrings.GetString(33260) + lastRow.ToString(), missing);
            Excel.Range formulaCells = AppHelpers.GetFormulaCells(block);
            Excel.Range constantCells = AppHelpers.GetConstantCells(block);
            loadValueRanges(formulaCells, constantCells, tracker);
            firstRow += 1000;
            lastRow += 1000;
        }
    }

    /// <summary>
    /// Same blockwise loading as loadSheetValues, but into a CellGrid, which keeps alternate
    /// formula text as well.
    /// </summary>
    private void loadSheetCells(Excel.Worksheet sheet, CellGrid grid)
    {
        object missing = Missing.Value;
        int rowsCount, columnsCount;
        AppHelpers.GetUsedExtent(sheet, out rowsCount, out columnsCount);
        int firstRow = 1;
        int lastRow = 1000;
        while (firstRow <= rowsCount)
        {
            if (lastRow > rowsCount)
            {
                lastRow = rowsCount;
            }

            Excel.Range block = sheet.get_Range(firstRow.ToString() + ResourceStrings.GetString(33258) + lastRow.ToString(), missing);
            Excel.Range formulaCells = AppHelpers.GetFormulaCells(block);
            Excel.Range constantCells = AppHelpers.GetConstantCells(block);
            loadCellRanges(formulaCells, constantCells, grid);
            firstRow += 1000;
            lastRow += 1000;
        }
    }

    /// <summary>
    /// Compares one pair by one of two paths. With a report in compact mode, both sheets load into
    /// CellGrid objects that get merge groups and are merged with each other, and compareCellGrids
    /// can report groups as single entries. Otherwise both load into ChangeTracker objects and
    /// compareTrackers reports each cell. Each pair of grids or trackers shares one rowNumbers
    /// list, and the second has the first as Parent.
    /// </summary>
    private void compareSheetPair(int sheetIndex, Excel.Worksheet source, Excel.Worksheet target, ref int differencesCount)
    {
        List<int> rowNumbers = new List<int>(32822);
        // Only the first call does any work; later pairs return from it at once.
        ensureOwnershipMarker();
        CellGrid sourceGrid, targetGrid;
        ChangeTracker sourceTracker, targetTracker;
        // Compact mode applies only when a report is created; coloring-only runs always take the
        // tracker path.
        if (session.CreateReport && session.CompactChanges)
        {
            AppContext.GetInstance().DoEvents();
            if (AppFlags.CancelRequested)
            {
                return;
            }

            sourceGrid = new CellGrid(rowNumbers, session);
            targetGrid = new CellGrid(rowNumbers, session);
            targetGrid.Parent = sourceGrid;
            loadSheetCells(source, sourceGrid);
            loadSheetCells(target, targetGrid);
            sourceGrid.AssignMergeGroups();
            targetGrid.AssignMergeGroups();
            sourceGrid.MergeWith(targetGrid);
            targetGrid.MergeWith(sourceGrid);
            try
            {
                compareCellGrids(sheetIndex, source, target, sourceGrid, targetGrid, rowNumbers, ref differencesCount);
            }
            catch (RowLimitException)
            {
                differencesCount = -1;
                if (session.CreateReport)
                {
                    summarySheet.AppendRow(new object[] { source.Name, target.Name, ResourceStrings.GetString(33256) });
                }
            }
        }
        else
        {
            // A pending cancel returns before loading, leaving differencesCount at 0 for this
            // pair.
            AppContext.GetInstance().DoEvents();
            if (AppFlags.CancelRequested)
            {
                return;
            }

            sourceTracker = new ChangeTracker(rowNumbers, session);
            targetTracker = new ChangeTracker(rowNumbers, session);
            targetTracker.Parent = sourceTracker;
            loadSheetValues(source, sourceTracker);
            loadSheetValues(target, targetTracker);
            try
            {
                compareTrackers(sheetIndex, source, target, sourceTracker, targetTracker, rowNumbers, ref differencesCount);
            }
            catch (RowLimitException)
            {
                differencesCount = -1;
                if (session.CreateReport)
                {
                    summarySheet.AppendRow(new object[] { source.Name, target.Name, ResourceStrings.GetString(33075) });
                }
            }
        }
    }

    /// <summary>
    /// Walks the sorted row numbers and, in each row, the column range covering both grids. Cells
    /// of groups already reported are skipped. A cell on both sides is reported as modified. A cell
    /// on one side is reported as only-in-first or only-in-second unless its text is blank. Groups
    /// whose cells match on both sides, or one-sided groups whose cells are all free in the other
    /// grid, are reported once and counted by cell count.
    /// </summary>
    private void compareCellGrids(
        int sheetIndex,
        Excel.Worksheet source,
        Excel.Worksheet target,
        CellGrid sourceGrid,
        CellGrid targetGrid,
        List<int> rowNumbers,
        ref int differencesCount
        )
    {
        RangeColorizer sourceColorizer = null;
        RangeColorizer targetColorizer = null;
        if (session.ColorDifferences)
        {
            sourceColorizer = new RangeColorizer(source, null, session);
            targetColorizer = new RangeColorizer(null, target, session);
        }

        // Both grids share the list, so a row number can appear more than once. Sorting and then
        // skipping a value equal to the previous one visits each row once.
        rowNumbers.Sort();
        int previousRow = 0;
        SparseCellGrid sourceRow, targetRow;
        int firstIndex, lastIndex;
        bool isEmpty;
        CellGrid.CellInfo sourceCell, targetCell;
        bool hasSource, hasTarget;
        int column;
        RowChangeKind changeKind;
        bool groupHandled;
        foreach (int row in rowNumbers)
        {
            if (row == previousRow)
            {
                continue;
            }

            previousRow = row;
            sourceRow = sourceGrid[row];
            targetRow = targetGrid[row];
            if (sourceRow == null && targetRow == null)
            {
                // Every listed row must exist in at least one grid; if neither has it, the
                // comparison stops with an exception.
                throw new CommandLineException(ResourceStrings.GetString(33119));
            }

            SparseCellGrid.GetUnionRange(sourceRow, targetRow, out firstIndex, out lastIndex, out isEmpty);
            if (isEmpty)
            {
                continue;
            }

            // Cells are reset per row, so a side whose row is null keeps the default cell, and
            // hasValue false marks it absent for every column.
            sourceCell = default(CellGrid.CellInfo);
            targetCell = default(CellGrid.CellInfo);
            for (int index = firstIndex; index <= lastIndex; index++)
            {
                hasSource = false;
                hasTarget = false;
                column = index + 1;
                if (sourceRow != null)
                {
                    sourceCell = sourceRow[index];
                    hasSource = sourceCell.hasValue;
                }

                // A cell whose group was already reported (IsMarked) is skipped, so the rest of a
                // group's cells are not counted again.
                if (hasSource && sourceCell.group.IsMarked)
                {
                    continue;
                }

                if (targetRow != null)
                {
                    targetCell = targetRow[index];
                    hasTarget = targetCell.hasValue;
                }

                if (hasTarget && targetCell.group.IsMarked)
                {
                    continue;
                }

                if (!hasSource && !hasTarget)
                {
                    continue;
                }

                // Here any cell with a value on both sides counts as a difference; the texts are
                // not compared in this method.
                changeKind = RowChangeKind.Modified;
                if (!hasSource)
                {
                    changeKind = RowChangeKind.OnlyInSecond;
                }
                else if (!hasTarget)
                {
                    changeKind = RowChangeKind.OnlyInFirst;
                }

                if (changeKind == RowChangeKind.Modified)
                {
                    groupHandled = false;
                    CellGrid.CellGroup sourceGroup = sourceCell.group;
                    CellGrid.CellGroup targetGroup = targetCell.group;
                    // Both cells must start their groups and the groups must cover the same cells.
                    // Both groups are then marked, the count rises by the group's cell count, and
                    // one report row stands for the whole group. Example: matching groups of 4
                    // cells starting at B2 add 4 to differencesCount and write one row.
                    if (sourceCell.isGroupStart && targetCell.isGroupStart && sourceGroup.SameCellsAs(targetGroup))
                    {
                        sourceGroup.IsMarked = true;
                        targetGroup.IsMarked = true;
                        groupHandled = true;
                        addSaturating(ref differencesCount, sourceGroup.CellCount);
                        writeGroupDifference(sheetIndex, sourceGroup, sourceCell.text, targetCell.text, sourceColorizer, targetColorizer, changeKind);
                        if (session.ColorPreciseOnWorkbooks)
                        {
                            highlightGroupCharacters(source, target, sourceGroup);
                        }
                    }

                    // Otherwise the cell is reported alone and counted as 1. Its row is flagged
                    // for hiding when tracked. With precise coloring, character differences are
                    // highlighted in both workbooks.
                    if (!groupHandled)
                    {
                        addSaturating(ref differencesCount, 1);
                        if (session.ColorDifferences)
                        {
                            sourceColorizer.AddCell(row, column, changeKind);
                            targetColorizer.AddCell(row, column, changeKind);
                            if (trackRowVisibility)
                            {
                                changedRows[row - 1] = true;
                            }
                        }

                        if (session.CreateReport)
                        {
                            writeCellDifference(sheetIndex, row, column, sourceCell.text, targetCell.text);
                        }

                        if (session.ColorPreciseOnWorkbooks)
                        {
                            ExcelDiffHighlighter.HighlightDifferences(source, target, row, column, 255, session.IgnoreCase, session.IgnoreSmartCharDiffs, session.CompareFormulas, session.UseA1Style);
                        }
                    }
                }
                else
                {
                    groupHandled = false;
                    if (changeKind == RowChangeKind.OnlyInSecond && targetCell.isGroupStart)
                    {
                        CellGrid.CellGroup targetGroup = targetCell.group;
                        // A one-sided group is taken whole only when all its cells are free in the
                        // other grid. A group with blank text is marked and dropped without being
                        // counted.
                        if (sourceGrid.AreCellsFree(targetGroup.RowIndexes, targetGroup.ColumnIndexes))
                        {
                            groupHandled = true;
                            targetGroup.IsMarked = true;
                            // Marking happens before the blank check, so the rest of a blank group
                            // is skipped as well.
                            if (isBlank(targetCell.text))
                            {
                                continue;
                            }

                            addSaturating(ref differencesCount, targetGroup.CellCount);
                            writeGroupDifference(sheetIndex, targetGroup, "", targetCell.text, sourceColorizer, targetColorizer, changeKind);
                        }
                    }
                    else if (changeKind == RowChangeKind.OnlyInFirst && sourceCell.isGroupStart)
                    {
                        CellGrid.CellGroup sourceGroup = sourceCell.group;
                        if (targetGrid.AreCellsFree(sourceGroup.RowIndexes, sourceGroup.ColumnIndexes))
                        {
                            groupHandled = true;
                            sourceGroup.IsMarked = true;
                            if (isBlank(sourceCell.text))
                            {
                                continue;
                            }

                            addSaturating(ref differencesCount, sourceGroup.CellCount);
                            writeGroupDifference(sheetIndex, sourceGroup, sourceCell.text, "", sourceColorizer, targetColorizer, changeKind);
                        }
                    }

                    // A one-sided single cell with blank text is not a difference, so it gets no
                    // count, color or report row.
                    if (!groupHandled)
                    {
                        if (changeKind == RowChangeKind.OnlyInSecond && isBlank(targetCell.text))
                        {
                            continue;
                        }

                        if (changeKind == RowChangeKind.OnlyInFirst && isBlank(sourceCell.text))
                        {
                            continue;
                        }

                        addSaturating(ref differencesCount, 1);
                        if (session.ColorDifferences)
                        {
                            sourceColorizer.AddCell(row, column, changeKind);
                            targetColorizer.AddCell(row, column, changeKind);
                            if (trackRowVisibility)
                            {
                                changedRows[row - 1] = true;
                            }
                        }

                        if (session.CreateReport)
                        {
                            writeCellDifference(sheetIndex, row, column, sourceCell.text, targetCell.text);
                        }
                    }
                }
            }
        }

        // Coloring is applied once per sheet, after every difference has been queued.
        if (session.ColorDifferences)
        {
            sourceColorizer.ColorAll();
            targetColorizer.ColorAll();
        }

        if (session.CreateReport)
        {
            writeSheetDifferencesCount(sheetIndex, source, target, differencesCount, ResourceStrings.GetString(33138));
        }
    }

    /// <summary>
    /// Adds a summary row with both sheet names and the count, linked to the pair's report sheet
    /// when AddHyperlinks is on. It also writes the labelled count in title style at row 4 of the
    /// pair's report sheet, a fixed row of the layout from writeSheetHeaders. The writer's style is
    /// left as Title.
    /// </summary>
    private void writeSheetDifferencesCount(int sheetIndex, Excel.Worksheet source, Excel.Worksheet target, int differencesCount, string countLabel)
    {
        int summaryRow, summaryColumn;
        if (session.AddHyperlinks)
        {
            summarySheet.WriteValues(out summaryRow, out summaryColumn, new object[] { source.Name, target.Name, differencesCount });
            summarySheet.AddSheetLink(summaryRow, summaryColumn, reportSheets[sheetIndex].SheetName, 1, 1);
        }
        else
        {
            summarySheet.AppendRow(new object[] { source.Name, target.Name, differencesCount });
        }

        ExcelSheetWriter sheetWriter = reportSheets[sheetIndex];
        sheetWriter.CurrentStyle = ExcelSheetWriter.CellStyle.Title;
        sheetWriter.WriteRowAt(4, new object[] { countLabel + differencesCount });
    }

    /// <summary>
    /// Flags every row of the group as changed. RowIndexes has one entry per cell, so a row shared
    /// by several cells is just set again.
    /// </summary>
    private void markGroupRows(CellGrid.CellGroup group)
    {
        List<int> rows = group.RowIndexes;
        for (int count = rows.Count, index = 0; index < count; index++)
        {
            int row = rows[index];
            changedRows[row - 1] = true;
        }
    }

    /// <summary>
    /// RowIndexes and ColumnIndexes are parallel lists with one entry per cell, so entry i names
    /// one cell to queue for coloring.
    /// </summary>
    private void colorGroupCells(CellGrid.CellGroup group, RangeColorizer colorizer, RowChangeKind changeKind)
    {
        List<int> rows = group.RowIndexes;
        List<int> columns = group.ColumnIndexes;
        for (int count = rows.Count, index = 0; index < count; index++)
        {
            colorizer.AddCell(rows[index], columns[index], changeKind);
        }
    }

    /// <summary>
    /// Runs character-level highlighting for each cell of the group, in both workbooks.
    /// </summary>
    private void highlightGroupCharacters(Excel.Worksheet source, Excel.Worksheet target, CellGrid.CellGroup group)
    {
        List<int> rows = group.RowIndexes;
        List<int> columns = group.ColumnIndexes;
        for (int count = rows.Count, index = 0; index < count; index++)
        {
            ExcelDiffHighlighter.HighlightDifferences(source, target, rows[index], columns[index], 255, session.IgnoreCase, session.IgnoreSmartCharDiffs, session.CompareFormulas, session.UseA1Style);
        }
    }

    /// <summary>
    /// Reports a whole group as one entry. It flags the group's rows for hiding and queues
    /// coloring: cell by cell when AlignmentPlus is set, otherwise as range texts from
    /// GetAddressSegments(false). It builds the report's address list, joined by a resource
    /// separator, and writes one difference row whose side addresses come from the mappers when
    /// indexes are tracked, or equal the address list otherwise.
    /// </summary>
    private void writeGroupDifference(
        int sheetIndex,
        CellGrid.CellGroup group,
        string sourceText,
        string targetText,
        RangeColorizer sourceColorizer,
        RangeColorizer targetColorizer,
        RowChangeKind changeKind
        )
    {
        if (trackRowVisibility)
        {
            markGroupRows(group);
        }

        StringBuilder addresses = new StringBuilder();
        // With AlignmentPlus, coloring goes cell by cell here, and the range-text coloring below
        // is skipped.
        if (session.AlignmentPlus && session.ColorDifferences)
        {
            colorGroupCells(group, sourceColorizer, changeKind);
            colorGroupCells(group, targetColorizer, changeKind);
        }

        bool isFirst;
        List<string> tokens;
        // In A1 mode one list of segments serves both coloring and the report's address list.
        if (session.UseA1Style)
        {
            if (session.CreateReport || session.ColorDifferences)
            {
                isFirst = true;
                tokens = group.GetAddressSegments(false);
                foreach (string token in tokens)
                {
                    if (session.ColorDifferences && !session.AlignmentPlus)
                    {
                        sourceColorizer.AppendRangeText(token, changeKind);
                        targetColorizer.AppendRangeText(token, changeKind);
                    }

                    if (session.CreateReport)
                    {
                        if (isFirst)
                        {
                            addresses.Append(token);
                        }
                        else
                        {
                            addresses.Append(ResourceStrings.GetString(33130));
                            addresses.Append(token);
                        }
                    }

                    isFirst = false;
                }
            }
        }
        else
        {
            // Outside A1 mode, coloring still uses GetAddressSegments(false), while the report's
            // address list comes from GetAddressSegments(true).
            if (session.ColorDifferences && !session.AlignmentPlus)
            {
                tokens = group.GetAddressSegments(false);
                foreach (string token in tokens)
                {
                    sourceColorizer.AppendRangeText(token, changeKind);
                    targetColorizer.AppendRangeText(token, changeKind);
                }
            }

            if (session.CreateReport)
            {
                isFirst = true;
                tokens = group.GetAddressSegments(true);
                foreach (string token in tokens)
                {
                    if (isFirst)
                    {
                        addresses.Append(token);
                    }
                    else
                    {
                        addresses.Append(ResourceStrings.GetString(33130));
                        addresses.Append(token);
                    }

                    isFirst = false;
                }
            }
        }

        string sourceAddress, targetAddress;
        bool useR1C1;
        if (session.CreateReport)
        {
            sourceAddress = targetAddress = ResourceStrings.GetString(33128);
            // Each mapper formats the group's cells in its own sheet, in R1C1 form unless A1 style
            // is chosen.
            if (trackIndexes)
            {
                useR1C1 = !session.UseA1Style;
                sourceAddress = group.FormatAddresses(sourceMappers[sheetIndex], useR1C1);
                targetAddress = group.FormatAddresses(targetMappers[sheetIndex], useR1C1);
            }
            else
            {
                sourceAddress = targetAddress = addresses.ToString();
            }

            writeDifferenceRow(sheetIndex, addresses.ToString(), sourceText, targetText, sourceAddress, targetAddress);
        }
    }

    /// <summary>
    /// Smaller of two indexes, where a negative value means that side has none. minIndex(-1, 5)
    /// gives 5 and minIndex(3, 5) gives 3.
    /// </summary>
    private int minIndex(int first, int second)
    {
        if (first < 0)
        {
            return second;
        }

        if (second < 0)
        {
            return first;
        }

        if (first >= second)
        {
            return second;
        }

        return first;
    }

    /// <summary>
    /// Larger of two indexes, with the same rule for negative values. maxIndex(7, -1) gives 7 and
    /// maxIndex(4, 9) gives 9.
    /// </summary>
    private int maxIndex(int first, int second)
    {
        if (first < 0)
        {
            return second;
        }

        if (second < 0)
        {
            return first;
        }

        if (second <= first)
        {
            return first;
        }

        return second;
    }

    /// <summary>
    /// Decides whether one-sided text is too empty to count. null is always blank. With
    /// KeepWhitespace any non-empty string counts, so '  ' is not blank; otherwise text made only
    /// of whitespace, or the empty string, is blank.
    /// </summary>
    private bool isBlank(string text)
    {
        if (text == null)
        {
            return true;
        }

        // Under KeepWhitespace the empty string still passes through the loop below and comes out
        // blank.
        bool keepWhitespace = session.WhitespaceHandling == WorkbookSession.EncodingKind.KeepWhitespace;
        int length = text.Length;
        if (keepWhitespace && length > 0)
        {
            return false;
        }

        for (int index = 0; index < length; index++)
        {
            if (!char.IsWhiteSpace(text[index]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Compares two ChangeTracker sheets over the sorted, de-duplicated row list. In each row it
    /// covers the column range of both sides. It reports a cell as modified when both sides hold
    /// text, and as one-sided when only one side does and that text is not blank. Each difference
    /// adds 1 to the count, queues coloring, flags the row for hiding and writes a report row; for
    /// modified cells it can also highlight characters.
    /// </summary>
    private void compareTrackers(
        int sheetIndex,
        Excel.Worksheet source,
        Excel.Worksheet target,
        ChangeTracker sourceTracker,
        ChangeTracker targetTracker,
        List<int> rowNumbers,
        ref int differencesCount
        )
    {
        RangeColorizer sourceColorizer = null;
        RangeColorizer targetColorizer = null;
        if (session.ColorDifferences)
        {
            sourceColorizer = new RangeColorizer(source, null, session);
            targetColorizer = new RangeColorizer(null, target, session);
        }

        rowNumbers.Sort();
        int previousRow = 0;
        SparseTextStore sourceRow, targetRow;
        int firstIndex, lastIndex;
        string sourceText, targetText;
        RowChangeKind changeKind;
        foreach (int row in rowNumbers)
        {
            if (row == previousRow)
            {
                continue;
            }

            previousRow = row;
            sourceRow = sourceTracker[row];
            targetRow = targetTracker[row];
            if (sourceRow != null && targetRow != null)
            {
                // A first-side row that exists but is empty is treated as missing, so its bounds
                // are never used and the range comes from the second side.
                if (sourceRow.Count == 0)
                {
                    sourceRow = null;
                    firstIndex = targetRow.MinIndex;
                    lastIndex = targetRow.MaxIndex;
                }
                else
                {
                    // minIndex and maxIndex ignore a negative bound from either side when merging
                    // the two ranges.
                    firstIndex = minIndex(sourceRow.MinIndex, targetRow.MinIndex);
                    lastIndex = maxIndex(sourceRow.MaxIndex, targetRow.MaxIndex);
                }
            }
            else if (sourceRow != null)
            {
                // A one-sided empty row has nothing to compare and is skipped.
                if (sourceRow.Count == 0)
                {
                    continue;
                }

                firstIndex = sourceRow.MinIndex;
                lastIndex = sourceRow.MaxIndex;
            }
            else
            {
                firstIndex = targetRow.MinIndex;
                lastIndex = targetRow.MaxIndex;
            }

            for (int index = firstIndex; index <= lastIndex; index++)
            {
                if (sourceRow != null)
                {
                    sourceText = sourceRow[index];
                }
                else
                {
                    sourceText = null;
                }

                if (targetRow != null)
                {
                    targetText = targetRow[index];
                }
                else
                {
                    targetText = null;
                }

                // null means the side has no cell here. A cell missing on both sides is skipped,
                // while an empty string on both sides counts as modified.
                if (sourceText == null && targetText == null)
                {
                    continue;
                }

                changeKind = RowChangeKind.Modified;
                if (sourceText == null)
                {
                    if (isBlank(targetText))
                    {
                        continue;
                    }

                    changeKind = RowChangeKind.OnlyInSecond;
                }
                else if (targetText == null)
                {
                    if (isBlank(sourceText))
                    {
                        continue;
                    }

                    changeKind = RowChangeKind.OnlyInFirst;
                }

                // index is zero-based; index + 1 is the worksheet column used for coloring, the
                // report and highlighting.
                addSaturating(ref differencesCount, 1);
                if (session.ColorDifferences)
                {
                    sourceColorizer.AddCell(row, index + 1, changeKind);
                    targetColorizer.AddCell(row, index + 1, changeKind);
                    if (trackRowVisibility)
                    {
                        changedRows[row - 1] = true;
                    }
                }

                if (session.CreateReport)
                {
                    writeCellDifference(sheetIndex, row, index + 1, sourceText, targetText);
                }

                if (changeKind == RowChangeKind.Modified && session.ColorPreciseOnWorkbooks)
                {
                    ExcelDiffHighlighter.HighlightDifferences(source, target, row, index + 1, 255, session.IgnoreCase, session.IgnoreSmartCharDiffs, session.CompareFormulas, session.UseA1Style);
                }
            }
        }

        if (session.ColorDifferences)
        {
            sourceColorizer.ColorAll();
            targetColorizer.ColorAll();
        }

        if (session.CreateReport)
        {
            writeSheetDifferencesCount(sheetIndex, source, target, differencesCount, ResourceStrings.GetString(32915));
        }
    }

    /// <summary>
    /// Group rows arrive with addresses already formatted, so this forwards straight to
    /// appendDifferenceRow without any mapping.
    /// </summary>
    private void writeDifferenceRow(int sheetIndex, string address, string sourceText, string targetText, string sourceAddress, string targetAddress)
    {
        appendDifferenceRow(sheetIndex, address, sourceText, targetText, sourceAddress, targetAddress);
    }

    /// <summary>
    /// Formats the cell address in A1 or R1C1 style. With trackIndexes set, the first- and
    /// second-side addresses are mapped through the pair's mappers, and a 0 from any coordinate
    /// leaves the resource-supplied text for that side. Without alignment all three addresses are
    /// the same.
    /// </summary>
    private void writeCellDifference(int sheetIndex, int row, int column, string sourceText, string targetText)
    {
        string address;
        if (session.UseA1Style)
        {
            address = AppHelpers.FormatCellReference(row, column);
        }
        else
        {
            address = AppHelpers.FormatR1C1Reference(row, column);
        }

        string sourceAddress, targetAddress;
        sourceAddress = targetAddress = ResourceStrings.GetString(32950);
        if (trackIndexes)
        {
            int sourceRow = sourceMappers[sheetIndex].MapRow(row);
            int sourceColumn = sourceMappers[sheetIndex].MapColumn(column);
            int targetRow = targetMappers[sheetIndex].MapRow(row);
            int targetColumn = targetMappers[sheetIndex].MapColumn(column);
            if (sourceRow != 0 && sourceColumn != 0)
            {
                if (session.UseA1Style)
                {
                    sourceAddress = AppHelpers.FormatCellReference(sourceRow, sourceColumn);
                }
                else
                {
                    sourceAddress = AppHelpers.FormatR1C1Reference(sourceRow, sourceColumn);
                }
            }

            if (targetRow != 0 && targetColumn != 0)
            {
                if (session.UseA1Style)
                {
                    targetAddress = AppHelpers.FormatCellReference(targetRow, targetColumn);
                }
                else
                {
                    targetAddress = AppHelpers.FormatR1C1Reference(targetRow, targetColumn);
                }
            }
        }
        else
        {
            sourceAddress = targetAddress = address;
        }

        appendDifferenceRow(sheetIndex, address, sourceText, targetText, sourceAddress, targetAddress);
    }

    /// <summary>
    /// Writes a five-column row to the pair's report sheet: address, first text, second text, first
    /// address, second address. A null text becomes an empty cell. A text starting with one
    /// resource-supplied prefix gets another resource-supplied prefix put in front; every other
    /// text is written unchanged.
    /// </summary>
    private void appendDifferenceRow(int sheetIndex, string address, string sourceText, string targetText, string sourceAddress, string targetAddress)
    {
        ExcelSheetWriter sheetWriter = reportSheets[sheetIndex];
        string sourceValue;
        if (sourceText != null)
        {
            if (sourceText.StartsWith(ResourceStrings.GetString(32945)))
            {
                sourceValue = ResourceStrings.GetString(32959) + sourceText;
            }
            else
            {
                sourceValue = sourceText;
            }
        }
        else
        {
            sourceValue = "";
        }

        string targetValue;
        if (targetText != null)
        {
            if (targetText.StartsWith(ResourceStrings.GetString(32945)))
            {
                targetValue = ResourceStrings.GetString(32959) + targetText;
            }
            else
            {
                targetValue = targetText;
            }
        }
        else
        {
            targetValue = "";
        }

        sheetWriter.AppendRow(new object[] { address, sourceValue, targetValue, sourceAddress, targetAddress });
    }

    #endregion

    #region Loading cells

    /// <summary>
    /// Reads one block's formula and constant areas into grid. Formula areas holding array formulas
    /// are read cell by cell when formulas are compared. Other formula areas are read in one call:
    /// A1 formulas plus R1C1 formulas in A1 mode, R1C1 formulas only otherwise, or values when
    /// formulas are not compared. Constant areas are always read as values. Either range may be
    /// null.
    /// </summary>
    private void loadCellRanges(Excel.Range formulaCells, Excel.Range constantCells, CellGrid grid)
    {
        object missing = Missing.Value;
        if (formulaCells != null)
        {
            for (int areasCount = formulaCells.Areas.Count, areaIndex = 1; areaIndex <= areasCount; areaIndex++)
            {
                Excel.Range area = formulaCells.Areas.get_Item(areaIndex);
                // Array formulas are handled per cell only when formulas are compared; when values
                // are compared, array areas are read like any other area.
                if (session.CompareFormulas && getArrayState(area) != ArrayState.NoArray)
                {
                    loadArrayCells(area, grid);
                }
                else
                {
                    object content, alternateContent;
                    // In A1 mode the R1C1 text is kept as alternate content, so the grid holds
                    // both forms for each cell.
                    if (session.CompareFormulas)
                    {
                        if (session.UseA1Style)
                        {
                            content = area.Formula;
                            alternateContent = area.FormulaR1C1;
                        }
                        else
                        {
                            content = area.FormulaR1C1;
                            alternateContent = null;
                        }
                    }
                    else
                    {
                        content = area.get_Value(missing);
                        alternateContent = null;
                    }

                    storeCellArea(area, content, alternateContent, grid);
                }
            }
        }

        // Constants have no formula text, so no alternate content is passed and storeCellArea
        // copies the value text into it.
        if (constantCells != null)
        {
            for (int areasCount = constantCells.Areas.Count, areaIndex = 1; areaIndex <= areasCount; areaIndex++)
            {
                Excel.Range area = constantCells.Areas.get_Item(areaIndex);
                object value = area.get_Value(missing);
                storeCellArea(area, value, null, grid);
            }
        }
    }

    /// <summary>
    /// Classifies a range by its HasArray property. A DBNull result is read as a mix of array and
    /// non-array cells; otherwise the property's boolean value decides.
    /// </summary>
    private static ArrayState getArrayState(Excel.Range range)
    {
        object hasArray = range.HasArray;
        bool isMixed = hasArray is DBNull;
        if (isMixed)
        {
            return ArrayState.MixedArray;
        }

        if ((bool)hasArray)
        {
            return ArrayState.AllArray;
        }

        return ArrayState.NoArray;
    }

    /// <summary>
    /// Reads an area that holds array formulas one cell at a time, so each cell's HasArray can be
    /// checked. Array cells have their formula text wrapped with a resource format string before
    /// storing. It is only reached with CompareFormulas set, and the throw guards that
    /// precondition.
    /// </summary>
    private void loadArrayCells(Excel.Range area, CellGrid grid)
    {
        int rowsCount = area.Rows.Count;
        int columnsCount = area.Columns.Count;
        for (int rowIndex = 1; rowIndex <= rowsCount; rowIndex++)
        {
            for (int columnIndex = 1; columnIndex <= columnsCount; columnIndex++)
            {
                Excel.Range cell = (Excel.Range)area.get_Item(rowIndex, columnIndex);
                object content, alternateContent;
                if (session.CompareFormulas)
                {
                    if (session.UseA1Style)
                    {
                        content = cell.Formula;
                        alternateContent = cell.FormulaR1C1;
                    }
                    else
                    {
                        content = cell.FormulaR1C1;
                        alternateContent = null;
                    }
                }
                else
                {
                    throw new CommandLineException(ResourceStrings.GetString(32957));
                }

                // The per-cell HasArray decides the wrapping. A mixed area therefore stores plain
                // formulas unchanged and wraps only the array cells.
                if ((bool)cell.HasArray)
                {
                    if (content != null)
                    {
                        content = string.Format(ResourceStrings.GetString(32993), content.ToString());
                    }

                    if (alternateContent != null)
                    {
                        alternateContent = string.Format(ResourceStrings.GetString(32993), alternateContent.ToString());
                    }
                }

                storeCellArea(cell, content, alternateContent, grid);
            }
        }
    }

    /// <summary>
    /// Tracker counterpart of loadArrayCells. It stores only the main formula text, in A1 or R1C1
    /// form, and wraps it for array cells.
    /// </summary>
    private void loadArrayValues(Excel.Range area, ChangeTracker tracker)
    {
        int rowsCount = area.Rows.Count;
        int columnsCount = area.Columns.Count;
        for (int rowIndex = 1; rowIndex <= rowsCount; rowIndex++)
        {
            for (int columnIndex = 1; columnIndex <= columnsCount; columnIndex++)
            {
                Excel.Range cell = (Excel.Range)area.get_Item(rowIndex, columnIndex);
                object content;
                if (session.CompareFormulas)
                {
                    if (session.UseA1Style)
                    {
                        content = cell.Formula;
                    }
                    else
                    {
                        content = cell.FormulaR1C1;
                    }
                }
                else
                {
                    throw new CommandLineException(ResourceStrings.GetString(33001));
                }

                if ((bool)cell.HasArray && content != null)
                {
                    content = string.Format(ResourceStrings.GetString(32861), content.ToString());
                }

                storeValueArea(cell, content, tracker);
            }
        }
    }

    /// <summary>
    /// Tracker counterpart of loadCellRanges. It reads formula areas as A1 or R1C1 formulas, or as
    /// values, and constant areas as values. No alternate text is kept.
    /// </summary>
    private void loadValueRanges(Excel.Range formulaCells, Excel.Range constantCells, ChangeTracker tracker)
    {
        object missing = Missing.Value;
        if (formulaCells != null)
        {
            for (int areasCount = formulaCells.Areas.Count, areaIndex = 1; areaIndex <= areasCount; areaIndex++)
            {
                Excel.Range area = formulaCells.Areas.get_Item(areaIndex);
                if (session.CompareFormulas && getArrayState(area) != ArrayState.NoArray)
                {
                    loadArrayValues(area, tracker);
                }
                else
                {
                    object content;
                    if (session.CompareFormulas)
                    {
                        if (session.UseA1Style)
                        {
                            content = area.Formula;
                        }
                        else
                        {
                            content = area.FormulaR1C1;
                        }
                    }
                    else
                    {
                        content = area.get_Value(missing);
                    }

                    storeValueArea(area, content, tracker);
                }
            }
        }

        if (constantCells != null)
        {
            for (int areasCount = constantCells.Areas.Count, areaIndex = 1; areaIndex <= areasCount; areaIndex++)
            {
                Excel.Range area = constantCells.Areas.get_Item(areaIndex);
                object value = area.get_Value(missing);
                storeValueArea(area, value, tracker);
            }
        }
    }

    /// <summary>
    /// Stores an area's content in grid. A multi-cell read arrives as a 2-D object array, matched
    /// by runtime type against a type named by a resource string; element (i, j) goes to row
    /// firstRow + i − lower row bound and column firstColumn + j − lower column bound. Example: an
    /// area at C5 with bounds 1..2 and 1..3 puts element (2, 3) at E6. A scalar goes to the
    /// top-left cell.
    /// </summary>
    private void storeCellArea(Excel.Range area, object content, object alternateContent, CellGrid grid)
    {
        Type arrayType = Type.GetType(ResourceStrings.GetString(32837));
        int firstRow = area.Row;
        int firstColumn = area.Column;
        // Main and alternate content must both be arrays or both scalars, since they are walked
        // together with the same indexes; a mismatch throws.
        if (alternateContent != null && content.GetType() != alternateContent.GetType())
        {
            throw new CommandLineException(ResourceStrings.GetString(32884));
        }

        object[,] values;
        int rowLower, rowUpper, columnLower, columnUpper;
        object[,] alternateValues;
        int row, column;
        object value;
        string text, alternateText;
        // Null elements become empty strings. When there is no alternate content, the main text is
        // stored as the alternate too.
        if (content.GetType() == arrayType)
        {
            values = (object[,])content;
            rowLower = values.GetLowerBound(0);
            rowUpper = values.GetUpperBound(0);
            columnLower = values.GetLowerBound(1);
            columnUpper = values.GetUpperBound(1);
            alternateValues = null;
            if (alternateContent != null)
            {
                alternateValues = (object[,])alternateContent;
            }

            for (int rowIndex = rowLower; rowIndex <= rowUpper; rowIndex++)
            {
                for (int columnIndex = columnLower; columnIndex <= columnUpper; columnIndex++)
                {
                    row = firstRow + (rowIndex - rowLower);
                    column = firstColumn + (columnIndex - columnLower);
                    value = values[rowIndex, columnIndex];
                    text = value != null ? value.ToString() : "";
                    alternateText = null;
                    if (alternateValues != null)
                    {
                        value = alternateValues[rowIndex, columnIndex];
                        alternateText = value != null ? value.ToString() : "";
                    }

                    if (alternateText == null)
                    {
                        alternateText = text;
                    }

                    grid.SetCellFormula(row, column, text, alternateText);
                }
            }

            return;
        }

        // A single cell arrives as a scalar; null becomes an empty string.
        string singleText = content != null ? content.ToString() : "";
        string singleAlternateText = null;
        if (alternateContent != null)
        {
            singleAlternateText = alternateContent.ToString();
        }

        if (singleAlternateText == null)
        {
            singleAlternateText = singleText;
        }

        grid.SetCellFormula(firstRow, firstColumn, singleText, singleAlternateText);
    }

    /// <summary>
    /// Tracker counterpart of storeCellArea. It unpacks an array or scalar content into per-cell
    /// texts at the same row and column offsets, and null becomes an empty string.
    /// </summary>
    private void storeValueArea(Excel.Range area, object content, ChangeTracker tracker)
    {
        Type arrayType = Type.GetType(ResourceStrings.GetString(34702));
        int firstRow = area.Row;
        int firstColumn = area.Column;
        object[,] values;
        int rowLower, rowUpper, columnLower, columnUpper;
        object value;
        string text;
        int row, column;
        if (content.GetType() == arrayType)
        {
            values = (object[,])content;
            rowLower = values.GetLowerBound(0);
            rowUpper = values.GetUpperBound(0);
            columnLower = values.GetLowerBound(1);
            columnUpper = values.GetUpperBound(1);
            for (int rowIndex = rowLower; rowIndex <= rowUpper; rowIndex++)
            {
                for (int columnIndex = columnLower; columnIndex <= columnUpper; columnIndex++)
                {
                    value = values[rowIndex, columnIndex];
                    text = value != null ? value.ToString() : "";
                    row = firstRow + (rowIndex - rowLower);
                    column = firstColumn + (columnIndex - columnLower);
                    tracker.SetCellValue(row, column, text);
                }
            }

            return;
        }

        string singleText = content != null ? content.ToString() : "";
        tracker.SetCellValue(firstRow, firstColumn, singleText);
    }

    #endregion

    #region Preparing sheets

    /// <summary>
    /// For each unprotected pair, reads column keys from the session's key rows in both sheets,
    /// matches the two key lists with a longest-common-subsequence diff using the session's
    /// comparison options, and inserts blank columns so matched keys share column numbers. Nothing
    /// happens when either sheet has no non-empty key. Errors set alignmentFailed and, unless the
    /// user chooses to continue, end the loop by rethrowing.
    /// </summary>
    private void alignSheetColumns()
    {
        Excel.Workbook sourceWorkbook = session.SourceWorkbook;
        Excel.Workbook targetWorkbook = session.TargetWorkbook;
        string sourcePrefix = sourceWorkbook.Name + ResourceStrings.GetString(34749);
        string targetPrefix = targetWorkbook.Name + ResourceStrings.GetString(34749);
        for (int pairsCount = sourceSheets.Length, pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            Excel.Worksheet source = sourceSheets[pairIndex];
            Excel.Worksheet target = targetSheets[pairIndex];
            reportColumnAlignProgress(sourcePrefix + source.Name, targetPrefix + target.Name, pairIndex + 1, pairsCount);
            string[] sourceKeys = null;
            string[] targetKeys = null;
            int[] sourceColumns = null;
            int[] targetColumns = null;
            try
            {
                readColumnKeys(source, ref sourceKeys, ref sourceColumns);
                readColumnKeys(target, ref targetKeys, ref targetColumns);
                int[,] matches = null;
                // Both sheets need at least one key; otherwise there is nothing to match and the
                // pair is left unchanged.
                if (sourceKeys.Length > 0 && targetKeys.Length > 0)
                {
                    LcsDiff diff = new LcsDiff(sourceKeys, targetKeys, session.IgnoreCase, session.WhitespaceHandling, session.IgnoreSmartCharDiffs);
                    diff.ComputeLcs();
                    matches = diff.GetMatchedPairs();
                    if (matches == null)
                    {
                        // A null match result becomes an empty array. alignColumns then does
                        // nothing, while the quiet variant still separates colliding unmatched
                        // keys.
                        matches = new int[0, 2];
                    }

                    // The quiet variant writes no insertion rows to the report and also handles
                    // unmatched keys; the other variant aligns matched pairs only and logs each
                    // insertion.
                    if (session.InterpretModifiedAsAddDelete)
                    {
                        alignColumnsQuietly(pairIndex, source, target, matches, sourceColumns, targetColumns);
                    }
                    else
                    {
                        alignColumns(pairIndex, source, target, matches, sourceColumns, targetColumns);
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception error)
            {
                alignmentFailed = true;
                if (!askToContinue(pairIndex, source.Name, target.Name))
                {
                    throw error;
                }
            }
        }
    }

    /// <summary>
    /// Clears coloring on every cell of both sheets of each unprotected pair: the font color
    /// becomes automatic and the fill is removed. This clears every earlier color on those sheets,
    /// whatever set it.
    /// </summary>
    private void resetSheetColors()
    {
        Excel.Workbook sourceWorkbook = session.SourceWorkbook;
        Excel.Workbook targetWorkbook = session.TargetWorkbook;
        string sourcePrefix = sourceWorkbook.Name + ResourceStrings.GetString(34747);
        string targetPrefix = targetWorkbook.Name + ResourceStrings.GetString(34747);
        for (int pairsCount = sourceSheets.Length, pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            Excel.Worksheet source = sourceSheets[pairIndex];
            Excel.Worksheet target = targetSheets[pairIndex];
            reportColorResetProgress(sourcePrefix + source.Name, targetPrefix + target.Name, pairIndex + 1, pairsCount);
            source.Cells.Font.ColorIndex = Excel.XlColorIndex.xlColorIndexAutomatic;
            source.Cells.Interior.ColorIndex = Excel.XlColorIndex.xlColorIndexNone;
            target.Cells.Font.ColorIndex = Excel.XlColorIndex.xlColorIndexAutomatic;
            target.Cells.Interior.ColorIndex = Excel.XlColorIndex.xlColorIndexNone;
        }
    }

    /// <summary>
    /// Makes both sheets visible, unhides all rows and columns and clears an applied filter.
    /// hideRows calls it when the global unhide step was not run.
    /// </summary>
    private void unhideSheetPair(Excel.Worksheet source, Excel.Worksheet target)
    {
        if (source.Visible != Excel.XlSheetVisibility.xlSheetVisible)
        {
            source.Visible = Excel.XlSheetVisibility.xlSheetVisible;
        }

        if (target.Visible != Excel.XlSheetVisibility.xlSheetVisible)
        {
            target.Visible = Excel.XlSheetVisibility.xlSheetVisible;
        }

        // Rows hidden by an applied filter are not shown by this; ShowAllData below handles them.
        source.Rows.Hidden = false;
        target.Rows.Hidden = false;
        source.Columns.Hidden = false;
        target.Columns.Hidden = false;
        // ShowAllData is called only when an AutoFilter exists and a filter is actually applied.
        if (source.AutoFilterMode && source.FilterMode)
        {
            source.ShowAllData();
        }

        if (target.AutoFilterMode && target.FilterMode)
        {
            target.ShowAllData();
        }
    }

    /// <summary>
    /// Same unhiding steps as unhideSheetPair, applied to every unprotected pair with progress.
    /// Execute runs it before alignment when UnhideSheetsRowsColumns is set.
    /// </summary>
    private void unhideSheets()
    {
        Excel.Workbook sourceWorkbook = session.SourceWorkbook;
        Excel.Workbook targetWorkbook = session.TargetWorkbook;
        string sourcePrefix = sourceWorkbook.Name + ResourceStrings.GetString(34745);
        string targetPrefix = targetWorkbook.Name + ResourceStrings.GetString(34745);
        for (int pairsCount = sourceSheets.Length, pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            Excel.Worksheet source = sourceSheets[pairIndex];
            Excel.Worksheet target = targetSheets[pairIndex];
            reportUnhideProgress(sourcePrefix + source.Name, targetPrefix + target.Name, pairIndex + 1, pairsCount);
            if (source.Visible != Excel.XlSheetVisibility.xlSheetVisible)
            {
                source.Visible = Excel.XlSheetVisibility.xlSheetVisible;
            }

            if (target.Visible != Excel.XlSheetVisibility.xlSheetVisible)
            {
                target.Visible = Excel.XlSheetVisibility.xlSheetVisible;
            }

            source.Rows.Hidden = false;
            target.Rows.Hidden = false;
            source.Columns.Hidden = false;
            target.Columns.Hidden = false;
            if (source.AutoFilterMode && source.FilterMode)
            {
                source.ShowAllData();
            }

            if (target.AutoFilterMode && target.FilterMode)
            {
                target.ShowAllData();
            }
        }
    }

    /// <summary>
    /// Row counterpart of alignSheetColumns. It reads keys from the session's key columns across
    /// the used rows, matches them with the LCS diff, and inserts blank rows so matched keys share
    /// row numbers. Failures set alignmentFailed and offer to continue.
    /// </summary>
    private void alignSheetRows()
    {
        Excel.Workbook sourceWorkbook = session.SourceWorkbook;
        Excel.Workbook targetWorkbook = session.TargetWorkbook;
        string sourcePrefix = sourceWorkbook.Name + ResourceStrings.GetString(34727);
        string targetPrefix = targetWorkbook.Name + ResourceStrings.GetString(34727);
        for (int pairsCount = sourceSheets.Length, pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            Excel.Worksheet source = sourceSheets[pairIndex];
            Excel.Worksheet target = targetSheets[pairIndex];
            reportRowAlignProgress(sourcePrefix + source.Name, targetPrefix + target.Name, pairIndex + 1, pairsCount);
            string[] sourceKeys = null;
            string[] targetKeys = null;
            int[] sourceRows = null;
            int[] targetRows = null;
            try
            {
                readRowKeys(source, ref sourceKeys, ref sourceRows);
                readRowKeys(target, ref targetKeys, ref targetRows);
                int[,] matches = null;
                if (sourceKeys.Length > 0 && targetKeys.Length > 0)
                {
                    LcsDiff diff = new LcsDiff(sourceKeys, targetKeys, session.IgnoreCase, session.WhitespaceHandling, session.IgnoreSmartCharDiffs);
                    diff.ComputeLcs();
                    matches = diff.GetMatchedPairs();
                    if (matches == null)
                    {
                        matches = new int[0, 2];
                    }

                    if (session.InterpretModifiedAsAddDelete)
                    {
                        alignRowsQuietly(pairIndex, source, target, matches, sourceRows, targetRows);
                    }
                    else
                    {
                        alignRows(pairIndex, source, target, matches, sourceRows, targetRows);
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception error)
            {
                alignmentFailed = true;
                if (!askToContinue(pairIndex, source.Name, target.Name))
                {
                    throw error;
                }
            }
        }
    }

    /// <summary>
    /// Processes matched key pairs in match order. For each pair it inserts blank columns into the
    /// sheet where the key sits further left, logs the insertion on the pair's report sheet and
    /// records the span in that sheet's mapper. Each insert shifts that sheet's remaining key
    /// positions, so later matches see the current layout. The first failed insert stops this pair.
    /// </summary>
    private void alignColumns(int sheetIndex, Excel.Worksheet source, Excel.Worksheet target, int[,] matches, int[] sourceColumns, int[] targetColumns)
    {
        int lowerBound = matches.GetLowerBound(0);
        int upperBound = matches.GetUpperBound(0);
        bool inserted = false;
        for (int matchIndex = lowerBound; matchIndex <= upperBound; matchIndex++)
        {
            int sourceIndex = matches[matchIndex, 0];
            int targetIndex = matches[matchIndex, 1];
            int sourceColumn = sourceColumns[sourceIndex];
            int targetColumn = targetColumns[targetIndex];
            // Example: first-sheet key at column 2 and second-sheet key at column 4 → 2 columns
            // inserted at 2 in the first sheet, and first-sheet positions from this key on rise by
            // 2.
            if (sourceColumn < targetColumn)
            {
                int count = targetColumn - sourceColumn;
                if (insertColumns(source, sourceColumn, count))
                {
                    shiftColumnPositions(count, sourceColumns, sourceIndex);
                    writeInsertion(sheetIndex, sourceColumn, count, true, false);
                    if (trackIndexes)
                    {
                        sourceMappers[sheetIndex].AddColumnSpan(sourceColumn, count);
                    }

                    inserted = true;
                    // After the insert both keys sit at the same column, so continue skips the
                    // other branch.
                    continue;
                }

                reportInsertFailure(sheetIndex, source.Name);
                break;
            }

            if (sourceColumn > targetColumn)
            {
                int count = sourceColumn - targetColumn;
                if (insertColumns(target, targetColumn, count))
                {
                    shiftColumnPositions(count, targetColumns, targetIndex);
                    writeInsertion(sheetIndex, targetColumn, count, false, false);
                    if (trackIndexes)
                    {
                        targetMappers[sheetIndex].AddColumnSpan(targetColumn, count);
                    }

                    inserted = true;
                }
                else
                {
                    reportInsertFailure(sheetIndex, target.Name);
                    break;
                }
            }
        }

        if (inserted)
        {
            advanceReportRow(sheetIndex);
        }
    }

    /// <summary>
    /// Row counterpart of alignColumns. It inserts blank rows where a matched key sits higher, logs
    /// and records each insert, and stops at the first failure.
    /// </summary>
    private void alignRows(int sheetIndex, Excel.Worksheet source, Excel.Worksheet target, int[,] matches, int[] sourceRows, int[] targetRows)
    {
        int lowerBound = matches.GetLowerBound(0);
        int upperBound = matches.GetUpperBound(0);
        bool inserted = false;
        for (int matchIndex = lowerBound; matchIndex <= upperBound; matchIndex++)
        {
            int sourceIndex = matches[matchIndex, 0];
            int targetIndex = matches[matchIndex, 1];
            int sourceRow = sourceRows[sourceIndex];
            int targetRow = targetRows[targetIndex];
            if (sourceRow < targetRow)
            {
                int count = targetRow - sourceRow;
                if (insertRows(source, sourceRow, count))
                {
                    shiftRowPositions(count, sourceRows, sourceIndex);
                    writeInsertion(sheetIndex, sourceRow, count, true, true);
                    if (trackIndexes)
                    {
                        sourceMappers[sheetIndex].AddRowSpan(sourceRow, count);
                    }

                    inserted = true;
                    continue;
                }

                reportInsertFailure(sheetIndex, source.Name);
                break;
            }

            if (sourceRow > targetRow)
            {
                int count = sourceRow - targetRow;
                if (insertRows(target, targetRow, count))
                {
                    shiftRowPositions(count, targetRows, targetIndex);
                    writeInsertion(sheetIndex, targetRow, count, false, true);
                    if (trackIndexes)
                    {
                        targetMappers[sheetIndex].AddRowSpan(targetRow, count);
                    }

                    inserted = true;
                }
                else
                {
                    reportInsertFailure(sheetIndex, target.Name);
                    break;
                }
            }
        }

        if (inserted)
        {
            advanceReportRow(sheetIndex);
        }
    }

    /// <summary>
    /// Advances a blank row on the pair's report sheet, when a report exists, to separate insertion
    /// output from what follows.
    /// </summary>
    private void advanceReportRow(int sheetIndex)
    {
        if (session.CreateReport)
        {
            ExcelSheetWriter sheetWriter = reportSheets[sheetIndex];
            sheetWriter.AdvanceRow();
        }
    }

    /// <summary>
    /// Writes a three-cell row: a resource label with the row number or column name, then the
    /// inserted count with a row or column word in the cell for the sheet that received the insert.
    /// Example: 2 columns inserted at column 3 of the first sheet give the label with column 3's
    /// name, then '2' and the column word, then an empty cell.
    /// </summary>
    private void writeInsertion(int sheetIndex, int position, int count, bool intoSource, bool isRow)
    {
        if (session.CreateReport)
        {
            ExcelSheetWriter sheetWriter = reportSheets[sheetIndex];
            string[] cells = new string[3];
            if (isRow)
            {
                cells[0] = ResourceStrings.GetString(34725) + position.ToString();
            }
            else
            {
                cells[0] = ResourceStrings.GetString(34729) + AppHelpers.GetColumnName(position);
            }

            if (intoSource)
            {
                cells[1] = count.ToString() + (isRow ? ResourceStrings.GetString(34806) : ResourceStrings.GetString(34778));
                cells[2] = "";
            }
            else
            {
                cells[1] = "";
                cells[2] = count.ToString() + (isRow ? ResourceStrings.GetString(34806) : ResourceStrings.GetString(34778));
            }

            sheetWriter.AppendRow(cells);
        }
    }

    /// <summary>
    /// Reports the failed pair on its report sheet and the summary, then asks the user whether to
    /// continue. Batch mode returns false without asking, and only a Yes answer returns true. The
    /// failure is written before the batch check, so it is recorded in both modes.
    /// </summary>
    private bool askToContinue(int sheetIndex, string sourceName, string targetName)
    {
        bool continueComparison = false;
        reportComparisonFailure(sheetIndex, sourceName, targetName);
        string message;
        DialogResult answer;
        message = ResourceStrings.GetString(34789) + sourceName + ResourceStrings.GetString(34623) + targetName + ResourceStrings.GetString(34617);
        message += ResourceStrings.GetString(34599);
        message += ResourceStrings.GetString(34674);
        // The message is built before this check even though batch mode never shows it.
        if (session.IsBatch)
        {
            return false;
        }

        answer = AppHelpers.ShowFormDialog(message);
        if (answer == DialogResult.Yes)
        {
            continueComparison = true;
        }

        return continueComparison;
    }

    /// <summary>
    /// Hide failures go to row 8 of the pair sheet, next to comparison failures at row 7 and insert
    /// failures at row 6. All three rows are fixed positions in the header layout.
    /// </summary>
    private void reportHideFailure(int sheetIndex, string sourceName, string targetName)
    {
        string message = string.Format(ResourceStrings.GetString(34483), sourceName, targetName);
        writeError(sheetIndex, 8, message);
    }

    private void reportComparisonFailure(int sheetIndex, string sourceName, string targetName)
    {
        string message = string.Format(ResourceStrings.GetString(34553), sourceName, targetName);
        writeError(sheetIndex, 7, message);
    }

    private void reportInsertFailure(int sheetIndex, string sheetName)
    {
        string message = string.Format(ResourceStrings.GetString(34336), sheetName);
        writeError(sheetIndex, 6, message);
    }

    /// <summary>
    /// Writes the message in error style at a fixed row of the pair's report sheet and appends it
    /// to the summary, restoring each writer's previous style. It does nothing when no report is
    /// created.
    /// </summary>
    private void writeError(int sheetIndex, int row, string message)
    {
        if (session.CreateReport)
        {
            ExcelSheetWriter sheetWriter = reportSheets[sheetIndex];
            ExcelSheetWriter.CellStyle savedStyle = sheetWriter.CurrentStyle;
            sheetWriter.CurrentStyle = ExcelSheetWriter.CellStyle.Error;
            sheetWriter.WriteRowAt(row, new object[] { message });
            sheetWriter.CurrentStyle = savedStyle;
            savedStyle = summarySheet.CurrentStyle;
            summarySheet.CurrentStyle = ExcelSheetWriter.CellStyle.Error;
            summarySheet.AppendRow(new object[] { message });
            summarySheet.CurrentStyle = savedStyle;
        }
    }

    /// <summary>
    /// Adds count to every position from startIndex to the end. Example: {2, 5, 9}, count 2, start
    /// 1 → {2, 7, 11}. This keeps the array ascending, which the quiet alignment's binary search
    /// relies on.
    /// </summary>
    private void shiftColumnPositions(int count, int[] positions, int startIndex)
    {
        for (int length = positions.Length, index = startIndex; index < length; index++)
        {
            positions[index] += count;
        }
    }

    private void shiftRowPositions(int count, int[] positions, int startIndex)
    {
        for (int length = positions.Length, index = startIndex; index < length; index++)
        {
            positions[index] += count;
        }
    }

    /// <summary>
    /// Inserts count blank columns at firstColumn by shifting the existing ones right, then colors
    /// the new columns with session.AlignColumnColor. Failure, shown either by a false result from
    /// Insert or by a COMException, appends a status message, sets alignmentFailed and returns
    /// false.
    /// </summary>
    private bool insertColumns(Excel.Worksheet sheet, int firstColumn, int count)
    {
        bool succeeded = true;
        string address = null;
        object insertResult = null;
        object missing = Missing.Value;
        try
        {
            try
            {
                address = AppHelpers.GetColumnName(firstColumn) + ResourceStrings.GetString(34421) + AppHelpers.GetColumnName(firstColumn + (count - 1));
                Excel.Range columns = sheet.get_Range(address, missing);
                insertResult = columns.Insert(Excel.XlInsertShiftDirection.xlShiftToRight, missing);
                // Insert may return null; only an explicit false counts as failure.
                if (insertResult != null && !(bool)insertResult)
                {
                    succeeded = false;
                    AppendStatus(ResourceStrings.GetString(34419) + sheet.Name);
                }
            }
            catch (COMException)
            {
                succeeded = false;
                AppendStatus(ResourceStrings.GetString(34419) + sheet.Name);
            }
        }
        finally
        {
            // After a successful insert, the same address refers to the new blank columns, so
            // coloring it marks exactly the inserted span.
            if (insertResult != null && (bool)insertResult)
            {
                Excel.Range insertedColumns = sheet.get_Range(address, missing);
                insertedColumns.Interior.Color = session.AlignColumnColor;
            }
        }

        // alignmentFailed is set here, so every caller's failure also shows up in Execute's -5
        // code.
        if (!succeeded)
        {
            alignmentFailed = true;
        }

        return succeeded;
    }

    /// <summary>
    /// Row counterpart of insertColumns. It inserts count blank rows at firstRow by shifting down
    /// and colors them with session.AlignRowColor. A false result or COMException sets
    /// alignmentFailed and returns false.
    /// </summary>
    private bool insertRows(Excel.Worksheet sheet, int firstRow, int count)
    {
        bool succeeded = true;
        string address = null;
        object insertResult = null;
        object missing = Missing.Value;
        Excel.Range rows, insertedRows;
        try
        {
            try
            {
                address = firstRow.ToString() + ResourceStrings.GetString(34191) + (firstRow + (count - 1)).ToString();
                rows = sheet.get_Range(address, missing);
                insertResult = rows.Insert(Excel.XlInsertShiftDirection.xlShiftDown, missing);
                if (insertResult != null && !(bool)insertResult)
                {
                    succeeded = false;
                    AppendStatus(ResourceStrings.GetString(34189) + sheet.Name);
                }
            }
            catch (COMException)
            {
                succeeded = false;
                AppendStatus(ResourceStrings.GetString(34189) + sheet.Name);
            }
        }
        finally
        {
            if (insertResult != null && (bool)insertResult)
            {
                insertedRows = sheet.get_Range(address, missing);
                insertedRows.Interior.Color = session.AlignRowColor;
            }
        }

        if (!succeeded)
        {
            alignmentFailed = true;
        }

        return succeeded;
    }

    /// <summary>
    /// Builds one key per column from the rows between the first and last entries of
    /// session.KeyRows, inclusive, across columns 1 to the used column count (at least 1). Only the
    /// first and last entries are read, so every row between them takes part. Cells go into a
    /// zero-based array with row firstKeyRow and column 1 at index 0.
    /// </summary>
    private void readColumnKeys(Excel.Worksheet sheet, ref string[] keys, ref int[] columnNumbers)
    {
        int rowsCount, columnsCount;
        AppHelpers.GetUsedExtent(sheet, out rowsCount, out columnsCount);
        if (columnsCount < 1)
        {
            columnsCount = 1;
        }

        int[] keyRows = session.KeyRows;
        int firstKeyRow = keyRows[0];
        int lastKeyRow = keyRows[keyRows.Length - 1];
        string firstCell = AppHelpers.FormatCellReference(firstKeyRow, 1);
        string lastCell = AppHelpers.FormatCellReference(lastKeyRow, columnsCount);
        Excel.Range keyRange = sheet.get_Range(firstCell, lastCell);
        // The array size assumes the first KeyRows entry is not greater than the last.
        string[,] cells = new string[lastKeyRow - firstKeyRow + 1, columnsCount];
        readRangeText(keyRange, cells, firstKeyRow, 1);
        buildColumnKeys(1, cells, ref keys, ref columnNumbers);
    }

    /// <summary>
    /// Builds one key per used row from the columns between the first and last entries of
    /// session.KeyColumns, inclusive. The used row count is raised to at least 1. Rows are read in
    /// blocks, and row 1 with column firstKeyColumn land at index 0.
    /// </summary>
    private void readRowKeys(Excel.Worksheet sheet, ref string[] keys, ref int[] rowNumbers)
    {
        int rowsCount, columnsCount;
        AppHelpers.GetUsedExtent(sheet, out rowsCount, out columnsCount);
        if (rowsCount < 1)
        {
            rowsCount = 1;
        }

        int[] keyColumns = session.KeyColumns;
        int firstKeyColumn = keyColumns[0];
        int lastKeyColumn = keyColumns[keyColumns.Length - 1];
        // The array size assumes the first KeyColumns entry is not greater than the last.
        string[,] cells = new string[rowsCount, lastKeyColumn - firstKeyColumn + 1];
        readRowBlocks(sheet, cells, firstKeyColumn, lastKeyColumn, 1, rowsCount);
        buildRowKeys(1, cells, ref keys, ref rowNumbers);
    }

    /// <summary>
    /// Concatenates each column's cell texts top to bottom into one key, trimming each cell unless
    /// whitespace is kept, then trimming the whole key. Columns whose key ends up empty are
    /// dropped, but numbering still advances. Example: column 2 holding ' a' and 'b ' gives key
    /// 'ab' with number 2; an empty column 3 is left out.
    /// </summary>
    private void buildColumnKeys(int firstNumber, string[,] cells, ref string[] keys, ref int[] numbers)
    {
        int rowLower = cells.GetLowerBound(0);
        int rowUpper = cells.GetUpperBound(0);
        int columnLower = cells.GetLowerBound(1);
        int columnUpper = cells.GetUpperBound(1);
        int columnsCount = cells.GetLength(1);
        List<string> keyList = new List<string>(columnsCount);
        List<int> numberList = new List<int>(columnsCount);
        StringBuilder keyBuilder;
        string text, key;
        for (int columnIndex = columnLower; columnIndex <= columnUpper; columnIndex++)
        {
            keyBuilder = new StringBuilder();
            for (int rowIndex = rowLower; rowIndex <= rowUpper; rowIndex++)
            {
                text = cells[rowIndex, columnIndex];
                // Per-cell trimming is skipped under KeepWhitespace, but the whole key is still
                // trimmed below, so leading and trailing blanks never count.
                if (session.WhitespaceHandling != WorkbookSession.EncodingKind.KeepWhitespace && text != null)
                {
                    text = text.Trim();
                }

                if (text != null)
                {
                    keyBuilder.Append(text);
                }
            }

            // An all-blank key cannot be matched, so such lines are left out of alignment.
            key = keyBuilder.ToString().Trim();
            if (key.Length > 0)
            {
                keyList.Add(key);
                numberList.Add(firstNumber);
            }

            // The number advances for every column, kept or not, so numbers stay true worksheet
            // column numbers.
            firstNumber++;
        }

        int keysCount = keyList.Count;
        keys = new string[keysCount];
        numbers = new int[keysCount];
        for (int index = 0; index < keysCount; index++)
        {
            keys[index] = keyList[index];
            numbers[index] = numberList[index];
        }
    }

    /// <summary>
    /// Row counterpart of buildColumnKeys. It concatenates each row's key cells left to right,
    /// drops empty keys, and numbers kept keys by their worksheet row.
    /// </summary>
    private void buildRowKeys(int firstNumber, string[,] cells, ref string[] keys, ref int[] numbers)
    {
        int rowLower = cells.GetLowerBound(0);
        int rowUpper = cells.GetUpperBound(0);
        int columnLower = cells.GetLowerBound(1);
        int columnUpper = cells.GetUpperBound(1);
        int rowsCount = cells.GetLength(0);
        List<string> keyList = new List<string>(rowsCount);
        List<int> numberList = new List<int>(rowsCount);
        StringBuilder keyBuilder;
        string text, key;
        for (int rowIndex = rowLower; rowIndex <= rowUpper; rowIndex++)
        {
            keyBuilder = new StringBuilder();
            for (int columnIndex = columnLower; columnIndex <= columnUpper; columnIndex++)
            {
                text = cells[rowIndex, columnIndex];
                if (session.WhitespaceHandling != WorkbookSession.EncodingKind.KeepWhitespace && text != null)
                {
                    text = text.Trim();
                }

                if (text != null)
                {
                    keyBuilder.Append(text);
                }
            }

            key = keyBuilder.ToString().Trim();
            if (key.Length > 0)
            {
                keyList.Add(key);
                numberList.Add(firstNumber);
            }

            firstNumber++;
        }

        int keysCount = keyList.Count;
        keys = new string[keysCount];
        numbers = new int[keysCount];
        for (int index = 0; index < keysCount; index++)
        {
            keys[index] = keyList[index];
            numbers[index] = numberList[index];
        }
    }

    /// <summary>
    /// Reads the key columns in blocks of 1000 rows, passing offsets that turn sheet coordinates
    /// into array indexes.
    /// </summary>
    private void readRowBlocks(Excel.Worksheet sheet, string[,] cells, int firstColumn, int lastColumn, int firstRow, int lastRow)
    {
        int blockFirstRow = firstRow;
        // The first block ends at row 1000 whatever firstRow is; the only caller passes 1.
        int blockLastRow = 1000;
        while (blockFirstRow <= lastRow)
        {
            if (blockLastRow > lastRow)
            {
                blockLastRow = lastRow;
            }

            string firstCell = AppHelpers.FormatCellReference(blockFirstRow, firstColumn);
            string lastCell = AppHelpers.FormatCellReference(blockLastRow, lastColumn);
            Excel.Range block = sheet.get_Range(firstCell, lastCell);
            readRangeText(block, cells, 1, firstColumn);
            blockFirstRow += 1000;
            blockLastRow += 1000;
        }
    }

    /// <summary>
    /// Reads formula areas, then constant areas, of a range into cells. Formula text is read in
    /// R1C1 form when formulas are compared, and Value2 otherwise. Constants always use Value2, the
    /// raw value without currency or date conversion. Either kind may be absent.
    /// </summary>
    private void readRangeText(Excel.Range range, string[,] cells, int rowOffset, int columnOffset)
    {
        Excel.Range formulaCells = findFormulaCells(range);
        Excel.Range area;
        object content;
        if (formulaCells != null)
        {
            for (int areasCount = formulaCells.Areas.Count, areaIndex = 1; areaIndex <= areasCount; areaIndex++)
            {
                area = formulaCells.Areas.get_Item(areaIndex);
                if (session.CompareFormulas)
                {
                    content = area.FormulaR1C1;
                }
                else
                {
                    // Formula cells are read as values only when formulas are not compared.
                    content = area.Value2;
                }

                storeAreaText(area, content, cells, rowOffset, columnOffset);
            }
        }

        Excel.Range constantCells = findConstantCells(range);
        if (constantCells != null)
        {
            for (int areasCount = constantCells.Areas.Count, areaIndex = 1; areaIndex <= areasCount; areaIndex++)
            {
                Excel.Range constantArea = constantCells.Areas.get_Item(areaIndex);
                object value = constantArea.Value2;
                storeAreaText(constantArea, value, cells, rowOffset, columnOffset);
            }
        }
    }

    /// <summary>
    /// Copies an area's array or scalar content into cells, subtracting the offsets to get array
    /// indexes. Example with rowOffset 1 and columnOffset 3: sheet cell row 5, column 4 goes to
    /// cells[4, 1]. null becomes an empty string.
    /// </summary>
    private void storeAreaText(Excel.Range area, object content, string[,] cells, int rowOffset, int columnOffset)
    {
        Type arrayType = Type.GetType(ResourceStrings.GetString(34271));
        int firstRow = area.Row;
        int firstColumn = area.Column;
        int cellsRowLower = cells.GetLowerBound(0);
        int cellsRowUpper = cells.GetUpperBound(0);
        int cellsColumnLower = cells.GetLowerBound(1);
        int cellsColumnUpper = cells.GetUpperBound(1);
        object[,] values;
        int rowLower, rowUpper, columnLower, columnUpper;
        object value;
        string text;
        int row, column, cellRow, cellColumn;
        if (content.GetType() == arrayType)
        {
            values = (object[,])content;
            rowLower = values.GetLowerBound(0);
            rowUpper = values.GetUpperBound(0);
            columnLower = values.GetLowerBound(1);
            columnUpper = values.GetUpperBound(1);
            for (int rowIndex = rowLower; rowIndex <= rowUpper; rowIndex++)
            {
                for (int columnIndex = columnLower; columnIndex <= columnUpper; columnIndex++)
                {
                    value = values[rowIndex, columnIndex];
                    text = value != null ? value.ToString() : "";
                    row = firstRow + (rowIndex - rowLower);
                    column = firstColumn + (columnIndex - columnLower);
                    cellRow = row - rowOffset;
                    cellColumn = column - columnOffset;
                    // Only positions inside the array are written; anything outside it is dropped
                    // silently.
                    if (cellRow >= cellsRowLower && cellRow <= cellsRowUpper && cellColumn >= cellsColumnLower && cellColumn <= cellsColumnUpper)
                    {
                        cells[cellRow, cellColumn] = text;
                    }
                }
            }

            return;
        }

        string singleText = content != null ? content.ToString() : "";
        int singleRow = firstRow - rowOffset;
        int singleColumn = firstColumn - columnOffset;
        if (singleRow >= cellsRowLower && singleRow <= cellsRowUpper && singleColumn >= cellsColumnLower && singleColumn <= cellsColumnUpper)
        {
            cells[singleRow, singleColumn] = singleText;
        }
    }

    /// <summary>
    /// Returns a range's formula cells, or null when there are none. SpecialCells raises a
    /// COMException when no cell of the requested kind exists.
    /// </summary>
    private Excel.Range findFormulaCells(Excel.Range range)
    {
        Excel.Range result = null;
        object missing = Missing.Value;
        try
        {
            result = range.SpecialCells(Excel.XlCellType.xlCellTypeFormulas, missing);
        }
        catch (COMException)
        {
            result = null;
        }

        return result;
    }

    /// <summary>
    /// Returns a range's constant cells, or null when SpecialCells finds none and raises a
    /// COMException.
    /// </summary>
    private Excel.Range findConstantCells(Excel.Range range)
    {
        Excel.Range result = null;
        object missing = Missing.Value;
        try
        {
            result = range.SpecialCells(Excel.XlCellType.xlCellTypeConstants, missing);
        }
        catch (COMException)
        {
            result = null;
        }

        return result;
    }

    #endregion

    #region Report headers

    /// <summary>
    /// Writes the header blocks of every pair sheet, the summary sheet, and the names and comments
    /// sheets when enabled. It runs once, right after the report workbook is created.
    /// </summary>
    private void writeReportHeaders()
    {
        writeSheetHeaders();
        writeSummaryHeader();
        if (session.CompareNames)
        {
            writeNamesHeader();
        }

        if (session.CompareComments)
        {
            writeCommentsHeader();
        }
    }

    /// <summary>
    /// Writes each pair sheet's fixed header: a title naming both workbooks and sheets, a
    /// timestamp, blank rows, an optional note, an optional link row and the column labels. Rows
    /// written elsewhere with WriteRowAt (the count at row 4 and errors at rows 6–8) and the link
    /// cell (11, 1) depend on this exact sequence of row advances. Adding or removing a row here
    /// shifts them.
    /// </summary>
    private void writeSheetHeaders()
    {
        for (int pairsCount = sourceSheets.Length, pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            ExcelSheetWriter sheetWriter = reportSheets[pairIndex];
            sheetWriter.SetColumnWidths(AppConstants.Instance.ColumnWidths);
            sheetWriter.SetColumnAlignments(AppConstants.Instance.ColumnKinds);
            string sourceTitle = session.SourceWorkbook.Name + ResourceStrings.GetString(34254) + sourceSheets[pairIndex].Name;
            string targetTitle = session.TargetWorkbook.Name + ResourceStrings.GetString(34254) + targetSheets[pairIndex].Name;
            sheetWriter.CurrentStyle = ExcelSheetWriter.CellStyle.Title;
            if (session.CompareFormulas)
            {
                sheetWriter.AppendRow(new object[] { ResourceStrings.GetString(34252) + sourceTitle + ResourceStrings.GetString(34282) + targetTitle });
            }
            else
            {
                sheetWriter.AppendRow(new object[] { ResourceStrings.GetString(34070) + sourceTitle + ResourceStrings.GetString(34282) + targetTitle });
            }

            sheetWriter.WriteTimestamp();
            sheetWriter.AdvanceRow();
            sheetWriter.AdvanceRow();
            sheetWriter.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
            // The note row appears only for compact changes in A1 style; otherwise an empty row
            // takes its place, so the layout stays the same.
            if (session.UseA1Style && session.CompactChanges)
            {
                sheetWriter.AppendRow(new object[] { ResourceStrings.GetString(34102) });
            }
            else
            {
                sheetWriter.AdvanceRow();
            }

            sheetWriter.AdvanceRow();
            sheetWriter.AdvanceRow();
            sheetWriter.AdvanceRow();
            sheetWriter.AdvanceRow();
            sheetWriter.AdvanceRow();
            // The link row is written at a fixed position, (11, 1); without hyperlinks an empty
            // row keeps the label row at the same place.
            if (session.AddHyperlinks)
            {
                sheetWriter.AppendRow(new object[] { ResourceStrings.GetString(33932) });
                sheetWriter.AddSheetLink(11, 1, ResourceStrings.GetString(33955), 1, 1);
            }
            else
            {
                sheetWriter.AdvanceRow();
            }

            sheetWriter.AdvanceRow();
            sheetWriter.CurrentStyle = ExcelSheetWriter.CellStyle.Header;
            sheetWriter.AppendRow(AppConstants.Instance.ColumnLabels);
            sheetWriter.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
        }
    }

    /// <summary>
    /// Writes the comments sheet header: title, timestamp, blank rows, an optional link row at the
    /// fixed cell (6, 1), and the column labels. Its sequence of row advances must keep the link
    /// row at row 6.
    /// </summary>
    private void writeCommentsHeader()
    {
        commentsSheet.SetColumnWidths(AppConstants.Instance.HeaderWidths);
        commentsSheet.SetColumnAlignments(AppConstants.Instance.HeaderKinds);
        commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Title;
        commentsSheet.AppendRow(new object[] {
            ResourceStrings.GetString(34000) + session.SourceWorkbook.Name + ResourceStrings.GetString(34036) + session.TargetWorkbook.Name
        });
        commentsSheet.WriteTimestamp();
        commentsSheet.AdvanceRow();
        commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
        commentsSheet.AdvanceRow();
        commentsSheet.AdvanceRow();
        if (session.AddHyperlinks)
        {
            commentsSheet.AppendRow(new object[] { ResourceStrings.GetString(34032) });
            commentsSheet.AddSheetLink(6, 1, ResourceStrings.GetString(33815), 1, 1);
        }
        else
        {
            commentsSheet.AdvanceRow();
        }

        commentsSheet.AdvanceRow();
        commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Header;
        commentsSheet.AppendRow(AppConstants.Instance.HeaderLabels);
        commentsSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
    }

    /// <summary>
    /// Writes the names sheet header. The optional link row must land on row 4, where the fixed
    /// link cell (4, 1) points, which the preceding rows guarantee.
    /// </summary>
    private void writeNamesHeader()
    {
        namesSheet.SetColumnWidths(AppConstants.Instance.SectionSizes);
        namesSheet.SetColumnAlignments(AppConstants.Instance.SectionKinds);
        namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Title;
        namesSheet.AppendRow(new object[] {
            ResourceStrings.GetString(33796) + session.SourceWorkbook.Name + ResourceStrings.GetString(33851) + session.TargetWorkbook.Name
        });
        namesSheet.WriteTimestamp();
        namesSheet.AdvanceRow();
        namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
        if (session.AddHyperlinks)
        {
            namesSheet.AppendRow(new object[] { ResourceStrings.GetString(33831) });
            namesSheet.AddSheetLink(4, 1, ResourceStrings.GetString(33886), 1, 1);
        }
        else
        {
            namesSheet.AdvanceRow();
        }

        namesSheet.AdvanceRow();
        namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Header;
        namesSheet.AppendRow(AppConstants.Instance.SectionLabels);
        namesSheet.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
    }

    /// <summary>
    /// Writes the summary title, a timestamp and the header labels. The labels are copied first, so
    /// appending the workbook names changes only this copy and not the shared AppConstants array.
    /// </summary>
    private void writeSummaryHeader()
    {
        summarySheet.SetColumnWidths(AppConstants.Instance.FilterLengths);
        summarySheet.SetColumnAlignments(AppConstants.Instance.FilterKinds);
        summarySheet.CurrentStyle = ExcelSheetWriter.CellStyle.Title;
        summarySheet.AppendRow(new object[] {
            ResourceStrings.GetString(33867) + session.SourceWorkbook.Name + ResourceStrings.GetString(33894) + session.TargetWorkbook.Name
        });
        summarySheet.WriteTimestamp();
        summarySheet.AdvanceRow();
        summarySheet.CurrentStyle = ExcelSheetWriter.CellStyle.Header;
        // The first two labels get the first and second workbook names appended, so the summary's
        // sheet-name columns name their workbook.
        int labelsCount = AppConstants.Instance.FilterLabels.Length;
        string[] labels = new string[labelsCount];
        for (int index = 0; index < labelsCount; index++)
        {
            labels[index] = AppConstants.Instance.FilterLabels[index];
        }

        labels[0] = labels[0] + session.SourceWorkbook.Name;
        labels[1] = labels[1] + session.TargetWorkbook.Name;
        summarySheet.AppendRow(labels);
        summarySheet.CurrentStyle = ExcelSheetWriter.CellStyle.Normal;
    }

    /// <summary>
    /// Lists each protected pair in the summary with a resource note. A blank row follows only if
    /// at least one pair was listed.
    /// </summary>
    private void writeProtectedSheets()
    {
        bool written = false;
        for (int pairsCount = protectedSourceSheets.Length, pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            Excel.Worksheet source = protectedSourceSheets[pairIndex];
            Excel.Worksheet target = protectedTargetSheets[pairIndex];
            summarySheet.AppendRow(new object[] { source.Name, target.Name, ResourceStrings.GetString(33890) });
            written = true;
        }

        if (written)
        {
            summarySheet.AdvanceRow();
        }
    }

    /// <summary>
    /// Lists one-sided sheets in the summary, putting a resource text in the missing side's column.
    /// A blank row follows only if something was listed.
    /// </summary>
    private void writeUnmatchedSheets()
    {
        bool written = false;
        foreach (Excel.Worksheet sheet in sourceOnlySheets)
        {
            summarySheet.AppendRow(new object[] { sheet.Name, ResourceStrings.GetString(39809) });
            written = true;
        }

        foreach (Excel.Worksheet sheet in targetOnlySheets)
        {
            summarySheet.AppendRow(new object[] { ResourceStrings.GetString(39809), sheet.Name });
            written = true;
        }

        if (written)
        {
            summarySheet.AdvanceRow();
        }
    }

    #endregion

    #region Matching sheets

    /// <summary>
    /// Fills the pair arrays by whole-workbook or selected-sheet matching, then moves protected
    /// pairs into separate arrays.
    /// </summary>
    private void matchSheets()
    {
        if (session.Mode == WorkbookSession.ModeKind.WholeWorkbooks)
        {
            matchWorkbookSheets();
        }
        else
        {
            matchSelectedSheets();
        }

        // This must follow matching, since it reads and then replaces sourceSheets and
        // targetSheets.
        separateProtectedSheets();
    }

    /// <summary>
    /// Splits matched pairs into unprotected and protected pairs, keeping their order. A pair is
    /// protected when either sheet protects its contents, and hasProtectedSheets then makes Execute
    /// return -3.
    /// </summary>
    private void separateProtectedSheets()
    {
        List<Excel.Worksheet> protectedSources = new List<Excel.Worksheet>();
        List<Excel.Worksheet> protectedTargets = new List<Excel.Worksheet>();
        List<Excel.Worksheet> openSources = new List<Excel.Worksheet>();
        List<Excel.Worksheet> openTargets = new List<Excel.Worksheet>();
        for (int pairsCount = sourceSheets.Length, pairIndex = 0; pairIndex < pairsCount; pairIndex++)
        {
            Excel.Worksheet source = sourceSheets[pairIndex];
            Excel.Worksheet target = targetSheets[pairIndex];
            // Protecting just one side is enough to exclude the whole pair from alignment and cell
            // comparison.
            if (source.ProtectContents || target.ProtectContents)
            {
                protectedSources.Add(source);
                protectedTargets.Add(target);
                hasProtectedSheets = true;
            }
            else
            {
                openSources.Add(source);
                openTargets.Add(target);
            }
        }

        sourceSheets = AppHelpers.ToWorksheetArray(openSources);
        targetSheets = AppHelpers.ToWorksheetArray(openTargets);
        protectedSourceSheets = AppHelpers.ToWorksheetArray(protectedSources);
        protectedTargetSheets = AppHelpers.ToWorksheetArray(protectedTargets);
    }

    /// <summary>
    /// Pairs the sheets the session selected. A single selected first sheet is paired with the
    /// first selected second sheet whatever their names. Otherwise each selected first sheet must
    /// find a selected second sheet of the same name, ignoring case in the current culture. There
    /// are never one-sided sheets in this mode.
    /// </summary>
    private void matchSelectedSheets()
    {
        Excel.Worksheet[] selectedSources = session.SourceSheets;
        Excel.Worksheet[] selectedTargets = session.TargetSheets;
        sourceOnlySheets = new Excel.Worksheet[0];
        targetOnlySheets = new Excel.Worksheet[0];
        int sheetsCount = selectedSources.Length;
        sourceSheets = new Excel.Worksheet[sheetsCount];
        targetSheets = new Excel.Worksheet[sheetsCount];
        // A single pair bypasses name matching completely, so differently named sheets can be
        // compared this way.
        if (selectedSources.Length == 1)
        {
            sourceSheets[0] = selectedSources[0];
            targetSheets[0] = selectedTargets[0];
            return;
        }

        Dictionary<string, Excel.Worksheet> targetsByName = new Dictionary<string, Excel.Worksheet>(selectedTargets.Length * 2, StringComparer.CurrentCultureIgnoreCase);
        foreach (Excel.Worksheet target in selectedTargets)
        {
            targetsByName.Add(target.Name, target);
        }

        int matchedCount = 0;
        string sheetName;
        Excel.Worksheet matchedTarget;
        for (int sheetIndex = 0; sheetIndex < sheetsCount; sheetIndex++)
        {
            sheetName = selectedSources[sheetIndex].Name;
            if (targetsByName.TryGetValue(sheetName, out matchedTarget))
            {
                sourceSheets[matchedCount] = selectedSources[sheetIndex];
                targetSheets[matchedCount] = matchedTarget;
                matchedCount++;
            }
        }

        // One first sheet without a same-named partner throws, so partial matches never reach the
        // comparison.
        if (matchedCount != sheetsCount)
        {
            throw new CommandLineException(ResourceStrings.GetString(39845));
        }
    }

    /// <summary>
    /// Pairs all worksheets of both workbooks by name, ignoring case in the current culture, and
    /// collects sheets without a partner on either side, setting hasUnmatchedSheets for Execute's
    /// -4 code. Matched pairs keep the first workbook's sheet order.
    /// </summary>
    private void matchWorkbookSheets()
    {
        List<Excel.Worksheet> matchedSources = new List<Excel.Worksheet>();
        List<Excel.Worksheet> matchedTargets = new List<Excel.Worksheet>();
        List<Excel.Worksheet> unmatchedSources = new List<Excel.Worksheet>();
        List<Excel.Worksheet> unmatchedTargets = new List<Excel.Worksheet>();
        Excel.Sheets sourceWorksheets = session.SourceWorkbook.Worksheets;
        Excel.Sheets targetWorksheets = session.TargetWorkbook.Worksheets;
        IEnumerator sourceEnumerator;
        bool hasSource;
        Excel.Worksheet onlySource;
        IEnumerator targetEnumerator;
        bool hasTarget;
        Excel.Worksheet onlyTarget;
        string sourceName, targetName;
        StringBuilder message;
        DialogResult answer;
        // Outside batch mode, when each workbook has exactly one worksheet and their names differ
        // ignoring case, the user is asked whether to compare them anyway. Yes makes them the only
        // pair. Any other answer, or equal names, falls through to name matching, which then
        // reports the two differently named sheets as one-sided.
        if (!session.IsBatch && sourceWorksheets.Count == 1 && targetWorksheets.Count == 1)
        {
            sourceEnumerator = sourceWorksheets.GetEnumerator();
            hasSource = sourceEnumerator.MoveNext();
            onlySource = null;
            if (hasSource)
            {
                onlySource = (Excel.Worksheet)sourceEnumerator.Current;
            }

            targetEnumerator = targetWorksheets.GetEnumerator();
            hasTarget = targetEnumerator.MoveNext();
            onlyTarget = null;
            if (hasTarget)
            {
                onlyTarget = (Excel.Worksheet)targetEnumerator.Current;
            }

            if (onlySource != null && onlyTarget != null)
            {
                sourceName = onlySource.Name;
                targetName = onlyTarget.Name;
                if (string.Compare(sourceName, targetName, true) != 0)
                {
                    message = new StringBuilder();
                    message.AppendLine(ResourceStrings.GetString(39874));
                    message.AppendLine(ResourceStrings.GetString(39732));
                    message.AppendLine(ResourceStrings.GetString(39787));
                    message.Append(ResourceStrings.GetString(39635));
                    answer = AppHelpers.ShowFormDialog(message.ToString());
                    if (answer == DialogResult.Yes)
                    {
                        sourceSheets = new Excel.Worksheet[1];
                        targetSheets = new Excel.Worksheet[1];
                        sourceSheets[0] = onlySource;
                        targetSheets[0] = onlyTarget;
                        sourceOnlySheets = new Excel.Worksheet[0];
                        targetOnlySheets = new Excel.Worksheet[0];
                        return;
                    }
                }
            }
        }

        // Both sides get a lookup map, so the first loop finds partners for first-workbook sheets
        // and the second loop finds second-workbook sheets that have none.
        Dictionary<string, Excel.Worksheet> sourcesByName = new Dictionary<string, Excel.Worksheet>(sourceWorksheets.Count * 2, StringComparer.CurrentCultureIgnoreCase);
        foreach (Excel.Worksheet source in sourceWorksheets)
        {
            sourcesByName.Add(source.Name, source);
        }

        Dictionary<string, Excel.Worksheet> targetsByName = new Dictionary<string, Excel.Worksheet>(targetWorksheets.Count * 2, StringComparer.CurrentCultureIgnoreCase);
        foreach (Excel.Worksheet target in targetWorksheets)
        {
            targetsByName.Add(target.Name, target);
        }

        bool isMatched;
        Excel.Worksheet matchedTarget;
        foreach (Excel.Worksheet source in sourceWorksheets)
        {
            isMatched = false;
            if (targetsByName.TryGetValue(source.Name, out matchedTarget))
            {
                isMatched = true;
                matchedSources.Add(source);
                matchedTargets.Add(matchedTarget);
            }

            if (!isMatched)
            {
                hasUnmatchedSheets = true;
                unmatchedSources.Add(source);
            }
        }

        // This loop only detects second-workbook sheets without a partner; matched pairs were
        // already added by the first loop.
        foreach (Excel.Worksheet target in targetWorksheets)
        {
            isMatched = false;
            if (sourcesByName.ContainsKey(target.Name))
            {
                isMatched = true;
            }

            if (!isMatched)
            {
                hasUnmatchedSheets = true;
                unmatchedTargets.Add(target);
            }
        }

        // The matched lists run in parallel, so entry i of each forms pair i.
        sourceSheets = AppHelpers.ToWorksheetArray(matchedSources);
        targetSheets = AppHelpers.ToWorksheetArray(matchedTargets);
        sourceOnlySheets = AppHelpers.ToWorksheetArray(unmatchedSources);
        targetOnlySheets = AppHelpers.ToWorksheetArray(unmatchedTargets);
    }

    #endregion

    #region Progress

    private void reportHighlightProgress(string sourceName, string targetName, int current, int total)
    {
        reportPairProgress(ResourceStrings.GetString(39429), sourceName, targetName, current, total);
    }

    /// <summary>
    /// Percent is the share of pair sheets colored so far; for example, 3 of 4 gives 75. A total of
    /// 0 reports nothing, which avoids dividing by zero.
    /// </summary>
    private void reportColoringProgress(int current, int total)
    {
        if (total > 0)
        {
            int percent = current * 100 / total;
            ReportProgress(ResourceStrings.GetString(39496), percent);
        }
    }

    private void reportUnhideProgress(string sourceName, string targetName, int current, int total)
    {
        reportPairProgress(ResourceStrings.GetString(39326), sourceName, targetName, current, total);
    }

    private void reportColorResetProgress(string sourceName, string targetName, int current, int total)
    {
        reportPairProgress(ResourceStrings.GetString(39382), sourceName, targetName, current, total);
    }

    private void reportCommentProgress(string sourceName, string targetName, int current, int total)
    {
        reportPairProgress(ResourceStrings.GetString(39190), sourceName, targetName, current, total);
    }

    /// <summary>
    /// Public so that VbaDiffReport, which receives this comparer, can report per-module progress.
    /// The percent is current × 100 / total, and nothing is reported when total is 0.
    /// </summary>
    public void ReportModuleProgress(string moduleName, int current, int total)
    {
        if (total > 0)
        {
            int percent = current * 100 / total;
            string text = string.Format(ResourceStrings.GetString(39261), moduleName, current, total);
            ReportProgress(text, percent);
        }
    }

    private void reportUnmatchedCommentProgress(string sheetName, int current, int total)
    {
        if (total > 0)
        {
            int percent = current * 100 / total;
            string text = string.Format(ResourceStrings.GetString(39272), sheetName, current, total);
            ReportProgress(text, percent);
        }
    }

    private void reportNameProgress(string sourceName, string targetName, int current, int total)
    {
        reportPairProgress(ResourceStrings.GetString(39097), sourceName, targetName, current, total);
    }

    private void reportUnmatchedNameProgress(string sheetName, int current, int total)
    {
        if (total > 0)
        {
            int percent = current * 100 / total;
            string text = string.Format(ResourceStrings.GetString(39139), sheetName, current, total);
            ReportProgress(text, percent);
        }
    }

    private void reportSheetProgress(string sourceName, string targetName, int current, int total)
    {
        reportPairProgress(ResourceStrings.GetString(38967), sourceName, targetName, current, total);
    }

    private void reportColumnAlignProgress(string sourceName, string targetName, int current, int total)
    {
        reportPairProgress(ResourceStrings.GetString(38988), sourceName, targetName, current, total);
    }

    private void reportRowAlignProgress(string sourceName, string targetName, int current, int total)
    {
        reportPairProgress(ResourceStrings.GetString(40860), sourceName, targetName, current, total);
    }

    /// <summary>
    /// Formats the message with both sheet names and the position, then computes a percent that
    /// never reports a step as fully done. With total 4: step 1 gives 50 / 4 = 12, step 2 gives 50,
    /// step 3 gives 75, and the last step gives (4 − 0.5) × 100 / 4 = 87.
    /// </summary>
    private void reportPairProgress(string format, string sourceName, string targetName, int current, int total)
    {
        StringBuilder text = new StringBuilder();
        int percent;
        text.AppendFormat(format, sourceName, targetName, current, total);
        if (total > 0)
        {
            percent = 0;
            // The first step reports half a step, and the last step reports half a step less than
            // complete; middle steps use the plain ratio.
            if (current == 1)
            {
                percent = 50 / total;
            }
            else if (current == total)
            {
                percent = (int)((current - 0.5) * 100d) / total;
            }
            else
            {
                percent = current * 100 / total;
            }

            ReportProgress(text.ToString(), percent);
        }
    }

    #endregion

    /// <summary>
    /// How a difference relates to the two sheets; it is passed to RangeColorizer with each queued
    /// cell or range.
    /// </summary>
    public enum RowChangeKind
    {
        Modified = 0,
        OnlyInFirst = 1,
        OnlyInSecond = 2
    }

    /// <summary>
    /// Result of getArrayState: every cell is an array formula, some are, or none are. Only NoArray
    /// leads to area-wide reading.
    /// </summary>
    private enum ArrayState
    {
        AllArray = 0,
        MixedArray = 1,
        NoArray = 2
    }
}

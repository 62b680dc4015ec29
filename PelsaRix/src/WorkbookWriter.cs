/*
 * Creates a new workbook in the given Excel application with one worksheet for each name. It
 * renames the sheets to those names and builds an ExcelSheetWriter for each one, keyed by name.
 * The row and column limits come from ExcelVersionInfo, but are cut to the older 65536 by 256 grid
 * when a newer Excel opens the workbook in compatibility mode. Callers fetch writers with
 * GetSheet, then use SaveAs, MarkSaved or CloseWorkbook.
 */
using System.Collections.Generic;
using System.Reflection;
using CyraRen.ExcelInteropLayerInterfaces;

internal class WorkbookWriter
{
    /// <summary>
    /// Set to null by CloseWorkbook, and MarkSaved and CloseWorkbook check for that.
    /// </summary>
    private Workbook workbook;
    private Dictionary<string, ExcelSheetWriter> sheetWriters;
    private WorkbookSession session;

    /// <summary>
    /// columnCounts is read by position for each sheet name, so it needs at least as many entries
    /// as sheetNames.
    /// </summary>
    public WorkbookWriter(Application application, int[] columnCounts, string[] sheetNames, WorkbookSession inSession)
    {
        session = inSession;

        Workbooks workbooks = application.Workbooks;
        // The new workbook starts with one worksheet, so only sheetCount - 1 more are added.
        workbook = workbooks.Add(XlSheetType.xlWorksheet);

        int sheetCount = sheetNames.Length;
        if (sheetCount > 1)
        {
            AddSheets(sheetCount - 1);
        }

        CreateSheetWriters(columnCounts, sheetNames);
    }

    /// <summary>
    /// Sheets are added in batches of at most 60, each placed after the sheet at index. Example:
    /// count 130 adds 60 after sheet 1, then 60 after sheet 61, then 10 after sheet 121.
    /// </summary>
    private void AddSheets(int count)
    {
        object missing = Missing.Value;
        int index = 1;

        while (count > 0)
        {
            Worksheet after = (Worksheet)workbook.Worksheets.get_Item(index);
            if (count >= 60)
            {
                workbook.Worksheets.Add(missing, after, 60, missing);
                count -= 60;
                index += 60;
            }
            else
            {
                workbook.Worksheets.Add(missing, after, count, missing);
                count = 0;
            }
        }
    }

    public void MarkSaved()
    {
        if (workbook != null)
        {
            workbook.Saved = true;
        }
    }

    public void CloseWorkbook()
    {
        object missing = Missing.Value;
        if (workbook != null)
        {
            // Marking the workbook saved and passing false to Close discards changes without a
            // prompt.
            workbook.Saved = true;
            workbook.Close(false, missing, missing);
            workbook = null;
        }
    }

    public void SaveAs(string filename)
    {
        workbook.SaveAsRespectingFileExtension(filename);
    }

    public void Activate()
    {
        workbook.Activate();
    }

    /// <summary>
    /// An unknown name throws KeyNotFoundException.
    /// </summary>
    public ExcelSheetWriter GetSheet(string name)
    {
        return sheetWriters[name];
    }

    private void CreateSheetWriters(int[] columnCounts, string[] sheetNames)
    {
        int maxRows = ExcelVersionInfo.MaxRows;
        int maxColumns = ExcelVersionInfo.MaxColumns;

        if (ExcelVersionInfo.ExcelMajorVersion >= 12 && workbook.Excel8CompatibilityMode)
        {
            maxRows = 65536;
            maxColumns = 256;
        }

        // Sheets are renamed before they are fetched by index, so writers match names by position.
        AppHelpers.RenameSheetsSequentially(workbook.Worksheets, sheetNames);

        int sizeIndex = 0;
        int sheetIndex = 1;
        sheetWriters = new Dictionary<string, ExcelSheetWriter>();

        foreach (string name in sheetNames)
        {
            Worksheet sheet = (Worksheet)workbook.Worksheets.get_Item(sheetIndex++);
            int columnCount = columnCounts[sizeIndex++];

            ExcelSheetWriter writer;
            // A column count of zero or less uses the constructor that takes no column count.
            if (columnCount > 0)
            {
                writer = new ExcelSheetWriter(sheet, name, columnCount, session, maxRows, maxColumns);
            }
            else
            {
                writer = new ExcelSheetWriter(sheet, name, session, maxRows, maxColumns);
            }
            // Duplicate sheet names make Dictionary.Add throw.
            sheetWriters.Add(name, writer);
        }
    }
}

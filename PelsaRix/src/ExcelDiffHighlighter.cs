using System.Reflection;
using CyraRen.ExcelInteropLayerInterfaces;

/// <summary>
/// Colours the differing characters of two texts, as ExcelSheetWriter.HighlightDifferences does for the report.
/// </summary>
internal static class ExcelDiffHighlighter
{
    /// <summary>
    /// Colours the differing characters of the cell at row, column in both compared sheets. Only text
    /// constants have characters of their own, so formula cells and other values are left alone.
    /// </summary>
    public static void HighlightDifferences(Worksheet first, Worksheet second, int row, int column, int color,
        bool ignoreCase, bool normalizeQuotes, bool formulas, bool a1)
    {
        string address = AppHelpers.FormatCellAddress(row, column);
        Range firstCell = first.get_Range(address, Missing.Value);
        Range secondCell = second.get_Range(address, Missing.Value);
        string firstText = GetText(firstCell);
        string secondText = GetText(secondCell);
        if (firstText == null || secondText == null)
        {
            return;
        }

        CharLcsDiff diff = new CharLcsDiff(firstText.ToCharArray(), secondText.ToCharArray(), ignoreCase, normalizeQuotes);
        diff.ComputeLcs();
        int[,] matchedPairs = diff.GetMatchedPairs();
        if (matchedPairs != null)
        {
            HighlightChangedCharacters(firstCell, matchedPairs, firstText.Length, 0, color);
            HighlightChangedCharacters(secondCell, matchedPairs, secondText.Length, 1, color);
        }
        else
        {
            firstCell.Font.Color = color;
            secondCell.Font.Color = color;
        }
    }

    private static string GetText(Range cell)
    {
        object hasFormula = cell.HasFormula;
        if (hasFormula is bool && (bool)hasFormula)
        {
            return null;
        }

        string text = cell.get_Value(Missing.Value) as string;
        return string.IsNullOrEmpty(text) ? null : text;
    }

    /// <summary>
    /// Colours every character of the cell whose index is not in column side (0 = first text,
    /// 1 = second text) of matchedPairs.
    /// </summary>
    public static void HighlightChangedCharacters(Range cell, int[,] matchedPairs, int textLength, int side, int color)
    {
        bool[] matched = new bool[textLength];
        for (int i = matchedPairs.GetLowerBound(0); i <= matchedPairs.GetUpperBound(0); i++)
        {
            matched[matchedPairs[i, side]] = true;
        }

        int start = 0;
        while (start < textLength)
        {
            if (matched[start])
            {
                start++;
                continue;
            }

            int end = start;
            while (end + 1 < textLength && !matched[end + 1])
            {
                end++;
            }

            cell.get_Characters(start + 1, end - start + 1).Font.Color = color;
            start = end + 1;
        }
    }
}

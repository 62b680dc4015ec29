using System.Reflection;
using CyraRen.ExcelInteropLayerInterfaces;

/// <summary>
/// Colours the differing cells of one compared sheet (the other sheet argument is null): cells collected
/// per kind as union addresses of at most 255 characters, coloured by ColorAll. Changed cells get fill
/// colour 1 (session.FirstRow), cells only in the first workbook font colour 2 (FirstColumn), cells only
/// in the second workbook font colour 3 (LastRow).
/// </summary>
internal sealed class RangeColorizer
{
    private readonly Worksheet sheet;
    private readonly WorkbookSession session;
    private readonly SegmentBuilder[] builders;

    public RangeColorizer(Worksheet first, Worksheet second, WorkbookSession session)
    {
        sheet = first != null ? first : second;
        this.session = session;
        builders = new SegmentBuilder[] { new SegmentBuilder(), new SegmentBuilder(), new SegmentBuilder() };
    }

    public void AddCell(int row, int column, WorkbookComparer.RowChangeKind kind)
    {
        builders[(int)kind].TrackPosition(row, column);
    }

    // A1 range text of a group of cells
    public void AppendRangeText(string range, WorkbookComparer.RowChangeKind kind)
    {
        builders[(int)kind].AppendText(range);
    }

    public void ColorAll()
    {
        for (int kind = 0; kind < builders.Length; kind++)
        {
            SegmentBuilder builder = builders[kind];
            builder.Complete();
            foreach (string addresses in builder.Segments)
            {
                Range range = sheet.get_Range(addresses, Missing.Value);
                switch ((WorkbookComparer.RowChangeKind)kind)
                {
                    case WorkbookComparer.RowChangeKind.Modified:
                        range.Interior.Color = session.ModifiedColor;
                        break;
                    case WorkbookComparer.RowChangeKind.OnlyInFirst:
                        range.Font.Color = session.DeletedColor;
                        break;
                    default:
                        range.Font.Color = session.AddedColor;
                        break;
                }
            }

            builders[kind] = new SegmentBuilder();
        }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public interface Range
    {
        Application Application { get; }
        Areas Areas { get; }
        int Column { get; }
        Range Columns { get; }
        object ColumnWidth { set; }
        Comment Comment { get; }
        int Count { get; }
        Range CurrentArray { get; }
        Range EntireColumn { get; }
        Range EntireRow { get; }
        Font Font { get; }
        object Formula { get; }
        object FormulaLocal { get; }
        object FormulaR1C1 { get; }
        object FormulaR1C1Local { get; }
        object HasArray { get; }
        object HasFormula { get; }
        object Hidden { get; set; }
        object HorizontalAlignment { set; }
        Hyperlinks Hyperlinks { get; }
        Interior Interior { get; }
        Range MergeArea { get; }
        object MergeCells { get; }
        object NumberFormat { set; }
        int Row { get; }
        object RowHeight { set; }
        Range Rows { get; }
        object Value2 { get; set; }
        object VerticalAlignment { set; }
        object WrapText { get; set; }
        Comment AddComment(object Text);
        object Delete(object Shift);
        string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo);
        Characters get_Characters(object Start, object Length);
        Range get_Item(object RowIndex, object ColumnIndex);
        object get_Value(object RangeValueDataType);
        object Insert(object Shift, object CopyOrigin);
        object NavigateArrow(object TowardPrecedent, object ArrowNumber, object LinkNumber);
        void set_Value(object RangeValueDataType, object value);
        object ShowDependents(object Remove);
        Range SpecialCells(XlCellType Type, object Value);
    }
}

/*
 * Declares the range surface of an Excel wrapper layer as an interface, plus enums for calculation
 * mode, shift directions, reference style and special cell types. Because they are declared in
 * this namespace, Range, XlReferenceStyle and XlCellType resolve here to these types rather than
 * to the same-named interop types brought in by the using directive.
 */
using System;
using Microsoft.Office.Interop.Excel;

namespace CyraRen.ExcelInteropLayerInterfaces
{
    /// <summary>
    /// Members that return a range return this interface, so chained calls such as EntireRow or
    /// SpecialCells stay in the layer's own type.
    /// </summary>
    public interface Range : IExcelInteropLayerOptional
    {
        Application Application { get; }
        Areas Areas { get; }
        int Column { get; }
        Range Columns { get; }
        /// <summary>
        /// This property and HorizontalAlignment, NumberFormat, RowHeight and VerticalAlignment
        /// have no getter, so callers can write them but not read them back.
        /// </summary>
        int ColumnWidth { set; }
        int Count { get; }
        Range CurrentArray { get; }
        object HorizontalAlignment { set; }
        object Insert(object shift, object copyOrigin);
        /// <summary>
        /// The get_ methods are the method form that COM interop gives Excel's parameterized
        /// properties.
        /// </summary>
        string get_Address(object rowAbsolute, object columnAbsolute, XlReferenceStyle referenceStyle, object external, object relativeTo);
        Characters get_Characters(object start, object length);
        object get_Value(object rangeValueDataType);
        Range EntireColumn { get; }
        Range EntireRow { get; }
        Font Font { get; }
        object Formula { get; }
        object FormulaLocal { get; }
        object FormulaR1C1 { get; }
        object FormulaR1C1Local { get; }
        object get_Item(int row, int column);
        object HasArray { get; }
        object HasFormula { get; }
        object Hidden { get; set; }
        Hyperlinks Hyperlinks { get; }
        Interior Interior { get; }
        object NumberFormat { set; }
        int Row { get; }
        object RowHeight { set; }
        Range Rows { get; }
        Range SpecialCells(XlCellType type, object val);
        object VerticalAlignment { set; }
        object WrapText { get; set; }
        object Value2 { get; set; }
    }

    public enum XlCalculation
    {
        xlCalculationAutomatic = -4105,
        xlCalculationManual = -4135,
        xlCalculationSemiautomatic = 2
    }

    public enum XlDeleteShiftDirection
    {
        xlShiftToLeft = -4159,
        xlShiftUp = -4162
    }

    public enum XlInsertShiftDirection
    {
        xlShiftDown = -4121,
        xlShiftToRight = -4161
    }

    public enum XlReferenceStyle
    {
        xlA1 = 1,
        xlR1C1 = -4150
    }

    public enum XlCellType
    {
        xlCellTypeLastCell = 11,
        xlCellTypeBlanks = 4,
        xlCellTypeConstants = 2,
        xlCellTypeFormulas = -4123
    }
}

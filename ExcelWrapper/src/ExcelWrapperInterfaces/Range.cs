/*
 * Wrapper contract for an Excel range. It covers position and size; sub-ranges such as rows,
 * columns, areas and the merge area; values and formulas; formatting; comments; insert and delete;
 * and dependency arrows. Methods named get_ stand in for Excel's parameterized properties and take
 * their optional arguments as Object.
 */
using System;

namespace ExcelWrapperInterfaces
{
    public interface Range
    {
        Areas Areas
        {
            get;
        }

        int Column
        {
            get;

        }

        Range Columns
        {
            get;

        }

        int Count
        {
            get;

        }

        Range CurrentArray
        {
            get;
        }
        Range EntireRow
        {
            get;

        }

        Range EntireColumn
        {
            get;

        }

        /// <summary>
        /// ColumnWidth, RowHeight, NumberFormat and both alignments are set-only, so their current
        /// values can't be read back through this interface.
        /// </summary>
        int ColumnWidth
        {
            set;
        }

        Font Font
        {
            get;
        }
        Object Formula
        {
            get;

        }

        Object FormulaR1C1
        {
            get;
        }

        String get_Address(Object rowAbsolute, Object columnAbsolute, XlReferenceStyle referenceStyle, Object external, Object relativeTo);

        Object get_Item(int row, int column);

        Object get_Value(Object rangeValueDataType);

        Object HasArray
        {
            get;
        }

        Object HorizontalAlignment
        {
            set;
        }

        Range MergeArea
        {
            get;
        }

        Object MergeCells
        {
            get;
        }


        Object NavigateArrow(Object towardPrecedent, Object arrowNumber, Object linkNumber);


        Object NumberFormat
        {
            set;

        }

        int Row
        {
            get;

        }

        Object RowHeight
        {
            set;
        }

        Range Rows
        {
            get;
        }

        void ShowDependents(Object remove);

        /// <summary>
        /// Value2 is the one value member here that can be both read and written; get_Value and
        /// Formula only read.
        /// </summary>
        Object Value2
        {
            get;
            set;
        }

        Object VerticalAlignment
        {
            set;
        }

        /// <summary>
        /// SpecialCells picks cells by a typed XlCellType, while val stays Object.
        /// </summary>
        Range SpecialCells(XlCellType type, Object val);

        Application Application
        {
            get;
        }

        Object Insert(Object shift, Object copyOrigin);

        Object Delete(Object shift);

        Interior Interior
        {
            get;
        }

        Comment AddComment(Object text);

        Comment Comment
        {
            get;
        }

        Object Hidden
        {
            get;
            set;
        }

        Characters get_Characters(Object start, Object length);

    }
}

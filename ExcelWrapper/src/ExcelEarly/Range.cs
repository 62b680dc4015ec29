using System;
using System.Reflection;

namespace ExcelEarly
{
    /// <summary>
    /// Wraps an Excel Range object.
    /// </summary>
    /// 
    /// Represents a cell, a row, a column, a selection of cells containing one 
    /// or more contiguous blocks of cells, or a 3D range.
    public class Range : ExcelWrapperInterfaces.Range
    {
        private object range;
        private Type rangeType;

        public Range(object range)
        {
            this.range = range;
            rangeType = range.GetType();
        }
        #region Public Accessor
        /// <summary>
        /// Returns a multiple-area selection.
        /// </summary>
        public ExcelWrapperInterfaces.Areas Areas
        {
            get
            {
                object areas = rangeType.InvokeMember("Areas", BindingFlags.GetProperty, null, range, null);

                if (areas != null)
                {
                    return new ExcelEarly.Areas(areas);
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the column number of the first area in the range.
        /// </summary>
        public int Column
        {
            get
            {
                object col = rangeType.InvokeMember("Column", BindingFlags.GetProperty, null, range, null);
                return (int)col;
            }
        }

        /// <summary>
        /// Returns a Range object that represents the columns in the specified range.
        /// 
        /// Examples:
        /// This example copies range two columns for each column in range one.
        ///    r1.Columns.Copy(r2.Columns(1))
        /// </summary>
        public ExcelWrapperInterfaces.Range Columns
        {
            get
            {
                object columns = rangeType.InvokeMember("Columns", BindingFlags.GetProperty, null, range, null);

                if (columns  != null)
                {
                    return new ExcelEarly.Range(columns);
                }

                return null;
            }
        }

        /// <summary>
        /// Returns a count of the number of objects in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                object count = rangeType.InvokeMember("Count", BindingFlags.GetProperty, null, range, null);
                return (int)count;
            }
        }

        /// <summary>
        /// Returns a Range object that represents the array that the cell belongs to.
        /// </summary>
        public ExcelWrapperInterfaces.Range CurrentArray
        {
            get
            {
                object currArray = rangeType.InvokeMember("CurrentArray", BindingFlags.GetProperty, null, range, null);

                if (currArray != null)
                {
                    return new ExcelEarly.Range(currArray);
                }

                return null;
            }
        }

        /// <summary>
        /// Returns a Range object that represents the entire row (or rows) in the specified
        /// range, including any cells outside the specified range. For example, If
        /// Range("B2") is HOW and Range("AC4") is NOW, then the expression
        /// Range("B2:AC4").EntireRow.Address is equal to $2:$4
        /// </summary>
        public ExcelWrapperInterfaces.Range EntireRow
        {
            get
            {
                object entRow = rangeType.InvokeMember("EntireRow", BindingFlags.GetProperty, null, range, null);

                if (entRow != null)
                {
                    return new ExcelEarly.Range(entRow);
                }

                return null;
            }
        }

        /// <summary>
        /// Returns a Range object that represents the entire column (or columns) in the
        /// specified range, including any cells outside the specified range. For example, 
        /// if Range("B2") is HOW and Range("AC4") is NOW,
        /// then the expression Range("B2:AC4").EntireColumn.Address is equal to $B:$AC 
        /// </summary>
        public ExcelWrapperInterfaces.Range EntireColumn
        {
            get
            {
                object entCol = rangeType.InvokeMember("EntireColumn", BindingFlags.GetProperty, null, range, null);

                if (entCol != null)
                {
                    return new ExcelEarly.Range(entCol);
                }

                return null;
            }
        }

        /// <summary>
        /// Sets column width.
        /// </summary>
        public int ColumnWidth
        {
            set
            {
                rangeType.InvokeMember("ColumnWidth", BindingFlags.SetProperty, null, range, new object[] { value });
            }
        }

        /// <summary>
        /// Returns a Font object
        /// </summary>
        public ExcelWrapperInterfaces.Font Font
        {
            get
            {
                object font = rangeType.InvokeMember("Font", BindingFlags.GetProperty, null, range, null);

                if (font != null)
                {
                    return new ExcelEarly.Font(font);
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the formula for the object.
        /// </summary>
        public object Formula
        {
            get
            {
                return rangeType.InvokeMember("Formula", BindingFlags.GetProperty, null, range, null);
            }
        }

        /// <summary>
        /// Returns the formula for the object in R1C1 notation. 
        /// </summary>
        public object FormulaR1C1
        {
            get
            {
                return rangeType.InvokeMember("FormulaR1C1", BindingFlags.GetProperty, null, range, null);
            }
        }
        #endregion // Public Accessor

        #region Public Methods
        /// <summary>
        /// Returns the range reference.
        /// </summary>
        /// <param name="rowAbsolute">true to return the row part of the address as an absolute reference; false for a relative reference.</param>
        /// <param name="columnAbsolute">true to return the column part of the address as an absolute reference; false for a relative reference.</param>
        /// <param name="referenceStyle">The reference style. Can be one of the ExcelWrapperInterfaces::XlReferenceStyle constants.</param>
        /// <param name="external">true to return the workbook name and sheet name in an external reference.</param>
        /// <param name="relativeTo">The starting column containing the range for a relative reference. If missing,
        /// you must specify a starting column for a relative reference.</param>
        /// <returns>A string value representing the entire selection's address.</returns>
        public string get_Address(object rowAbsolute, object columnAbsolute, ExcelWrapperInterfaces.XlReferenceStyle referenceStyle, object external, object relativeTo)
        {
            object address = rangeType.InvokeMember("Address", 
                                        BindingFlags.GetProperty, 
                                        null, 
                                        range, 
                                        new object[] 
                                            { 
                                                rowAbsolute, 
                                                columnAbsolute, 
                                                referenceStyle, 
                                                external, 
                                                relativeTo
                                            });
            return (string)address;
        }

        /// <summary>
        /// Returns a Range object that represents a cell or a range of cells wihin the
        /// total range. (Cells are returned as a one-by-one range.) The cell or
        /// range of cells is identified by the specified row and column offsets. All
        /// column and row offsets are relative to the origin of the parent range.
        /// </summary>
        /// <param name="row">The row offset.</param>
        /// <param name="column">The column offset.</param>
        public object get_Item(int row, int column)
        {
            object rng = rangeType.InvokeMember("Item", BindingFlags.GetProperty, null, range, new object[] { row, column });

            if (rng != null)
            {
                return new ExcelEarly.Range(rng);
            }

            return null;
        }

        /// <summary>
        /// Returns the value of the specified cell or cell range.
        /// </summary>
        /// <param name="rangeValueDataType">All data values are accepted.
        /// 
        /// Notes: Only used for Excel 2002 and later.</param>
        /// <returns>The value of the Range.  Data type is dependent on the contents of the cell.</returns>
        public object get_Value(object rangeValueDataType)
        {
            ExcelWrapperInterfaces.Application app = Application;
            int excelMajorVersion = ExcelWrapper.Utility.GetExcelMajorVersion(app);
            object value = null;

            if (excelMajorVersion < ExcelWrapper.Constants.EXCEL_2002_MAJOR_VERSION) // Excel 2000 and earlier; use Value2 property
            {
                value = Value2;
            }
            else // Excel 2002 or later; optional parameter exists
            {
                try
                {
                    value = rangeType.InvokeMember("Value",
                                             BindingFlags.GetProperty,
                                             null,
                                             range,
                                             new object[] { rangeValueDataType });
                }
                catch (TargetInvocationException)
                {
                    // Fall back to Value2 if the call with the optional parameter fails.
                    value = Value2;
                }
            }

            return value;
        }

        /// <summary>
        ///  Sets the value of the specified cell or cell range.
        /// </summary>
        /// <param name="rangeValueDataType">Only used for Excel 2002 and later.
        /// </param>
        /// <param name="val">The value to set.  Data type can be any data type supported by Excel.</param>
        public void set_Value(object rangeValueDataType, object val)
        {
            ExcelWrapperInterfaces.Application app = Application;
            int excelMajorVersion = ExcelWrapper.Utility.GetExcelMajorVersion(app);

            if (excelMajorVersion < ExcelWrapper.Constants.EXCEL_2002_MAJOR_VERSION) // Excel 2000 and earlier; use Value2 property
            {
                Value2 = val;
            }
            else // Excel 2002 or later; optional parameter exists
            {
                try
                {
                    rangeType.InvokeMember("Value",
                                           BindingFlags.SetProperty,
                                           null,
                                           range,
                                           new object[] { rangeValueDataType, val });
                }
                catch (TargetInvocationException)
                {
                    // Fall back to Value2 if the call with the optional parameter fails.
                    Value2 = val;
                }
            }
        }

        #endregion // Public Methods


        #region Public Properties
        /// <summary>
        /// Returns True if a cell is an element in an array.
        /// </summary>
        public object HasArray
        {
            get
            {
                return rangeType.InvokeMember("HasArray", BindingFlags.GetProperty, null, range, null);
            }
        }

        /// <summary>
        /// Sets the horizontal alignment for the object.
        /// </summary>
        public object HorizontalAlignment
        {
            set
            {
                rangeType.InvokeMember("HorizontalAlignment", BindingFlags.SetProperty, null, range, new object[] {value});
            }
        }

        /// <summary>
        /// Returns a Range object that represents the merged range containing the specified cell.
        /// </summary>
        public ExcelWrapperInterfaces.Range MergeArea
        {
            get
            {
                object val = rangeType.InvokeMember("MergeArea", BindingFlags.GetProperty, null, range, null);

                if (val != null)
                {
                    return new ExcelEarly.Range(val);
                }

                return null;
            }
        }

        /// <summary>
        /// true if the cell is part of a merged range.  Read-only Variant.
        /// </summary>
        public object MergeCells
        {
            get
            {
                return rangeType.InvokeMember("MergeCells", BindingFlags.GetProperty, null, range, null);
            }
        }

        /// <summary>
        /// Displays or removes arrows that indicate the relationship between 
        /// the active cell and its dependent cells (cells containing formulas that refer
        /// to the active cell). When one arrow is displayed, it points to dependent
        /// cells on the same worksheet. When more than one arrow is displayed,
        /// the arrows point to cells containing formulas that refer to the active
        /// cell on the laternate worksheet.
        /// </summary>
        /// <param name="towardPrecedent">true to display arrows toward identified precedent cells or cells with formulas
        /// that refer to the active cell.  false to display arrows toward dependent cells.  If this
        /// argument is omitted, Microsoft Excel displays arrows (or additional arrows)
        /// toward dependent cells.</param>
        /// <param name="arrowNumber">The number of times that this method has been used in Microsoft
        /// Excel for Windows to display arrows toward dependent cells.</param>
        /// <param name="linkNumber">The number of arrows that have been set up for the laternate arrows.
        /// If you display arrows going in only one direction, this argument must equal 1.</param>
        /// <returns></returns>
        public object NavigateArrow(object towardPrecedent, object arrowNumber, object linkNumber)
        {
            object val = rangeType.InvokeMember("NavigateArrow",
                                       BindingFlags.InvokeMethod,
                                       null,
                                               range,
                                       new object[] { towardPrecedent, arrowNumber, linkNumber });

            if (val != null)
            {
                return new ExcelEarly.Range(val);
            }

            return null;
        }

        /// <summary>
        /// Sets the format code for the object. The format code is in the same
        /// form as the Format Code box in the Format Cells dialog box.
        /// </summary>
        /// 
        /// Notes:
        /// To format a cell value that is a number, Excel and Visual Basic represent
        /// dates as serial values. Each serial value corresponds to a different
        /// date, starting January 1, 1900. For example, 1 represents January
        /// 1, 1900 and 2 represents January 2, 1900. To write a formula that includes
        /// date calculations, such as getting the difference between two dates, you
        /// represent the dates as serial values. The function DateSerial (Visual
        /// Basic) returns a serial value for the date specified.
        public object NumberFormat
        {
            set
            {
                rangeType.InvokeMember("NumberFormat", BindingFlags.SetProperty, null, range, new object[] { value });
            }
        }

        /// <summary>
        /// Returns the number of the first row of the first area in the range.
        /// </summary>
        public int Row
        {
            get
            {
                object row = rangeType.InvokeMember("Row", BindingFlags.GetProperty, null, range, null);
                return (int)row;
            }
        }

        /// <summary>
        /// Sets row height.
        /// </summary>
        public object RowHeight
        {
            set
            {
                rangeType.InvokeMember("RowHeight", BindingFlags.SetProperty, null, range, new object[] { value });
            }
        }

        /// <summary>
        /// Returns a Range object that represents the rows in the specified range.
        /// </summary>
        public ExcelWrapperInterfaces.Range Rows
        {
            get
            {
                object rows = rangeType.InvokeMember("Rows", BindingFlags.GetProperty, null, range, null);

                if (rows != null)
                {
                    return new ExcelEarly.Range(rows);
                }

                return null;
            }
        }

        /// <summary>
        /// Draws the dependents arrows on the active sheet, or removes the dependent arrows.
        /// </summary>
        /// <param name="remove">Set to false to display dependent arrows.  Set to true to remove dependent arrows.
        /// Default value is false.</param>
        public void ShowDependents(object remove)
        {
            rangeType.InvokeMember("ShowDependents",
                                       BindingFlags.InvokeMethod | BindingFlags.IgnoreReturn,
                                       null,
                                       range,
                                       new object[] { remove });
        }

        /// <summary>
        /// Returns or sets the value of a single cell or a set of cells.  Value2 is
        /// a Microsoft Excel 9 property, and has no affect on prior Excel version COM objects.
        /// Property Get syntax: object.Value2
        /// Property Let syntax: object.Value2 = value
        /// </summary>
        public object Value2
        {
            get
            {
                return rangeType.InvokeMember("Value2", BindingFlags.GetProperty, null, range, null);
            }
            set
            {
                rangeType.InvokeMember("Value2", BindingFlags.PutDispProperty, null, range, new object[] { value });
            }
        }

        /// <summary>
        /// Sets the vertical alignment for the object.
        /// </summary>
        public object VerticalAlignment
        {
            set
            {
                rangeType.InvokeMember("VerticalAlignment", BindingFlags.SetProperty, null, range, new object[] { value });
            }
        }

        /// <summary>
        /// Returns a Range object that represents all the cells that match the specified type and value.
        /// </summary>
        /// <param name="type">The cells to include in the returned range. Can be one of the following
        /// XlCellType constants: xlCellTypeAllFormatConditions, xlCellTypeAllValidation,
        /// xlCellTypeBlanks, xlCellTypeComments, xlCellTypeConstants, xlCellTypeFormulas,
        /// xlCellTypeLastCell, xlCellTypeSameFormatConditions, xlCellTypeSameValidation,
        /// xlCellTypeVisible</param>
        /// <param name="val">If Type is xlCellTypeConstants or xlCellTypeFormulas, this argument controls the type
        /// of cells to be included in the result. To include more than one type of cell in the result (for
        /// example, cells containing either numbers or text), add the appropriate values. Can be one or
        /// more of the following ExcelWrapperInterfaces.XlSpecialCellsValue constants: xlErrors, xlLogical, xlNumbers, xlTextValues.
        /// </param>
        /// <returns>An ExcelEarly.Range object that represents the cells that match the condition.</returns>
        public ExcelWrapperInterfaces.Range SpecialCells(ExcelWrapperInterfaces.XlCellType type, object val)
        {
            object rng = null;

            // Rethrow the underlying Excel error instead of the reflection wrapper.
            try
            {
                rng = rangeType.InvokeMember("SpecialCells", BindingFlags.InvokeMethod, null, range, new object[] { type, val });
            }
            catch(TargetInvocationException ex) 
            {
                throw ex.GetBaseException();
            }

            if (rng != null)
            {
                return new ExcelEarly.Range(rng);
            }

            return null;
        }

        /// <summary>
        /// Returns an Application object that represents the creator of the specified object.
        /// </summary>
        public ExcelWrapperInterfaces.Application Application
        {
            get
            {
                object app = rangeType.InvokeMember("Application", BindingFlags.GetProperty, null, range, null);

                if (app != null)
                {
                    return new ExcelEarly.Application(app);
                }

                return null;
            }
        }

        /// <summary>
        /// Inserts a cell or a range of cells into the worksheet or macro sheet and
        /// shifts other cells away to make space.
        /// </summary>
        /// <param name="shift">The direction in which to shift other cells to make space. If Copy Origin
        /// is xlEntireRow or xlEntireColumn, this argument is ignored. One of the
        /// following ExcelWrapperInterfaces.XlInsertShiftDirection constants: xlShiftDown, xlShiftToRight.</param>
        /// <param name="copyOrigin">[Not supported in Excel 97 and 2000] Specifies the way cell formatting is specified
        /// for the new cells. One of the following ExcelWrapperInterfaces.XlInsertFormatOrigin constants: xlFormatFromLeftOrAbove,
        /// xlFormatFromRightOrBelow.</param>
        /// <returns>The new cells.</returns>
        public object Insert(object shift, object copyOrigin)
        {
            object ret = null;

            // this call is different for 97/2000
            ExcelWrapperInterfaces.Application app = Application;
            int excelMajorVersion = ExcelWrapper.Utility.GetExcelMajorVersion(app);

            if (excelMajorVersion == ExcelWrapper.Constants.EXCEL_97_MAJOR_VERSION) // Excel 97.  Doesn't have FormatOrigin
            {
                rangeType.InvokeMember("Insert",
                                       BindingFlags.InvokeMethod,
                                       null,
                                       range,
                                       new object[] { shift });
            }
            else if (excelMajorVersion == ExcelWrapper.Constants.EXCEL_2000_MAJOR_VERSION) // Excel 2000. Doesn't have FormatOrigin
            {
                ret = rangeType.InvokeMember("Insert",
                                             BindingFlags.InvokeMethod,
                                             null,
                                             range,
                                             new object[] { shift });
            }
            else
            {
                ret = rangeType.InvokeMember("Insert",
                                             BindingFlags.InvokeMethod,
                                             null,
                                             range,
                                             new object[] { shift, copyOrigin });
            }

            return ret;
        }

        /// <summary>
        /// Deletes the cell or range
        /// </summary>
        /// <param name="shift">The direction in which to shift other cells to make space. Can be one of the
        /// following XlDeleteShiftDirection constants: xlShiftToLeft or xlShiftUp. If the 
        /// shift argument is ommitted, Excel will choose a shift direction based on the shape of the
        /// deleted range.</param>
        /// <returns></returns>
        public object Delete(object shift)
        {
            object ret = null;

            // this call is different for 97/2000
            ExcelWrapperInterfaces.Application app = Application;
            int excelMajorVersion = ExcelWrapper.Utility.GetExcelMajorVersion(app);

            if (excelMajorVersion == ExcelWrapper.Constants.EXCEL_97_MAJOR_VERSION) // Excel 97.  The return value is not kept
            {
                rangeType.InvokeMember("Delete",
                                       BindingFlags.InvokeMethod,
                                       null,
                                       range,
                                       new object[] { shift });
            }
            else
            {
                ret = rangeType.InvokeMember("Delete",
                                             BindingFlags.InvokeMethod,
                                             null,
                                             range,
                                             new object[] { shift });
            }

            return ret;
        }

        /// <summary>
        /// Returns an ExcelEarly.Interior object that represents the interior of the range.
        ///
        /// Examples:
        /// This example colors cell Sheet1!B5 yellow.
        ///    Worksheets("Sheet1").Range("B5").Interior.ColorIndex = 6
        /// 
        ///</summary> 
        public ExcelWrapperInterfaces.Interior Interior
        {
            get
            {
                object interior = rangeType.InvokeMember("Interior", BindingFlags.GetProperty, null, range, null);

                if (interior != null)
                {
                    return new ExcelEarly.Interior(interior);
                }

                return null;
            }
        }

        /// <summary>
        /// Adds a comment to the cell 
        /// </summary>
        /// <param name="text">The text for the comment.</param>
        /// <returns></returns>
        public ExcelWrapperInterfaces.Comment AddComment(object text)
        {
            // For Excel 2000 and later, we could include a second "Text" argument (Author) to the comment.  We won't				
            // be supporting that, since we are doing everything with late binding so it doesn't add to the
            // interface, so we'll simply allow the default author.

            object com = rangeType.InvokeMember("AddComment",
                                                   BindingFlags.InvokeMethod,
                                                   null,
                                                   range,
                                                   new object[] { text });

            if (com != null)
            {
                return new ExcelEarly.Comment(com);
            }

            return null;
        }

        /// <summary>
        /// Returns a Comment object that represents the comment associated with the cell in the upper-left corner of the range.
        /// </summary>
        public ExcelWrapperInterfaces.Comment Comment
        {
            get
            {
                object com = rangeType.InvokeMember("Comment", BindingFlags.GetProperty, null, range, null);

                if (com != null)
                {
                    return new ExcelEarly.Comment(com);
                }

                return null;
            }
        }

        /// <summary>
        /// True if the object is hidden. Read/write.
        /// </summary>
        public object Hidden
        {
            get
            {
                return rangeType.InvokeMember("Hidden", BindingFlags.GetProperty, null, range, null);
            }
            set
            {
                rangeType.InvokeMember("Hidden", BindingFlags.SetProperty, null, range, new object[] { value });
            }
        }

        /// <summary>
        /// Returns a Characters object that represents a range of characters within the text of an object.
        /// </summary>
        /// <param name="start">The starting character position.  If omitted, the text beginning with the first
        /// character of the object is returned.</param>
        /// <param name="length">The number of characters to return. If omitted, the text from the beginning
        /// character to the end of the object is returned.</param>
        /// <returns>A Characters object.</returns>
        public ExcelWrapperInterfaces.Characters get_Characters(object start, object length)
        {
            object chars = rangeType.InvokeMember("Characters", BindingFlags.GetProperty, null, range, new object[] { start, length });

            if (chars != null)
            {
                return new ExcelEarly.Characters(chars);
            }

            return null;
        }

                #endregion // Public Properties
    }
}

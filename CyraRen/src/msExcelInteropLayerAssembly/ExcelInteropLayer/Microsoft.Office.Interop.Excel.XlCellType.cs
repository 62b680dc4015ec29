namespace Microsoft.Office.Interop.Excel
{
    public enum XlCellType
    {
        xlCellTypeLastCell = 11,
        xlCellTypeBlanks = 4,
        xlCellTypeConstants = 2,
        xlCellTypeFormulas = -4123
    }
}

/*
 * Sheet kinds, each tied to a fixed numeric value.
 */
namespace ExcelWrapperInterfaces
{
    public enum XlSheetType
    {
        xlChart = -4109,
        xlDialogSheet = -4116,
        xlExcel4IntlMacroSheet = 4,
        xlExcel4MacroSheet = 3,
        xlWorksheet = -4167
    }
}

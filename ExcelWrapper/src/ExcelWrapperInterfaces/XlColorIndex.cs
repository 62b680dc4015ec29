/*
 * Two special colour index values, automatic and none, as fixed numbers.
 */
namespace ExcelWrapperInterfaces
{
    public enum XlColorIndex
    {
        xlColorIndexAutomatic = -4105,
        xlColorIndexNone = -4142
    }

}

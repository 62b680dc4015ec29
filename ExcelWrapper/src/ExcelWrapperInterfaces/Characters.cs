/*
 * Wrapper for a run of characters in a cell, exposing its text, its font and its length.
 */
namespace ExcelWrapperInterfaces
{
    public interface Characters
    {

        string Text
        {
            set;
            get;
        }
        Font Font
        {
            get;

        }

        int Count
        {
            get;
        }
    }
}

using System;
using System.Text;

/// <summary>
/// Static class holding methods to perform algorithmic numeral calculations between array of characters
/// of any numeral systems.
/// </summary>
internal class DigitAlphabet
{
    /// <summary>
    /// The minimum numeral order required to be used with the algorithms of this class.
    /// Minimum value is 2.
    /// </summary>
    public const int MinBase = 2;

    /// <summary>
    /// The maximum numeral order required to be used with the algorithms of this class.
    /// Maximum value is 62.
    /// </summary>
    public const int MaxBase = 62;

    private static char[] ZERO_ARRAY = { '0' };

    private const int INITIAL = 0;

    private const int MAXIMUM_VALUE = 61;

    private static string NUMBER_ARRAY = ResourceStrings.GetString(106264);

    private static string CHARACTER_ARRAY_1 = ResourceStrings.GetString(106253);

    private static string CHARACTER_ARRAY_2 = ResourceStrings.GetString(106274);

    /// <summary>
    /// Method for padding the given numeral with leading zeros up to the given length.
    /// </summary>
    /// <param name="Length">The total length of the padded numeral.</param>
    /// <param name="Numeral">The original numeral to be padded.</param>
    /// <returns>The numeral padded with leading zeros.</returns>
    public static string PadLeftTo(int Length, string Numeral)
    {
        return Numeral.PadLeft(Length, '0');
    }

    /// <summary>
    /// Method for trimming the numeral of any leading zero.
    /// </summary>
    /// <param name="NumeralValue">The numeral to be trimmed its leading zero.</param>
    /// <returns>The new numeral with leading zero removed.</returns>
    public static string TrimLeadingZeros(string NumeralValue)
    {
        return NumeralValue.TrimStart(ZERO_ARRAY);
    }

    /// <summary>
    /// Method for validating the numeral required to be trimmed its leading zero.
    /// Instead of return an empty string, this empty string will be replaced with '0'.
    /// </summary>
    /// <param name="NumeralValue">The numeral to be validated.</param>
    /// <returns>The numeral with leading zero validated.</returns>
    public static string EmptyAsZero(string NumeralValue)
    {
        if (NumeralValue.Length == INITIAL)
            return ResourceStrings.GetString(106492);
        else
            return NumeralValue;
    }

    /// <summary>
    /// Method for comparing a pair of numerals.
    /// </summary>
    /// <param name="Numeral1">The first numeral to be compared.</param>
    /// <param name="Numeral2">The second numeral to be compared.</param>
    /// <returns>1 if <paramref name="Numeral1"/> is greater than <paramref name="Numeral2"/>, 0 if both are equal, and -1 if <paramref name="Numeral1"/> is less than <paramref name="Numeral2"/>.</returns>
    public static int CompareNumeric(string Numeral1, string Numeral2)
    {
        Numeral1 = TrimLeadingZeros(Numeral1);
        Numeral2 = TrimLeadingZeros(Numeral2);

        int FirstLength = Numeral1.Length;
        int SecondLength = Numeral2.Length;

        if (FirstLength > SecondLength)
            return 1;
        else if (FirstLength < SecondLength)
            return -1;
        else
        {
            int Result = 0;

            for (int Counter = INITIAL; Counter < FirstLength; Counter++)
            {
                int Number1, Number2;

                char C = Numeral1[Counter];

                Number1 = CharToDigit(C);
                Number2 = CharToDigit(Numeral2[Counter]);

                if (Number1 > Number2)
                {
                    Result = (1);
                    break;
                }
                else if (Number1 < Number2)
                {
                    Result = (-1);
                    break;
                }
            }

            return Result;
        }
    }

    /// <summary>
    /// Method for return the corresponding character of a decimal number of the numeral.
    /// </summary>
    /// <param name="Char">The decimal number to be converted into its corresponding character in numeral.</param>
    /// <returns>The corresponding character of the decimal number.</returns>
    public static char DigitToChar(int Char)
    {
        if (Char < INITIAL || Char > MAXIMUM_VALUE)
            throw new ConversionException(ResourceStrings.GetString(106490));

        if (Char >= 0 && Char <= 9)
            return NUMBER_ARRAY[Char];
        else if (Char >= 10 && Char <= 35)
            return CHARACTER_ARRAY_1[Char - 10];
        else
            return CHARACTER_ARRAY_2[Char - 36];
    }

    /// <summary>
    /// Method for return the decimal number of a character of the numeral.
    /// </summary>
    /// <param name="Char">The character to be converted into its corresponding decimal number in numeral.</param>
    /// <returns>The corresponding number of the character.</returns>
    public static int CharToDigit(char Char)
    {
        for (int Counter = INITIAL; Counter < 10; Counter++)
        {
            if (NUMBER_ARRAY[Counter] == Char)
                return Counter;
        }

        for (int Counter = INITIAL; Counter < 26; Counter++)
        {
            if (CHARACTER_ARRAY_1[Counter] == Char)
                return 10 + Counter;
        }

        for (int Counter = INITIAL; Counter < 26; Counter++)
        {
            if (CHARACTER_ARRAY_2[Counter] == Char)
                return Counter + 36;
        }

        throw new ConversionException(ResourceStrings.GetString(106473));
    }
}

using System;
using System.Text;

/// <summary>
/// Static class to convert numerals of extremely large integers into decimal numbers.
/// </summary>
class BaseConverter2
{
    /// <summary>
    /// Converts a numeral of the given numeral order into its decimal representation.
    /// </summary>
    /// <param name="Numeral">Numeral to convert.</param>
    /// <param name="NumeralOrder">Numeral order of <paramref name="Numeral"/>.</param>
    /// <returns>Decimal number for the numeral.</returns>
    public static string ToBase(string Numeral, int NumeralOrder)
    {
        if (NumeralOrder < DigitAlphabet.MinBase || NumeralOrder > DigitAlphabet.MaxBase)
            throw new ConversionException(ResourceStrings.GetString(106447));

        string Result = "";

        Numeral = DigitAlphabet.TrimLeadingZeros(Numeral);

        string Temp = ResourceStrings.GetString(106494);
        string NumeralOrderString = NumeralOrder.ToString();

        for (int Count = Numeral.Length - 1; Count >= 0; Count--)
        {
            char C = Numeral[Count];

            int CInt = DigitAlphabet.CharToDigit(C);

            string Product = DigitStringMultiplier.MultiplyDigitStrings(CInt.ToString(), Temp);

            Result = DigitStringAdder.AddDigitStrings(Result, Product);

            Temp = DigitStringMultiplier.MultiplyDigitStrings(Temp, NumeralOrderString);
        }

        return DigitAlphabet.TrimLeadingZeros(Result);
    }
}

using System;
using System.Text;

/// <summary>
/// Decimal digit-string arithmetic on non-negative integers of any length (an empty string is zero).
/// </summary>
internal static class DigitStringAdder
{
    public static string AddDigitStrings(string Numeral1, string Numeral2)
    {
        int Length = Math.Max(Numeral1.Length, Numeral2.Length);
        Numeral1 = DigitAlphabet.PadLeftTo(Length, Numeral1);
        Numeral2 = DigitAlphabet.PadLeftTo(Length, Numeral2);
        StringBuilder Result = new StringBuilder();
        int Carry = 0;
        for (int Counter = Length - 1; Counter >= 0; Counter--)
        {
            int Sum = (Numeral1[Counter] - '0') + (Numeral2[Counter] - '0') + Carry;
            Result.Insert(0, (char)('0' + Sum % 10));
            Carry = Sum / 10;
        }
        if (Carry > 0)
            Result.Insert(0, (char)('0' + Carry));
        return DigitAlphabet.EmptyAsZero(DigitAlphabet.TrimLeadingZeros(Result.ToString()));
    }
}

internal static class DigitStringSubtractor
{
    /// <summary>Numeral1 - Numeral2; a negative difference is "0".</summary>
    public static string SubtractDigitStrings(string Numeral1, string Numeral2)
    {
        if (DigitAlphabet.CompareNumeric(Numeral1, Numeral2) <= 0)
            return "0";
        int Length = Math.Max(Numeral1.Length, Numeral2.Length);
        Numeral1 = DigitAlphabet.PadLeftTo(Length, Numeral1);
        Numeral2 = DigitAlphabet.PadLeftTo(Length, Numeral2);
        StringBuilder Result = new StringBuilder();
        int Borrow = 0;
        for (int Counter = Length - 1; Counter >= 0; Counter--)
        {
            int Difference = (Numeral1[Counter] - '0') - (Numeral2[Counter] - '0') - Borrow;
            Borrow = Difference < 0 ? 1 : 0;
            Result.Insert(0, (char)('0' + Difference + Borrow * 10));
        }
        return DigitAlphabet.EmptyAsZero(DigitAlphabet.TrimLeadingZeros(Result.ToString()));
    }
}

internal static class DigitStringMultiplier
{
    public static string MultiplyDigitStrings(string Numeral1, string Numeral2)
    {
        int[] Digits = new int[Numeral1.Length + Numeral2.Length + 1];
        for (int First = Numeral1.Length - 1; First >= 0; First--)
        {
            for (int Second = Numeral2.Length - 1; Second >= 0; Second--)
            {
                int Position = (Numeral1.Length - 1 - First) + (Numeral2.Length - 1 - Second);
                Digits[Position] += (Numeral1[First] - '0') * (Numeral2[Second] - '0');
                Digits[Position + 1] += Digits[Position] / 10;
                Digits[Position] %= 10;
            }
        }
        StringBuilder Result = new StringBuilder();
        for (int Counter = Digits.Length - 1; Counter >= 0; Counter--)
            Result.Append((char)('0' + Digits[Counter]));
        return DigitAlphabet.EmptyAsZero(DigitAlphabet.TrimLeadingZeros(Result.ToString()));
    }
}

internal static class DigitDivider
{
    /// <summary>Long division: returns the quotient, the remainder through <paramref name="Remainder"/>.</summary>
    public static string DivideDigitStrings(string Dividend, string Divisor, out string Remainder)
    {
        if (DigitAlphabet.TrimLeadingZeros(Divisor).Length == 0)
            throw new DivideByZeroException();
        StringBuilder Quotient = new StringBuilder();
        string Current = "";
        foreach (char C in Dividend)
        {
            Current = DigitAlphabet.TrimLeadingZeros(Current + C);
            int Digit = 0;
            while (DigitAlphabet.CompareNumeric(Current, Divisor) >= 0)
            {
                Current = DigitAlphabet.TrimLeadingZeros(DigitStringSubtractor.SubtractDigitStrings(Current, Divisor));
                Digit++;
            }
            Quotient.Append((char)('0' + Digit));
        }
        Remainder = DigitAlphabet.EmptyAsZero(Current);
        return DigitAlphabet.EmptyAsZero(DigitAlphabet.TrimLeadingZeros(Quotient.ToString()));
    }
}

/// <summary>
/// Converts a decimal numeral into a numeral of another order (BaseConverter2 converts the other way).
/// </summary>
internal static class BaseEncoder
{
    public static string ToBase(string Decimal, int NumeralOrder)
    {
        if (NumeralOrder < DigitAlphabet.MinBase || NumeralOrder > DigitAlphabet.MaxBase)
            throw new ConversionException(ResourceStrings.GetString(106447));
        string Order = NumeralOrder.ToString();
        string Rest = DigitAlphabet.EmptyAsZero(DigitAlphabet.TrimLeadingZeros(Decimal));
        StringBuilder Result = new StringBuilder();
        while (Rest != "0")
        {
            string Remainder;
            Rest = DigitDivider.DivideDigitStrings(Rest, Order, out Remainder);
            Result.Insert(0, DigitAlphabet.DigitToChar(int.Parse(Remainder)));
        }
        return DigitAlphabet.EmptyAsZero(Result.ToString());
    }
}

/// <summary>
/// Converts a numeral between any two numeral orders through its decimal value.
/// </summary>
internal static class BaseConverter
{
    public static string ConvertBase(string Numeral, int FromOrder, int ToOrder)
    {
        string Decimal = FromOrder == 10 ? Numeral : DigitAlphabet.EmptyAsZero(BaseConverter2.ToBase(Numeral, FromOrder));
        return ToOrder == 10 ? DigitAlphabet.EmptyAsZero(DigitAlphabet.TrimLeadingZeros(Decimal)) : BaseEncoder.ToBase(Decimal, ToOrder);
    }
}

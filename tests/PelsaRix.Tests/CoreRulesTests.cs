using System.Numerics;
using Xunit;

namespace PelsaRix.Tests
{
    public class CoreRulesTests
    {
        [Theory]
        [InlineData("0", "0")]
        [InlineData("999", "1")]
        [InlineData("123456789012345678901234567890", "987654321")]
        public void DigitStringArithmeticAgreesWithBigInteger(string a, string b)
        {
            BigInteger x = BigInteger.Parse(a), y = BigInteger.Parse(b);
            Assert.Equal((x + y).ToString(), DigitStringAdder.AddDigitStrings(a, b));
            Assert.Equal((x * y).ToString(), DigitStringMultiplier.MultiplyDigitStrings(a, b));
            Assert.Equal((x - y).ToString(), DigitStringSubtractor.SubtractDigitStrings(a, b));
            if (!y.IsZero)
            {
                string remainder;
                Assert.Equal((x / y).ToString(), DigitDivider.DivideDigitStrings(a, b, out remainder));
                Assert.Equal((x % y).ToString(), remainder);
            }
        }

        [Fact]
        public void BaseConversionRoundTripsThroughEveryOrderTheLicenceUses()
        {
            Assert.Equal("5", DigitStringAdder.AddDigitStrings("", "5"));
            Assert.Equal("ZZ", BaseEncoder.ToBase("1295", 36));
            Assert.Equal("1295", BaseConverter2.ToBase("ZZ", 36));
            Assert.Equal("K3", BaseConverter.ConvertBase(BaseConverter.ConvertBase("K3", 36, 24), 24, 36));
            Assert.Equal("0", BaseConverter.ConvertBase("0", 10, 62));
            Assert.Equal(1, DigitAlphabet.CompareNumeric("1A", "19"));
            Assert.Equal(-1, DigitAlphabet.CompareNumeric("Zz", "zZ"));
        }
    }
}

/*
 * Static helpers that convert number strings between bases with left zero-padding, plus one
 * seven-character code built by digit-string arithmetic. Several converters pair with one that
 * uses the swapped bases.
 */
namespace JaldaRel {
	internal class LicenseCodec {
		private LicenseCodec() {
		}

		/// <summary>
		/// Scales by 100 before encoding, and ParseCents divides by 100, so 7 round-trips to 7.
		/// Inputs above 21,474,836 overflow int when scaled.
		/// </summary>
		public static string FormatCents(int i) {
			i *= 100;
			string s1 = i.ToString();
			string s2 = BaseEncoder.ToBase(s1, 61);
			s2 = s2.PadLeft(1, '0');
			return s2;
		}

		public static int ParseCents(string s) {
			string s1 = BaseConverter2.ToBase(s, 61);
			s1 = s1.PadLeft(1, '0');
			int i1 = int.Parse(s1);
			i1 /= 100;
			return i1;
		}

		public static string DecodeBlock(string s) {
			return BaseConverter.ConvertBase(s, 10, 62);
		}

		public static string NormalizeLength14(string s) {
			string s1 = BaseConverter.ConvertBase(s, 62, 10);
			s1 = s1.PadLeft(14, '0');
			return s1;
		}

		public static string DecodeBlockAlt(string s) {
			return BaseConverter.ConvertBase(s, 10, 62);
		}

		public static string NormalizeLength8(string s) {
			string s1 = BaseConverter.ConvertBase(s, 62, 10);
			s1 = s1.PadLeft(8, '0');
			return s1;
		}

		public static string NormalizeLength7(string s) {
			string s1 = BaseConverter.ConvertBase(s, 36, 24);
			s1 = s1.PadLeft(7, '0');
			return s1;
		}

		/// <summary>
		/// The padded value is split into all but its last three characters and those three. The
		/// first part times one constant, plus the transformed tail times another, is divided by a
		/// third constant. The remainder is then subtracted from the quotient, and the result is
		/// converted again and padded to at least seven characters.
		/// </summary>
		public static string ComputeCode7(string s) {
			string s1 = BaseConverter.ConvertBase(s, AppConstants.GetDefaultPadding(), AppConstants.GetDefaultRowHeight());
			s1 = s1.PadLeft(7, '0');
			int i1 = s1.Length;
			string s2 = s1.Substring(0, i1 - 3);
			string s3 = s1.Substring(i1 - 3, 3);
			string s4;
			string s5 = DigitDivider.DivideDigitStrings(DigitStringAdder.AddDigitStrings(DigitStringMultiplier.MultiplyDigitStrings(s2, AppConstants.GetFooterText()), DigitStringMultiplier.MultiplyDigitStrings(RunState.TransformDigits(s3), AppConstants.GetTitleText())), AppConstants.GetHeaderText(), out s4);
			s5 = DigitStringSubtractor.SubtractDigitStrings(s5, s4);
			string s6 = BaseConverter.ConvertBase(s5, AppConstants.GetDefaultRowHeight(), AppConstants.GetDefaultColumnWidth());
			s6 = s6.PadLeft(7, '0');
			return s6;
		}
	}
}

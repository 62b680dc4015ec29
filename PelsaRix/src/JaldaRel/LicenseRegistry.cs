/*
 * Checks and registers keys in the online format. ValidateKey reads a length digit and header from
 * the key, splits the rest into two equal parts and checks them arithmetically against a locally
 * computed check code. TryRegister asks a server about the key and confirms a positive reply with
 * a random challenge. On an unknown reply it may ask for proxy settings through RegistrationForm
 * and retry. Those settings stay in static fields until ClearSaved, so SubmitKey can reuse them
 * after a failed save.
 */
using System;
using System.Management;

namespace JaldaRel {
	internal class LicenseRegistry {
		private const int TimeoutMilliseconds = 30000;
		private const string TrueText = "true";
		private const string FalseText = "false";
		private const string MarkerText = "X";
		private const int HeaderLength = 3;
		private const int MinimumKeyLength = 7;
		private const int LengthBase = 18;
		private const int FirstPartBase = 17;
		private const int SecondPartBase = 15;
		private const string DefaultTimeoutText = "20";
		private const string VersionText = "1";
		private static LicenseRegistry instance = null;
		/// <summary>
		/// Filled by RegisterThroughProxy from the dialog, read by SubmitKey, and reset to null by
		/// ClearSaved.
		/// </summary>
		private static string savedUrl = null;
		private static string savedUserName = null;
		private static string savedPassword = null;
		private static string savedLicenseKey = null;

		public static LicenseRegistry GetInstance() {
			if(LicenseRegistry.instance == null) {
				LicenseRegistry.instance = new LicenseRegistry();
			}

			return LicenseRegistry.instance;
		}

		private LicenseRegistry() {
		}

		/// <summary>
		/// Matches, in seconds, the 30000 ms timeout passed to every fetch below.
		/// </summary>
		public static string GetTimeoutText() {
			return "30";
		}

		public void ClearSaved() {
			LicenseRegistry.savedUrl = null;
			LicenseRegistry.savedUserName = null;
			LicenseRegistry.savedPassword = null;
			LicenseRegistry.savedLicenseKey = null;
		}

		/// <summary>
		/// After trimming and upper-casing, the layout is a resource prefix, a base-18 length digit
		/// n at index 1, three base-18 header characters at indexes 2 to 4, then two parts of n
		/// characters each, so the length must be 5 + 2n. A length digit of 4 needs 13 characters,
		/// with the parts at 5 to 8 and 9 to 12. Any exception during parsing yields false.
		/// </summary>
		public static bool ValidateKey(string s) {
			bool bool1 = false;
			s = s.Trim().ToUpper();

			try {
				int i1 = s.Length;
				if(i1 < 7 || !s.StartsWith(ResourceStrings.GetString(27669))) {
					return false;
				}

				string s2 = s.Substring(1, 1);
				string s3 = s.Substring(2, 3);
				int i4 = LicenseRegistry.ParseLength(s2);
				string s5 = LicenseRegistry.DecodeHeader(s3);
				int i6 = 5 + i4 + i4;
				if(i1 != i6) {
					return false;
				}

				int i7 = 5;
				int i8 = i7 + i4;
				string s9 = s.Substring(i7, i4);
				string s10 = s.Substring(i8, i4);
				string s11 = LicenseRegistry.DecodeFirstPart(s9);
				string s12 = LicenseRegistry.DecodeSecondPart(s10);
				if(!LicenseRegistry.VerifyParts(s11, s5, s12)) {
					return false;
				}

				bool1 = true;
			} catch(Exception) {
			}

			return bool1;
		}

		/// <summary>
		/// Rejects the key when either CompareNumeric returns -1 against its resource threshold.
		/// Otherwise the second part is divided by the sum of the first part and the header, and
		/// the quotient plus the remainder goes to SessionInfo.Value before the check code is
		/// built. With parts 20 and 95 and header 10: 95 / 30 = 3 remainder 5, giving 8.
		/// </summary>
		private static bool VerifyParts(string s, string s1, string s2) {
			if(DigitAlphabet.CompareNumeric(s1, ResourceStrings.GetString(27667)) == -1) {
				return false;
			} else if(DigitAlphabet.CompareNumeric(s, ResourceStrings.GetString(27664)) == -1) {
				return false;
			} else {
				string s4 = DigitStringAdder.AddDigitStrings(s, s1);
				string s3 = null;
				string s5 = DigitDivider.DivideDigitStrings(s2, s4, out s3);
				s5 = DigitStringAdder.AddDigitStrings(s5, s3);
				SessionInfo.Value = s5;
				string s6 = AppHelpers.ComputeCheckCode(LicenseChecker.BuildIdentityBase());
				bool z1 = false;
				DateTime dateTime1;
				if(LicenseChecker.ValidateKey(s6, out z1, out dateTime1)) {
					RunState.MarkFlagX();
					return true;
				} else {
					return false;
				}
			}
		}

		/// <summary>
		/// The server's reply is not used.
		/// </summary>
		public void SubmitKey(string s) {
			s = s.Trim().ToUpper();
			string s1 = AppHelpers.FetchTextWithProxy(AppConstants.GetMenuText() + ResourceStrings.GetString(27678) + s, 30000, LicenseRegistry.savedUrl, LicenseRegistry.savedUserName, LicenseRegistry.savedPassword, LicenseRegistry.savedLicenseKey);
		}

		/// <summary>
		/// Each of the four numbers is drawn from 10 to 30 inclusive, and the reply must parse to
		/// AppHelpers.ComputeSequence of the same four. A null or non-numeric reply leaves -1.
		/// </summary>
		private bool VerifyServerChallenge() {
			Random random1 = new Random();
			int i1 = random1.Next(10, 31);
			int i2 = random1.Next(10, 31);
			int i3 = random1.Next(10, 31);
			int i4 = random1.Next(10, 31);
			string s1 = ResourceStrings.GetString(27672);
			object[] object1 = new object[4] {
				i1.ToString(),
				i2.ToString(),
				i3.ToString(),
				i4.ToString()
			};
			string s2 = string.Format(s1, object1);
			string s3 = AppHelpers.FetchTextFromUrl(AppConstants.GetTooltipText() + s2, 30000, null);
			if(s3 != null) {
				s3 = s3.Trim();
			}

			int i6 = -1;
			try {
				i6 = int.Parse(s3);
			} catch(Exception) {
			}

			return i6 == AppHelpers.ComputeSequence(i1, i2, i3, i4) ? true : false;
		}

		/// <summary>
		/// z reports an attempt that ended with no verdict. Matching ignores case, and a null reply
		/// matches neither resource answer, so it goes to the proxy prompt, where any answer but
		/// Yes sets z and returns false.
		/// </summary>
		public bool TryRegister(string s, out bool z) {
			this.ClearSaved();
			z = false;
			s = s.Trim().ToUpper();
			string s1 = ResourceStrings.GetString(27680) + s;
			string s2 = AppHelpers.FetchTextFromUrl(AppConstants.GetLinkText() + s1, 30000, null);
			if(s2 != null) {
				s2 = s2.Trim();
			}

			if(string.Compare(s2, ResourceStrings.GetString(27690), true) == 0) {
				if(!this.VerifyServerChallenge()) {
					return false;
				} else {
					RunState.MarkFlagY();
					return true;
				}
			} else if(string.Compare(s2, ResourceStrings.GetString(27733), true) == 0) {
				return false;
			} else {
				System.Windows.Forms.DialogResult dialogResult1 = AppHelpers.ShowFormDialog(MessageTemplates.BuildWelcomeText());
				if(dialogResult1 == System.Windows.Forms.DialogResult.Yes) {
					return this.RegisterThroughProxy(s, out z);
				} else {
					z = true;
					return false;
				}
			}
		}

		/// <summary>
		/// A cancelled dialog or an unrecognised reply sets z. The first resource reply succeeds
		/// and marks RunState; the second fails with z false. The form is disposed in finally on
		/// every path, after its trimmed fields have been copied.
		/// </summary>
		private bool RegisterThroughProxy(string s, out bool z) {
			z = false;
			RegistrationForm en1 = null;

			bool bool1;
			try {
				en1 = new RegistrationForm(RegistrationForm.DialogMode.Create);
				System.Windows.Forms.DialogResult dialogResult1 = en1.ShowDialog();
				if(dialogResult1 != System.Windows.Forms.DialogResult.OK) {
					z = true;
					bool1 = false;
					return bool1;
				}

				LicenseRegistry.savedUrl = en1.Url;
				LicenseRegistry.savedUserName = en1.UserName;
				LicenseRegistry.savedPassword = en1.Password;
				LicenseRegistry.savedLicenseKey = en1.LicenseKey;
				string s2 = ResourceStrings.GetString(27743) + s;
				string s3 = AppHelpers.FetchTextWithProxy(AppConstants.GetLinkText() + s2, 30000, LicenseRegistry.savedUrl, LicenseRegistry.savedUserName, LicenseRegistry.savedPassword, LicenseRegistry.savedLicenseKey);
				if(s3 != null) {
					s3 = s3.Trim();
				}

				if(string.Compare(s3, ResourceStrings.GetString(27737), true) == 0) {
					RunState.MarkFlagY();
					bool bool2 = true;
					return bool2;
				}

				if(string.Compare(s3, ResourceStrings.GetString(27716), true) == 0) {
					bool bool3 = false;
					return bool3;
				}

				z = true;
				bool bool4 = false;
				return bool4;
			} finally {
				if(en1 != null) {
					en1.Dispose();
				}
			}
		}

		private static int ParseLength(string s) {
			string s1 = BaseConverter.ConvertBase(s, 18, 10);
			return int.Parse(s1);
		}

		private static string DecodeHeader(string s) {
			return BaseConverter.ConvertBase(s, 18, 10);
		}

		private static string DecodeFirstPart(string s) {
			return BaseConverter.ConvertBase(s, 17, 10);
		}

		private static string DecodeSecondPart(string s) {
			return BaseConverter.ConvertBase(s, 15, 10);
		}
	}
}

using System;
using System.Collections.Generic;

/// <summary>
/// Specialized equality comparer that handles case sensitivity and white space.
/// </summary>
internal class FuzzyStringComparer : IEqualityComparer<string>
{
  /// <summary>
  /// Used to generate a hash value.
  /// </summary>
  private const ulong HighBitsMask = 0xF0000000;

  /// <summary>
  /// One of two values (4, 5) used to generate a hash value.
  /// </summary>
  private const int ShiftBits = 4;

  /// <summary>
  /// One of two values (24, 27) used to generate a hash value.
  /// </summary>
  private const int FoldShift = 24;

  /// <summary>
  /// Value indicating whether case is ignored.
  /// </summary>
  private bool ignoreCase;

  /// <summary>
  /// Value indicating white space handling.
  /// </summary>
  private WorkbookSession.EncodingKind whiteSpaceHandling;

  /// <summary>
  /// Value indicating whether typographic quotes and dashes compare as their plain forms.
  /// </summary>
  private bool normalizeQuotes;

  /// <summary>
  /// Constructor.
  /// </summary>
  /// <param name="ignoreCaseOption">
  /// Whether case is ignored.
  /// </param>
  /// <param name="whiteSpaceOption">
  /// Tell whether white space is ignored.
  /// </param>
  /// <param name="normalizeQuotesOption">
  /// Tell whether typographic quotes and dashes compare as their plain forms.
  /// </param>
  public FuzzyStringComparer(bool ignoreCaseOption, WorkbookSession.EncodingKind whiteSpaceOption, bool normalizeQuotesOption)
  {
    // Save values
    ignoreCase = ignoreCaseOption;
    whiteSpaceHandling = whiteSpaceOption;
    normalizeQuotes = normalizeQuotesOption;
  }

  /// <summary>
  /// Check the specified values for equality according to this specialized equality comparer.
  /// </summary>
  /// <param name="s1">
  /// First value.
  /// </param>
  /// <param name="s2">
  /// Second value.
  /// </param>
  /// <returns>
  /// True if the specified values are equal and false if they're not.
  /// </returns>
  public bool Equals(string s1, string s2) { return AppHelpers.CompareWithOptions(s1, s2, ignoreCase, whiteSpaceHandling, normalizeQuotes) == 0; }

  /// <summary>
  /// Return a 32-bit hash value.
  /// </summary>
  /// <param name="text">
  /// The string to be hashed.
  /// </param>
  /// <returns>
  /// A 32-bit hash value.
  /// </returns>
  public int GetHashCode(string text)
  {
    // Handle null values
    if (text == null) { return 0; }

    // Generate the hash key from specified string
    ulong mask = 0xF0000000;
    uint highBits = (uint)mask;
    uint hash = 0;
    uint top;
    int length = text.Length;
    for (int index = 0; index < length; index++)
    {
      // Save next character
      char character = text[index];

      // Skip white spaces
      if (!char.IsWhiteSpace(character))
      {
        // See whether character needs to be converted to upper case
        if (ignoreCase) { character = char.ToUpper(character); }

        // See whether character needs to be converted to the appropriate data replacement-free character
        if (normalizeQuotes) { character = AppHelpers.NormalizeQuoteChar(character); }

        hash = (hash << ShiftBits) + character;
        top = hash & highBits;
        if (top != 0) { hash ^= top >> FoldShift; }
        hash ^= top;
      }
    }

    return (int)hash;
  }
}

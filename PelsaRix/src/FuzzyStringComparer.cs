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
  /// Value indicating case sensitivity.
  /// </summary>
  private bool caseSensitivity;

  /// <summary>
  /// Value indicating white space handling.
  /// </summary>
  private WorkbookSession.EncodingKind whiteSpaceHandling;

  /// <summary>
  /// Value indicating whether Global comparisons must be equal.
  /// </summary>
  private bool compareGlobal;

  /// <summary>
  /// Constructor.
  /// </summary>
  /// <param name="caseOption">
  /// Case sensitivity.
  /// </param>
  /// <param name="whiteSpaceOption">
  /// Tell whether white space is ignored.
  /// </param>
  /// <param name="globalOption">
  /// Tell whether Global comparisons must be equal.
  /// </param>
  public FuzzyStringComparer(bool caseOption, WorkbookSession.EncodingKind whiteSpaceOption, bool globalOption)
  {
    // Save values
    caseSensitivity = caseOption;
    whiteSpaceHandling = whiteSpaceOption;
    compareGlobal = globalOption;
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
  public bool Equals(string s1, string s2) { return AppHelpers.CompareWithOptions(s1, s2, caseSensitivity, whiteSpaceHandling, compareGlobal) == 0; }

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
        if (caseSensitivity) { character = char.ToUpper(character); }

        // See whether character needs to be converted to the appropriate data replacement-free character
        if (compareGlobal) { character = AppHelpers.NormalizeQuoteChar(character); }

        hash = (hash << ShiftBits) + character;
        top = hash & highBits;
        if (top != 0) { hash ^= top >> FoldShift; }
        hash ^= top;
      }
    }

    return (int)hash;
  }
}

/// <summary>
/// Describes one line of text as inclusive offset ranges into shared character arrays: indent,
/// content, trailing part and line break, where -1 means the range is absent. Equality compares
/// only the content, using a cached hash and whitespace-aware character comparison. The object also
/// carries matching state that callers set: key, line index, kind, match index and marker, plus
/// Next and NextInBucket links for two separate token lists. AddCharacterChanges and AddWordChanges
/// split the content into nodes for a finer character-level or word-level comparison.
/// </summary>
internal sealed class TextToken : System.IComparable<TextToken>, System.IEquatable<TextToken>
{
  private int indentStart;
  private int indentEnd;
  private int contentStart;
  private int contentEnd;
  private int trailingStart;
  private int trailingEnd;
  private int breakStart;
  private int breakEnd;
  private int trimmedLength;
  private char[] compareText;
  private char[] displayText;
  private int hashCode;
  private bool hasHashCode;
  private TextToken next;
  private TextToken nextInBucket;
  private int lineIndex;
  private int key;
  private ChangeKind kind;
  private int matchIndex;
  private bool ignoreSpaces;
  private bool isMatched;
  private int wordCount;
  private bool hasHtmlSpecialChars;
  private TextSpan span;
  private bool isMarked;
  private int markerId;
  private int lineNumber;

  public TextToken(int indentStart, int indentEnd, int contentStart, int contentEnd, int trailingStart, int trailingEnd, int breakStart, int breakEnd, char[] compareText, char[] displayText, bool ignoreSpaces, int wordCount,
    bool hasHtmlSpecialChars, int lineNumber)
  {
    this.indentStart = indentStart;
    this.indentEnd = indentEnd;
    this.contentStart = contentStart;
    this.contentEnd = contentEnd;
    this.trailingStart = trailingStart;
    this.trailingEnd = trailingEnd;
    this.breakStart = breakStart;
    this.breakEnd = breakEnd;
    this.compareText = compareText;
    this.displayText = displayText;
    // The range is inclusive, so content from 3 to 7 gives a trimmed length of 5.
    if (contentStart != -1)
    {
      trimmedLength = contentEnd - contentStart + 1;
    }
    else
    {
      trimmedLength = 0;
    }

    lineIndex = -1;
    key = -1;
    kind = ChangeKind.Unmatched;
    matchIndex = -1;
    this.ignoreSpaces = ignoreSpaces;
    isMatched = false;
    this.wordCount = wordCount;
    this.hasHtmlSpecialChars = hasHtmlSpecialChars;
    hasHashCode = false;
    isMarked = false;
    markerId = -1;
    this.lineNumber = lineNumber;
  }

  public TextSpan Span
  {
    get { return span; }
    set { span = value; }
  }

  public bool HasHtmlSpecialChars
  {
    get { return hasHtmlSpecialChars; }
  }

  public int WordCount
  {
    get { return wordCount; }
  }

  public bool IsMatched
  {
    get { return isMatched; }
    set { isMatched = value; }
  }

  public ChangeKind Kind
  {
    get { return kind; }
    set { kind = value; }
  }

  public int MatchIndex
  {
    get { return matchIndex; }
    set { matchIndex = value; }
  }

  public int Key
  {
    get { return key; }
    set { key = value; }
  }

  public int MarkerId
  {
    get { return markerId; }
    set { markerId = value; }
  }

  public int LineNumber
  {
    get { return lineNumber; }
  }

  public TextToken Next
  {
    get { return next; }
    set { next = value; }
  }

  public TextToken NextInBucket
  {
    get { return nextInBucket; }
    set { nextInBucket = value; }
  }

  public int LineIndex
  {
    get { return lineIndex; }
    set { lineIndex = value; }
  }

  public int ContentStart
  {
    get { return contentStart; }
  }

  public int ContentEnd
  {
    get { return contentEnd; }
  }

  public int TrimmedLength
  {
    get { return trimmedLength; }
  }

  public int IndentStart
  {
    get { return indentStart; }
  }

  public int IndentEnd
  {
    get { return indentEnd; }
  }

  public int IndentLength
  {
    get
    {
      if (indentStart != -1)
      {
        // For example, an indent from 0 to 3 is 4 characters long.
        return indentEnd - indentStart + 1;
      }

      return 0;
    }
  }

  public int LineBreakCount
  {
    get
    {
      if (breakStart == -1)
      {
        return 0;
      }

      // Counts new lines only inside the break range of compareText.
      return AppUtilities.CountNewLines(compareText, breakStart, breakEnd - breakStart + 1);
    }
  }

  public bool IsMarked
  {
    get { return isMarked; }
    set { isMarked = value; }
  }

  /// <summary>
  /// Sets the cached hash so that GetHashCode returns it without computing anything. Equals rejects
  /// tokens whose hashes differ, so a value set here must agree for tokens that CompareTo treats as
  /// equal.
  /// </summary>
  public void SetHashCode(int value)
  {
    hashCode = value;
    hasHashCode = true;
  }

  /// <summary>
  /// Computes the hash once over the content range of compareText and caches it; a token with no
  /// content hashes to 0.
  /// </summary>
  public override int GetHashCode()
  {
    if (hasHashCode)
    {
      return hashCode;
    }

    if (contentStart != -1)
    {
      hashCode = RollingHash.ComputeHash(compareText, contentStart, contentEnd, ignoreSpaces);
    }
    else
    {
      hashCode = 0;
    }

    hasHashCode = true;
    return hashCode;
  }

  /// <summary>
  /// A token with no content sorts before any token with content, and two tokens with no content
  /// are equal.
  /// </summary>
  public int CompareTo(TextToken rhs)
  {
    if (trimmedLength > 0 && rhs.trimmedLength == 0)
    {
      return 1;
    }

    if (trimmedLength == 0 && rhs.trimmedLength > 0)
    {
      return -1;
    }

    if (trimmedLength == 0 && rhs.trimmedLength == 0)
    {
      return 0;
    }

    var remaining1 = trimmedLength;
    var remaining2 = rhs.trimmedLength;
    var text1 = compareText;
    var text2 = rhs.compareText;
    var index1 = contentStart;
    var index2 = rhs.contentStart;
    var previousWasSpace1 = false;
    var previousWasSpace2 = false;
    while (remaining1 > 0 || remaining2 > 0)
    {
      if (remaining1 > 0 && remaining2 == 0)
      {
        return 1;
      }

      if (remaining1 == 0 && remaining2 > 0)
      {
        return -1;
      }

      var c1 = text1[index1];
      var c2 = text2[index2];
      var isSpace1 = char.IsWhiteSpace(c1);
      var isSpace2 = char.IsWhiteSpace(c2);
      // The ignoreSpaces flag of this token decides the rule for both sides. With it set, only the
      // plain ' ' character is skipped, and other whitespace such as a tab is compared as it is.
      // Skipping advances one side alone, so "ab" and "a b" compare equal.
      if (ignoreSpaces)
      {
        if (c1 == ' ')
        {
          index1++;
          remaining1--;
          continue;
        }

        if (c2 == ' ')
        {
          index2++;
          remaining2--;
          continue;
        }
      }
      else
      {
        // Without ignoreSpaces, a whitespace run compares as a single ' '. For "a  b" against "a
        // b", the second space on the left is skipped because previousWasSpace1 is still true, and
        // the strings compare equal.
        if (isSpace1)
        {
          if (previousWasSpace1)
          {
            index1++;
            remaining1--;
            continue;
          }

          c1 = ' ';
        }

        if (isSpace2)
        {
          if (previousWasSpace2)
          {
            index2++;
            remaining2--;
            continue;
          }

          c2 = ' ';
        }
      }

      // This is an ordinal comparison of UTF-16 code units, independent of culture.
      var result = c1.CompareTo(c2);
      if (result != 0)
      {
        return result;
      }

      previousWasSpace1 = isSpace1;
      previousWasSpace2 = isSpace2;
      index1++;
      index2++;
      remaining1--;
      remaining2--;
    }

    return 0;
  }

  public bool Equals(TextToken rhs)
  {
    if (GetHashCode() != rhs.GetHashCode())
    {
      return false;
    }

    // Only tokens whose hashes already agree reach the full character comparison.
    return CompareTo(rhs) == 0;
  }

  public void AddCharacterChanges(ChainNodeList nodes)
  {
    if (contentStart == -1)
    {
      return;
    }

    var previousWasSpace = false;
    var spaceHash = ' '.GetHashCode();
    // Each non-whitespace character becomes one node hashed on its own value. A whitespace run
    // becomes a single ' ' node placed at the run's first index, so "a \t b" gives the nodes a,
    // space and b.
    for (int i = contentStart, end = contentEnd; i <= end; i++)
    {
      var c = compareText[i];
      var isSpace = char.IsWhiteSpace(c);
      if (!isSpace)
      {
        var span = nodes.AddNode(i, i, c.GetHashCode(), this);
        span.SetCharValue(c);
      }
      else if (!previousWasSpace)
      {
        var spaceSpan = nodes.AddNode(i, i, spaceHash, this);
        spaceSpan.SetCharValue(' ');
      }

      previousWasSpace = isSpace;
    }
  }

  public void AddWordChanges(ChainNodeList nodes)
  {
    if (contentStart == -1)
    {
      return;
    }

    var inWord = false;
    var wordStart = -1;
    var wordEnd = -1;
    var hash = new RollingHash();
    // Each maximal run of non-whitespace becomes one node spanning wordStart to wordEnd and
    // carrying the rolling hash of its characters. The hash is reset between words. For content
    // "ab cd" at offsets 0 to 4, the nodes span 0 to 1 and 3 to 4.
    for (var i = contentStart; i <= contentEnd; i++)
    {
      var c = compareText[i];
      var isSpace = char.IsWhiteSpace(c);
      if (inWord)
      {
        if (isSpace)
        {
          nodes.AddNode(wordStart, wordEnd, hash.GetHashValue(), this);
          hash.Reset();
          inWord = false;
        }
        else
        {
          hash.AppendChar(c);
          wordEnd = i;
        }
      }
      else if (!isSpace)
      {
        hash.AppendChar(c);
        inWord = true;
        wordStart = wordEnd = i;
      }
    }

    // The last word has no whitespace after it to close it, so it is added here.
    if (inWord)
    {
      nodes.AddNode(wordStart, wordEnd, hash.GetHashValue(), this);
    }
  }

  public override string ToString()
  {
    if (contentStart != -1)
    {
      // Reads from displayText rather than compareText, so the text shown can differ from the text
      // that is compared.
      return new string(displayText, contentStart, contentEnd - contentStart + 1);
    }

    return "";
  }
}

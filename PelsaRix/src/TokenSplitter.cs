/// <summary>
/// Splits a character array into tokens, one for each run of content between line breaks. Each
/// token records ranges for its leading blanks, its text, its trailing blanks and the line breaks
/// after it. A state machine in Split fills the range fields, and FlushToken hands them to the
/// TokenList and then clears them for the next run. When spaces are not ignored, a rolling hash of
/// each run is stored on its token.
/// </summary>
internal sealed class TokenSplitter
{
  /// <summary>
  /// This is the index of the last non-whitespace character in the current run; FlushToken uses it
  /// to cut trailing blanks away from the text.
  /// </summary>
  private int lastWordChar = -1;
  /// <summary>
  /// These are inclusive start and end indices, with -1 meaning the range is empty.
  /// </summary>
  private int blankStart = -1;
  private int blankEnd = -1;
  private int wordStart = -1;
  private int wordEnd = -1;
  private int breakStart = -1;
  private int breakEnd = -1;
  private char[] text;
  private char[] displayText;
  private TokenList tokens;
  private RollingHash hasher;
  private bool ignoreSpaces;
  private int wordCount;
  private bool hasSpecialChars;
  private string title;

  public TokenSplitter(char[] text, char[] displayText, bool ignoreSpaces)
  {
    this.text = text;
    this.displayText = displayText;
    this.ignoreSpaces = ignoreSpaces;
    title = Strings.Localize(ResourceStrings.GetString(9822));
    tokens = new TokenList(text, displayText, ignoreSpaces);
    if (!ignoreSpaces)
    {
      hasher = new RollingHash();
    }
  }

  public TokenList Split()
  {
    int length = text.Length, firstContent = -1, position = 0;
    if (length == 0)
    {
      return tokens;
    }

    while (position < length)
    {
      var c = text[position];
      if (!AppUtilities.IsLineBreakChar(c))
      {
        firstContent = position;
        break;
      }

      position++;
    }

    // When the text is only line breaks, a single line mark is recorded and no tokens are made.
    if (firstContent == -1)
    {
      tokens.MarkLine(length - 1);
      return tokens;
    }

    if (firstContent > 0)
    {
      tokens.MarkLine(firstContent - 1);
    }
    else
    {
      tokens.MarkLine(-1);
    }

    var state = TokenState.Start;
    var previousWasBlank = false;
    for (var i = firstContent; i < length; i++)
    {
      var current = text[i];
      bool isWord, isBlank;
      var isBreak = AppUtilities.IsLineBreakChar(current);
      if (!isBreak)
      {
        isBlank = char.IsWhiteSpace(current);
        isWord = !isBlank;
      }
      else
      {
        isBlank = isWord = false;
      }

      // Leaving the Blank state sets Start, so the same character is reprocessed by the Start
      // block below.
      if (state == TokenState.Blank)
      {
        if (!isBlank)
        {
          state = TokenState.Start;
        }
        else
        {
          blankEnd = i;
        }
      }
      else if (state == TokenState.Word)
      {
        if (isBreak)
        {
          state = TokenState.Start;
        }
        else
        {
          // Blanks inside a run stay part of the text and the hash, while wordCount grows at each
          // word character that follows a blank, so "a b  c" counts 3.
          if (isWord)
          {
            lastWordChar = i;
            if (previousWasBlank)
            {
              wordCount++;
            }

            if (!hasSpecialChars && AppUtilities.IsHtmlSpecialChar(current))
            {
              hasSpecialChars = true;
            }
          }

          wordEnd = i;
          if (!ignoreSpaces)
          {
            hasher.AppendChar(current);
          }
        }
      }
      else if (state == TokenState.Symbol)
      {
        // A run is flushed only when content resumes after its breaks, so the break range is
        // complete by then.
        if (!isBreak)
        {
          FlushToken();
          state = TokenState.Start;
        }
        else
        {
          breakEnd = i;
        }
      }

      if (state == TokenState.Start)
      {
        if (isBlank)
        {
          state = TokenState.Blank;
          blankStart = blankEnd = i;
        }
        else if (isWord)
        {
          state = TokenState.Word;
          wordStart = wordEnd = lastWordChar = i;
          wordCount = 1;
          if (!ignoreSpaces)
          {
            hasher.AppendChar(current);
          }

          if (AppUtilities.IsHtmlSpecialChar(current))
          {
            hasSpecialChars = true;
          }
        }
        else
        {
          state = TokenState.Symbol;
          breakStart = breakEnd = i;
        }
      }

      previousWasBlank = isBlank;
    }

    // This flushes the final run, which has no following content to trigger a flush.
    if (blankStart != -1 || wordStart != -1)
    {
      FlushToken();
    }

    return tokens;
  }

  private void FlushToken()
  {
    if (wordStart != -1)
    {
      int trailingStart = -1, trailingEnd = -1;
      // Trailing blanks are split off here, after hashing, so the hash still includes them.
      if (wordEnd != lastWordChar)
      {
        trailingStart = lastWordChar + 1;
        trailingEnd = wordEnd;
        wordEnd = lastWordChar;
      }

      var token = tokens.AddItem(blankStart, blankEnd, wordStart, wordEnd, trailingStart, trailingEnd, breakStart, breakEnd, wordCount, hasSpecialChars);
      if (!ignoreSpaces)
      {
        token.SetHashCode(hasher.GetHashValue());
      }
    }
    else
    {
      // A run with no text, only blanks or breaks, adds no token and only counts its lines.
      tokens.CountLines(breakStart, breakEnd);
    }

    if (!ignoreSpaces)
    {
      hasher.Reset();
    }

    blankStart = blankEnd = wordStart = wordEnd = breakStart = breakEnd = lastWordChar = -1;
    wordCount = 0;
    hasSpecialChars = false;
  }

  private enum TokenState
  {
    Start = 0,
    Blank = 1,
    Word = 2,
    Symbol = 3
  }
}

using System;
using System.Collections.Generic;
using System.Security.Cryptography;

#region TokenList
/// <summary>
/// Holds the text items of one side of a comparison, both in an array
/// in the order they were added and in a doubly linked chain from which
/// items can be unlinked. Also counts the line breaks passed while items
/// are added.
/// </summary>
internal sealed class TokenList : IEnumerable<TextToken>
  {
  #region fields
  private List<TextToken> mLineList;
  private Char[] mStream;
  private Char[] mCsEquivStream;
  private TextToken mHead = null;
  private TextToken mTail = null;
  /// <summary>
  /// Number of items currently linked between the head and the tail.
  /// </summary>
  private Int32 mLineCount = 0;
  private bool mIgnoreSpaces;
  private bool mStartsWithMarkup = false;
  private int mMaxChecks = -1;
  private int mCodeLikeLines;
  private int mLineNumber = 1;
  #endregion
  /// <summary>
  /// constructor for TokenList
  /// </summary>
  /// <param name="stream"></param>
  /// <param name="csStream"></param>
  /// <param name="ignoreSpaces"></param>
  public TokenList(
    char[] stream,
    char[] csStream,
    bool ignoreSpaces
    )
    {
    mLineList = new List<TextToken>(5000);
    mStream = stream;
    mCsEquivStream = csStream;
    mIgnoreSpaces = ignoreSpaces;
    mLineCount = 0;
    mStartsWithMarkup = false;
    }

  /// <summary>
  /// Get the character stream
  /// </summary>
  public Char[] TextChars
    {
    get { return mStream; }
    }

  /// <summary>
  /// Get the head of the list
  /// </summary>
  public TextToken FirstItem
    {
    get { return mHead; }
    }

  /// <summary>
  /// Get the tail of the list
  /// </summary>
  public TextToken LastItem
    {
    get { return mTail; }
    }

  /// <summary>
  /// Gets the number of items that are still linked.
  /// </summary>
  public Int32 LinkedCount
    {
    get { return mLineCount; }
    }

  /// <summary>
  /// Get total item count
  /// </summary>
  public Int32 Count
    {
    get { return mLineList.Count; }
    }

  /// <summary>
  /// Return a reference to an item by its index
  /// </summary>
  public TextToken this[int index]
    {
    get { return mLineList[index]; }
    }

  public bool LooksLikeCode()
    {
    if (Count == 0)
      { return false; }
    if (mStartsWithMarkup)
      { return true; }
    int pct = 100 * mCodeLikeLines / Count;
    if (pct > 30)
      { return true; }
    return false;
    }

  /// <summary>
  /// Are the character arrays identical one each?
  /// </summary>
  /// <param name="ll">the other list to compare to</param>
  /// <returns></returns>
  public ComparisonResult CompareTo(TokenList ll, bool ignoreCase)
    {
    if (ignoreCase)
      {
      bool wsSame = CharArraysEqual(mCsEquivStream, ll.mCsEquivStream);
      if (wsSame)
        {
        return ComparisonResult.Identical;
        }
      bool csSame = CharArraysEqual(mStream, ll.mStream);
      if (csSame)
        {
        return ComparisonResult.CaseOnly;
        }
      else
        {
        return ComparisonResult.Changed;
        }
      }
    else
      {
      if (CharArraysEqual(mStream, ll.mStream))
        {
        return ComparisonResult.Identical;
        }
      else
        {
        return ComparisonResult.Changed;
        }
      }
    }

  private bool CharArraysEqual(char[] ad0, char[] ad1)
    {
    int l0 = ad0.Length;
    int l1 = ad1.Length;
    if (l0 != l1)
      {
      return false;
      }
    for (Int32 i = 0; i < l0; i++)
      {
      if (ad0[i] != ad1[i])
        {
        return false;
        }
      }
    return true;
    }

  #region IEnumerator

  IEnumerator<TextToken> IEnumerable<TextToken>.GetEnumerator()
    {
    foreach (TextToken line in mLineList)
      {
      yield return line;
      }
    yield break;
    }

  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
    return ((IEnumerable<TextToken>)this).GetEnumerator();
    }

  #endregion

  public void MarkLine(int head)
    {
    mMaxChecks = head;
    if (head != -1)
      {
      mLineNumber += AppUtilities.CountNewLines(mStream, 0, head + 1);
      }
    }

  public void CountLines(int head, int tail)
    {
    if (head == -1)
      {
      return;
      }
    mLineNumber += AppUtilities.CountNewLines(mStream, head, tail - head + 1);
    }

  /// <summary>
  /// Remove an item from the list
  /// </summary>
  /// <param name="index">Index of the item to remove</param>
  public void RemoveAt(int index)
    {
    if (mLineCount == 1)
      {
      mHead = mTail = null;
      }
    else
      {
      TextToken removeLine = mLineList[index]; // item to remove
      TextToken prev = removeLine.Next; // predecessor
      TextToken next = removeLine.NextInBucket; // successor
      if (prev == null)
        {
        mHead = next;
        next.Next = null;
        }
      else if (next == null)
        {
        prev.NextInBucket = null;
        mTail = prev;
        }
      else
        {
        prev.NextInBucket = next;
        next.Next = prev;
        }
      }
    mLineCount--;
    }

  private void CountCodeLikeLine(int left, int right)
    {
    if (left != -1)
      {
      char charLeft = mStream[left];
      if (mLineList.Count == 0) // zero means inserting 1st item
        {
        if (charLeft == '<' || charLeft == '#')
          {
          mStartsWithMarkup = true;
          mCodeLikeLines++;
          return;
          }
        }
      switch (charLeft)
        {
        case '#':
        case '<':
        case '/':
        case '{':
          mCodeLikeLines++;
          return;
        default:
          break;
        }
      char charRight = mStream[right];
      switch (charRight)
        {
        case '}':
        case ';':
        case '>':
        case '{':
          mCodeLikeLines++;
          return;
        default:
          break;
        }
      }
    }

  public TextToken AddItem(
    int blankStart,
    int blankEnd,
    int wordStart,
    int wordEnd,
    int trailingStart,
    int trailingEnd,
    int breakStart,
    int breakEnd,
    int wordCount,
    bool hasSpecialChars
    )
    {
    CountCodeLikeLine(wordStart, wordEnd);
    int arrayPos = mLineList.Count;
    TextToken line = new TextToken(blankStart, blankEnd, wordStart, wordEnd, trailingStart, trailingEnd, breakStart, breakEnd, mStream, mCsEquivStream, mIgnoreSpaces, wordCount, hasSpecialChars, mLineNumber);
    CountLines(breakStart, breakEnd);
    line.LineIndex = arrayPos;
    if (mHead == null)
      {
      mHead = line;
      line.Next = null;
      line.NextInBucket = null;
      mLineCount = 1;
      }
    else
      {
      TextToken prev = mTail;
      prev.NextInBucket = line;
      line.Next = prev;
      line.NextInBucket = null;
      mLineCount++;
      }
    mTail = line;
    // note that mLineList is added at this point, it is NOT inserted
    mLineList.Add(line);
    return line;
    }

  public int AssignIds(Dictionary<TextToken, int> dictionary, int keyPositionInList)
    {
    int key;
    foreach (TextToken line in mLineList)
      {
      if (dictionary.TryGetValue(line, out key))
        {
        line.Key = key;
        }
      else
        {
        line.Key = keyPositionInList;
        dictionary.Add(line, keyPositionInList);
        keyPositionInList++;
        }
      }
    return keyPositionInList;
    }

  public enum ComparisonResult : int
    {
    Identical = 0,
    Changed = 1,
    CaseOnly = 2,
    }
  }
#endregion

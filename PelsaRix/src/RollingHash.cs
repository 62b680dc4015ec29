using System;

/// <devdoc>
///    <para>
///     Computes a shift-and-fold hash over text, collapsing runs of white space.
///    </para>
/// </devdoc>
internal sealed class RollingHash
{
	const ulong  HighBitsMask = 0xF0000000U;
	const int ShiftBits = 4;
	const int FoldShift = 24;

	bool hasStarted= false;
	uint previousHash;
	uint currentHash;
	bool lastWasWhite;
	uint highMask;

	/// <devdoc>
	/// <para>The default constructor.</para>
	/// </devdoc>
	public RollingHash()
	{
		highMask = unchecked ((uint) HighBitsMask);
		Reset();
	}

	/// <devdoc>
	/// <para>Restart the object.</para>
	/// </devdoc>
	public void Reset()
	{
		hasStarted = false;
		lastWasWhite = false;
		previousHash = currentHash = 0;
	}

	/// <devdoc>
	/// <para>
	///    Gets the hash value, leaving out trailing white space.
	/// </para>
	/// </devdoc>
	public int GetHashValue()
	{
		if (lastWasWhite)
		{
		    return unchecked ((int)previousHash);
		}

	    return unchecked ((int)currentHash);
	}

	/// <devdoc>
	///    <para>Adds new data to the hash value by given character.</para>
	/// </devdoc>
	public void AppendChar(char c)
	{
		uint highBits;

		bool isWhite = char.IsWhiteSpace(c);

		if (!hasStarted && !isWhite)
		{
			hasStarted = true;
		}

		if (!hasStarted)
		{
			return;
		}

		if (isWhite)
		{
			if (lastWasWhite)
			{
				return;
			}

			c = ' ';
		}


		lastWasWhite = isWhite;
		previousHash = currentHash;

		currentHash = (currentHash << ShiftBits) + c;
		highBits = (currentHash & highMask);
		if (highBits != 0)
		{
			currentHash = currentHash ^ (highBits >> FoldShift);
			currentHash = currentHash ^ highBits;
		}
	}

	/// <devdoc>
	///    <para>
	///       Computes the hash value of the given range of chars, both ends included.
	///    </para>
	/// </devdoc>
	public static int ComputeHash(char[] text, int start, int end, bool ignoreSpaces)
	{


		bool isPrevWhite = false;

		ulong highBitsValue = 0xF0000000U;
		uint mask = unchecked ((uint) highBitsValue);
		uint hash = 0U;

		for (int i=start; i<=end; i++)
		{
			char c = text[i];
			bool isWhite = char.IsWhiteSpace(c);

			if (ignoreSpaces == true)
			{
				if (c == ' ')
				{
					continue;
				}
			}
			else // don't ignore white space
			{
				if (isWhite)
				{
					if (isPrevWhite)
					{
						continue;
					}

					c = ' ';
				}
			}

			hash = (hash << ShiftBits) + c;
			uint hashMask = (hash & mask);
			if (hashMask != 0)
			{
				hash = hash ^ (hashMask >> FoldShift);
				hash = hash ^ hashMask;
			}

			isPrevWhite = isWhite;
		}

		return unchecked ((int)hash);
	}

}

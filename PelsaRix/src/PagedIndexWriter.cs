/*
 * Writes the list of diff lines as numbered HTML pages of 20 entries each, linked to one another.
 * WritePages first copies two client files, then builds the summary and the header once, then
 * streams entries through OpenSection and CloseSection. Each page repeats the header and summary,
 * and it gets a previous link and a next link where a neighbouring page exists. The header embeds
 * the selection ids, the line count and, for separate frames, a per-line side code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

/// <summary>
/// Writes the list of differences as a series of linked HTML pages.
/// </summary>
internal sealed class PagedIndexWriter
{
	/// <summary>
	/// A new page starts only when a further line arrives, so 40 lines give exactly two pages.
	/// </summary>
	const int LinesPerSection = 20; // lines per line section

	private readonly bool isComposite;
	private readonly List<DiffSide> lineSides;
	private readonly List<int> selectionIndices;
	private readonly string targetFolder;
	private readonly int lineCount;
	private string header;
	/// <summary>
	/// Stay empty unless CopyClientFiles succeeds, in which case page links are written without the
	/// extra attributes.
	/// </summary>
	private string prevLinkAttributes = "";
	private string nextLinkAttributes = "";
	private readonly bool isCaseIgnored;
	private readonly TokenList leftTokens;
	private readonly TokenList rightTokens;
	private string summary;

	public PagedIndexWriter(bool composite,
		List<DiffSide> lines,
		List<int> selections,
		string folder,
		bool ignoreCase,
		TokenList left,
		TokenList right)
	{
		isComposite = composite;
		lineSides = lines;
		selectionIndices = selections;
		targetFolder = folder;
		isCaseIgnored = ignoreCase;
		leftTokens = left;
		rightTokens = right;
		// Cached from the list at construction; later changes to the list do not change it.
		lineCount = lines.Count;
	}


	private void CopyClientFiles()
	{
		// Any copy failure is swallowed, so WritePages goes on without the link attributes.
		try
		{
			string sourceFolder = AppUtilities.GetExecutingDirectory();
			System.IO.File.Copy(sourceFolder + ResourceStrings.GetString(64792), targetFolder + ResourceStrings.GetString(64778), true);
			System.IO.File.Copy(sourceFolder + ResourceStrings.GetString(64803), targetFolder + ResourceStrings.GetString(64852), true);

			prevLinkAttributes = string.Format(ResourceStrings.GetString(64844), ResourceStrings.GetString(64778));
			nextLinkAttributes = string.Format(ResourceStrings.GetString(64648), ResourceStrings.GetString(64852));
		}
		catch { }
	}


	/// <summary>
	/// Writes all lines, starting a new page every section.
	/// </summary>
	public void WritePages()
	{
		Strings.Localize(ResourceStrings.GetString(64757));

		CopyClientFiles();

		// The summary must exist before the header is built, because CreateCompositeHeader embeds
		// it.
		summary = CreateCommonBlocksSummary();
		if(isComposite)
		{
			header = CreateCompositeHeader();
		}
		else
		{
			header = CreateSeparateFramesHeader();
		}

		StreamWriter file = null;

		try
		{
			int sectionNumber = 0;
			int linesInSection = 0;
			int lineNumber = 1;

			// Page 0 is always created, even for zero lines; it then holds only the header and
			// summary.
			file = OpenSection(0, null);

			for(int i=0; i<lineCount; i++)
			{
				// Example: 45 lines give page 0 with 1–20, page 1 with 21–40 and page 2 with
				// 41–45. Each full page is closed with a link to the next one, and each new page
				// opens with a link back.
				if(linesInSection == LinesPerSection)
				{
					linesInSection = 0;

					// Close and open a new file for each section
					CloseSection(file, GetSectionLinkName(sectionNumber+1));
					// Cleared before OpenSection so that, if opening throws, the finally block
					// does not close the already-closed writer again.
					file = null;
					sectionNumber++;
					file = OpenSection(sectionNumber, GetSectionLinkName(sectionNumber-1));
				}

				DiffSide line = lineSides[i];
				// i is the zero-based list index used in ids; lineNumber is the one-based number
				// shown, so i = 0 shows 1.
				string entry = FormatLine(i, line, lineNumber);
				++lineNumber;

				file.WriteLine(entry);

				++linesInSection;
			}

		}
		finally
		{

			// The last page, or the one open when an exception occurs, is closed with no next
			// link.
			if (file != null)
			{
				CloseSection(file, null);
			}

			file = null;
		}
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="index"></param>
	/// <param name="line"></param>
	/// <param name="lineNumber"></param>
	/// <returns></returns>
	private string FormatLine(int index, DiffSide line, int lineNumber)
	{
		// The id prefix and CSS class depend on composite mode or the line's side; the index
		// suffix keeps ids unique across all pages.
		string id = null;
		string cssClass = null;

		if(isComposite)
		{
			id = ResourceStrings.GetString(64516) + index.ToString();
			cssClass = ResourceStrings.GetString(64570);
		}
		else if(line == DiffSide.Left)
		{
			id = ResourceStrings.GetString(64544) + index.ToString();
			cssClass = ResourceStrings.GetString(64583);
		}
		else
		{
			id = ResourceStrings.GetString(64590) + index.ToString();
			cssClass = ResourceStrings.GetString(64613);
		}

		return string.Format(ResourceStrings.GetString(64620),
							  id,
							  cssClass,
							  lineNumber.ToString());
	}
	

	/// <summary>
	/// 
	/// </summary>
	/// <param name="sectionNumber"></param>
	/// <returns></returns>
	private StreamWriter OpenSection(int sectionNumber, string prevLink)
	{
		string filename = GetSectionFileName(sectionNumber);

		StreamWriter writer = AppUtilities.CreateLogWriter(filename);

		writer.WriteLine(header);
		writer.WriteLine(ResourceStrings.GetString(62387));
		writer.WriteLine(ResourceStrings.GetString(62392));
		writer.WriteLine(ResourceStrings.GetString(62252));
		writer.WriteLine(summary);
		writer.WriteLine(ResourceStrings.GetString(62252));
		writer.WriteLine(ResourceStrings.GetString(62293));
		
		// Page 0 receives a null prevLink and so gets no back link.
		if(prevLink != null)
		{
			string link = string.Format(ResourceStrings.GetString(62324),  prevLink, prevLinkAttributes);
			writer.WriteLine(link);
		}

		return writer;
	}
	private void CloseSection(StreamWriter writer, string nextLink)
	{
		// Only the last page receives a null nextLink. The writer is flushed and closed here, so
		// it cannot be used after this call.
		if(nextLink != null)
		{
			string link = string.Format(ResourceStrings.GetString(62096), nextLink, nextLinkAttributes);
			writer.WriteLine(link);
		}

		writer.WriteLine(ResourceStrings.GetString(62134));
		writer.WriteLine(ResourceStrings.GetString(62143));
		writer.WriteLine(ResourceStrings.GetString(62115));
		
		// Flush and Close the Stream
		writer.Flush();
		writer.Close();
	}

	/// <summary>
	/// 
	/// </summary>
	/// <returns></returns>
	private string CreatePlainHeader()
	{
		return string.Format(ResourceStrings.GetString(62182), ResourceStrings.GetString(61843), ResourceStrings.GetString(61848));
	}

	/// <summary>
	/// 
	/// </summary>
	/// <returns></returns>
	private string CreateCompositeHeader()
	{
		StringBuilder result = new StringBuilder();

		// Besides the header, the ids and the total line count go into the sideBySide block
		// string.
		string delMod = JoinSelections();
		string sideBySideBlocks = string.Format(ResourceStrings.GetString(61865), delMod, lineCount);

		result.AppendFormat(ResourceStrings.GetString(1997), ResourceStrings.GetString(1893), sideBySideBlocks, ResourceStrings.GetString(1898));
		result.Append(string.Format(ResourceStrings.GetString(1723), summary));
		result.Append(ResourceStrings.GetString(1763));

		return result.ToString();
	}

	private string JoinSelections()
	{
		StringBuilder js = new StringBuilder(selectionIndices.Count * 5);
		// Ids are joined with commas, for example [3, 7, 9] gives "3,7,9"; an empty list gives an
		// empty string.
		for(int i=selectionIndices.Count-1, j=0; j<=i; j++)
		{
			js.Append(selectionIndices[j].ToString());

			if(j != i)
			{
				js.Append(',');
			}
		}
		return js.ToString();
	}

	/// <summary>
	/// 
	/// </summary>
	/// <returns></returns>
	private string CreateSeparateFramesHeader()
	{
		StringBuilder result = new StringBuilder();

		StringBuilder inlineDelMod = new StringBuilder(lineCount);

		for(int i=0; i<lineCount; i++)
		{
			DiffSide line = lineSides[i];
			// One char per line: 'o' for Left and 'm' for any other side, so [Left, Right, Left]
			// gives "omo".
			char delMod = (line == DiffSide.Left) ? 'o' : 'm';

			inlineDelMod.Append(delMod);
		}

		string delModForJson = JoinSelections();
		string inlineBlocks = string.Format(ResourceStrings.GetString(6964), inlineDelMod.ToString(), delModForJson, lineCount);

		result.AppendFormat(ResourceStrings.GetString(11794), ResourceStrings.GetString(11658), inlineBlocks, ResourceStrings.GetString(11711));
		result.Append(string.Format(ResourceStrings.GetString(11712), summary));
		result.Append(ResourceStrings.GetString(11528));

		return result.ToString();
	}
	

	private string GetSectionLinkName(int sectionNumber)
	{
		// Page 0 has its own fixed link and file name; later pages format the number into a
		// template.
		if(sectionNumber == 0)
		{
			return ResourceStrings.GetString(8793);
		}
	
		return string.Format(ResourceStrings.GetString(8816), sectionNumber);
	}

	private string GetSectionFileName(int sectionNumber)
	{
		if(sectionNumber ==	0)
		{
			return targetFolder + ResourceStrings.GetString(8596);
		}

		return targetFolder + string.Format(ResourceStrings.GetString(8587), sectionNumber);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <returns></returns>
	private string CreateCommonBlocksSummary()
	{
		string bodyText = string.Empty;

		// With no differing lines the token lists are compared. Ignoring case adds a separate
		// "case only" outcome; otherwise anything not identical uses one message.
		if (lineSides.Count == 0)
		{
			if(isCaseIgnored)
			{
				TokenList.ComparisonResult status = leftTokens.CompareTo(rightTokens, isCaseIgnored);

				if(status == TokenList.ComparisonResult.Identical)
				{
					bodyText = Strings.Localize(ResourceStrings.GetString(8623));
				}
				else if(status == TokenList.ComparisonResult.CaseOnly)
				{
					bodyText =  Strings.Localize(ResourceStrings.GetString(8646));
				}
				else
				{
					bodyText =  Strings.Localize(ResourceStrings.GetString(8685));
				}
			}
			else
			{
				TokenList.ComparisonResult status = leftTokens.CompareTo(rightTokens, isCaseIgnored);

				if(status == TokenList.ComparisonResult.Identical)
				{
					bodyText =  Strings.Localize(ResourceStrings.GetString(8623));
				}
				else
				{
					bodyText =  Strings.Localize(ResourceStrings.GetString(8460));
				}
			}
		}
		else if(lineSides.Count == 1)
		{
			// One line uses the singular format and more lines use the plural one, both filled
			// with the count.
			bodyText = string.Format(Strings.Localize(ResourceStrings.GetString(8534)), lineSides.Count);
		}
		else
		{
			bodyText = string.Format(Strings.Localize(ResourceStrings.GetString(8512)), lineSides.Count);
		}

		return bodyText;
	}
}

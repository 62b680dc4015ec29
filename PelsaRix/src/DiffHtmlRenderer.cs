/*
 * Renders diff output as HTML, either into one inline stream or into separate original and
 * modified streams, as chosen by the Composite setting. The constructor turns the options into
 * fixed tag strings and color spans. Callers then pass partial-line blocks to WriteSegment and
 * whole lines to WriteDiffLine, call SwitchSide when leaving a side, and finish with
 * CloseOpenTags. Tables, rows and segments are opened lazily and tracked with per-stream flags, so
 * the close calls emit only what is still open. Moved blocks get numbered marker spans: each new
 * id's side is appended to markerSides, and the first id of each segment or line goes to
 * markerIndices.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Writes difference lines and segments as HTML markup.
/// </summary>
internal sealed class DiffHtmlRenderer
{
	const string SpanOpen = "<span>";
	const string SpanClose = "</span>";


	const string ColorSpanFormat = "<span style = \"color: {0}\">";
	const string ColorDecorationSpanFormat = "<span style = \"color: {0}; text-decoration: {1}\">";


	const string BackgroundSpanFormat = "<span style=\"background: {0}\">";
	const string IdSpanFormat = "<span id=\"i{0}\">";
	const string BackgroundDecorationSpanFormat = "<span style = \"background: {0}; text-decoration: {1}\">";

	const string TableOpen = "<table>";
	const string TableClose = "</table>";

	const string RowStart = "<tr align=\"left\" valign=\"top\"><td bgcolor=\"";
	const string EmptyNumberCellEnd = "\" width=\"40\"></td><td>";
	const string RowEnd = "</td></tr>";

	const string NumberedRowStart = "<tr align=\"left\" valign=\"top\"><td bgcolor=\"";
	const string NumberCellFormat = "\" width=\"40\"><nobr>{0}</nobr></td><td>";
	const string NumberedRowEnd = "</td></tr>";

	/// <summary>
	/// Row prefix built once from the line-number color; a segment's table row opens with it when
	/// tables are on.
	/// </summary>
	readonly string rowOpen;
	/// <summary>
	/// Same prefix as rowOpen but used as a format string: WriteDiffLine fills {0}-style
	/// placeholders in it with the row label.
	/// </summary>
	readonly string numberedRowFormat;


	/// <summary>
	/// Copied from settings.Composite. When true, both sides share inlineStream and the per-side
	/// flags below go unused in favour of the inline ones.
	/// </summary>
	private bool isSingleStream;
	private HtmlRenderOptions options;

	private char[] originalText;
	private char[] modifiedText;
	private StreamWriter inlineStream;
	private StreamWriter originalStream;
	private StreamWriter modifiedStream;

	private ChainNodeList originalTable;
	private ChainNodeList modifiedTable;

	private TokenList originalTokens;
	private TokenList modifiedTokens;

	/// <summary>
	/// Opening tags for each change kind, built once by FillColoursArray. The Span fields are used
	/// for ordinary text and the Style fields for whitespace-only blocks.
	/// </summary>
	private string deletedSpan;
	private string addedSpan;
	private string originalChangedSpan;
	private string originalConflictSpan;
	private string modifiedChangedSpan;
	private string modifiedConflictSpan;
	private string notChangedSpan;
	private string deletedStyle;
	private string addedStyle;
	private string originalChangedStyle;
	private string originalConflictStyle;
	private string modifiedChangedStyle;
	private string modifiedConflictStyle;
	/// <summary>
	/// Two alternating styles for selected blocks; each stream flips between them independently.
	/// </summary>
	private string reorderStyle1;
	private string reorderStyle2;

	/// <summary>
	/// Per-stream toggles that pick reorderStyle1 when true; each selected block flips its stream's
	/// toggle.
	/// </summary>
	private bool isInlineStripeFirst;
	private bool isOriginalStripeFirst;
	private bool isModifiedStripeFirst;
	/// <summary>
	/// False only when the Formatting option is Characters; then WriteSegment writes no line-end
	/// string after a block's text.
	/// </summary>
	private bool writeLineEnd;
	/// <summary>
	/// True while a segment opened by OpenSegment awaits its close tag in SwitchSide; further
	/// blocks on the same side then append to it.
	/// </summary>
	private bool isInlineSegmentOpen;
	private bool isOriginalSegmentOpen;
	private bool isModifiedSegmentOpen;
	/// <summary>
	/// Line-break count of the segment's first token, saved when the segment opens and written out
	/// by WriteTrailingLines just before it closes.
	/// </summary>
	private int inlineTrailingCount;
	private int originalTrailingCount;
	private int modifiedTrailingCount;
	private bool isInlineTableOpen;
	private bool isOriginalTableOpen;
	private bool isModifiedTableOpen;
	private bool isInlineRowOpen;
	private bool isOriginalRowOpen;
	private bool isModifiedRowOpen;
	/// <summary>
	/// Make sure only the first marker index of an open segment is added to markerIndices;
	/// SwitchSide clears them.
	/// </summary>
	private bool isInlineMarkerRecorded;
	private bool isOriginalMarkerRecorded;
	private bool isModifiedMarkerRecorded;

	/// <summary>
	/// Wrap every segment and whole line. The open tag can be empty while the close tag is still
	/// written.
	/// </summary>
	private string segmentOpenTag;
	private string segmentCloseTag;
	/// <summary>
	/// Next free marker id. A paired marker uses up two ids at once: one for this side and one
	/// reserved for the counterpart.
	/// </summary>
	private int nextMarkerId;

	/// <summary>
	/// Gets one entry per allocated id, in id order, so if it starts empty, entry k holds the side
	/// of marker k.
	/// </summary>
	private List<DiffSide> markerSides;

	private bool useTables;
	/// <summary>
	/// Marker ids in the order they first appear in the output.
	/// </summary>
	private List<int> markerIndices;
	private DiffMode diffMode;

	public DiffHtmlRenderer(HtmlRenderOptions settings,
		char[] originalChars,
		char[] modifiedChars,
		StreamWriter inlineWriter,
		StreamWriter originalWriter,
		StreamWriter modifiedWriter,

		ChainNodeList originalSpans,
		ChainNodeList modifiedSpans,

		TokenList originalList,
		TokenList modifiedList,

		bool isAutomatic,

		List<DiffSide> markerSideList,
		List<int> markerIndexList,

		DiffMode mode)
	{
		isInlineStripeFirst = true;
		isOriginalStripeFirst = true;
		isModifiedStripeFirst = true;

		options = settings;
		isSingleStream = settings.Composite;

		originalText = originalChars;
		modifiedText = modifiedChars;
		originalTable = originalSpans;
		modifiedTable = modifiedSpans;
		originalTokens = originalList;
		modifiedTokens = modifiedList;
		markerSides = markerSideList;
		markerIndices = markerIndexList;
		diffMode = mode;

		inlineStream = inlineWriter;
		originalStream = originalWriter;
		modifiedStream = modifiedWriter;

		// Formatting decides only line-end output; the separate diffMode field decides the
		// whitespace-only check in WriteSegment.
		if(settings.Formatting == DiffMode.Characters)
		{
			writeLineEnd = false;
		}
		else
		{
			writeLineEnd = true;
		}

		// Enabled and Disabled force the choice. Any other value defers to isAutomatic, which here
		// selects the empty-open-tag form.
		if(settings.Spacing == AlgorithmLevel.Enabled)
		{
			segmentOpenTag = ResourceStrings.GetString(8569);
			segmentCloseTag = ResourceStrings.GetString(8549);
		}
		else if(settings.Spacing == AlgorithmLevel.Disabled)
		{
			segmentOpenTag = "";
			segmentCloseTag = ResourceStrings.GetString(8544);
		}
		else if(isAutomatic == true)
		{
			segmentOpenTag = "";
			segmentCloseTag = ResourceStrings.GetString(8544);
		}
		else
		{
			segmentOpenTag = ResourceStrings.GetString(8569);
			segmentCloseTag = ResourceStrings.GetString(8549);
		}

		// Always and Never force tables on or off. Otherwise isAutomatic turns them on, the
		// opposite direction from the spacing choice above.
		if(settings.LineNumbers == DisplayMode.Always)
		{
			useTables = true;
		}
		else if(settings.LineNumbers == DisplayMode.Never)
		{
			useTables = false;
		}
		else if(isAutomatic == true)
		{
			useTables = true;
		}
		else
		{
			useTables = false;
		}


		string backgroundColorStr = ConvertColorToHTML(settings.LineNumberColor);

		rowOpen = ResourceStrings.GetString(8553) + backgroundColorStr + ResourceStrings.GetString(8381);
		numberedRowFormat = ResourceStrings.GetString(8553) + backgroundColorStr + ResourceStrings.GetString(8406);

		FillColoursArray();
	}

	/// <summary>
	/// Original-side tags optionally get the strike-through decoration and modified-side tags the
	/// underline. MovedUp and MovedDown colors are shared, yet each side keeps its own strings
	/// because the decoration can differ. Unchanged and reorder tags never carry a decoration.
	/// </summary>
	private void FillColoursArray()
	{
		if(options.StrikeThroughOriginal)
		{
			string decoration = ResourceStrings.GetString(8447);

			deletedSpan = ConvertColorToHTML(options.DeletedColor, decoration);
			originalChangedSpan = ConvertColorToHTML(options.MovedUpColor, decoration);
			originalConflictSpan = ConvertColorToHTML(options.MovedDownColor, decoration);

			deletedStyle = ConvertColorToHTMLAsStyle(options.DeletedColor, decoration);
			originalChangedStyle = ConvertColorToHTMLAsStyle(options.MovedUpColor, decoration);
			originalConflictStyle = ConvertColorToHTMLAsStyle(options.MovedDownColor, decoration);
		}
		else
		{
			deletedSpan = ConvertColorToHTMLAsSpan(options.DeletedColor);
			originalChangedSpan = ConvertColorToHTMLAsSpan(options.MovedUpColor);
			originalConflictSpan = ConvertColorToHTMLAsSpan(options.MovedDownColor);

			deletedStyle = ConvertColorToHTMLAsStyle(options.DeletedColor);
			originalChangedStyle = ConvertColorToHTMLAsStyle(options.MovedUpColor);
			originalConflictStyle = ConvertColorToHTMLAsStyle(options.MovedDownColor);
		}

		if(options.UnderlineModified)
		{
			string decoration = ResourceStrings.GetString(8418);

			addedSpan = ConvertColorToHTML(options.AddedColor, decoration);
			modifiedChangedSpan = ConvertColorToHTML(options.MovedUpColor, decoration);
			modifiedConflictSpan = ConvertColorToHTML(options.MovedDownColor, decoration);

			addedStyle = ConvertColorToHTMLAsStyle(options.AddedColor, decoration);
			modifiedChangedStyle = ConvertColorToHTMLAsStyle(options.MovedUpColor, decoration);
			modifiedConflictStyle = ConvertColorToHTMLAsStyle(options.MovedDownColor, decoration);
		}
		else
		{
			addedSpan = ConvertColorToHTMLAsSpan(options.AddedColor);
			modifiedChangedSpan = ConvertColorToHTMLAsSpan(options.MovedUpColor);
			modifiedConflictSpan = ConvertColorToHTMLAsSpan(options.MovedDownColor);

			addedStyle = ConvertColorToHTMLAsStyle(options.AddedColor);
			modifiedChangedStyle = ConvertColorToHTMLAsStyle(options.MovedUpColor);
			modifiedConflictStyle = ConvertColorToHTMLAsStyle(options.MovedDownColor);
		}

		notChangedSpan = ConvertColorToHTMLAsSpan(options.NotChangedColor);
		reorderStyle1 = ConvertColorToHTMLAsStyle(options.ReorderColor1);
		reorderStyle2 = ConvertColorToHTMLAsStyle(options.ReorderColor2);
	}

	/// <summary>
	/// ColorTranslator.FromWin32 reads the int as a Win32 COLORREF with red in the low byte, so
	/// 0x0000FF becomes "#FF0000" after ToHtml.
	/// </summary>
	private string ConvertColorToHTML(int color)
	{
		Color systemDrawing_Color = ColorTranslator.FromWin32(color);
		return ColorTranslator.ToHtml(systemDrawing_Color);
	}
	/// <summary>
	/// Same conversion, with the color inserted into the style format string from resources.
	/// </summary>
	private string ConvertColorToHTMLAsStyle(int color)
	{
		Color systemDrawing_Color = ColorTranslator.FromWin32(color);
		string htmlStr_Color = ColorTranslator.ToHtml(systemDrawing_Color);

		return string.Format(ResourceStrings.GetString(8424), htmlStr_Color);
	}
	/// <summary>
	/// Same conversion, with the color inserted into the span format string from resources.
	/// </summary>
	private string ConvertColorToHTMLAsSpan(int color)
	{
		Color systemDrawing_Color = ColorTranslator.FromWin32(color);
		string htmlStr_Color = ColorTranslator.ToHtml(systemDrawing_Color);

		return string.Format(ResourceStrings.GetString(8201), htmlStr_Color);
	}
	/// <summary>
	/// Two-argument form: the color fills {0} and the decoration fills {1}.
	/// </summary>
	private string ConvertColorToHTML(int color, string decoration)
	{
		Color systemDrawing_Color = ColorTranslator.FromWin32(color);
		string htmlStr_Color = ColorTranslator.ToHtml(systemDrawing_Color);

		return string.Format(ResourceStrings.GetString(8237), htmlStr_Color, decoration);
	}
	private string ConvertColorToHTMLAsStyle(int color, string decoration)
	{
		Color systemDrawing_Color = ColorTranslator.FromWin32(color);
		string htmlStr_Color = ColorTranslator.ToHtml(systemDrawing_Color);

		return string.Format(ResourceStrings.GetString(8315), htmlStr_Color, decoration);
	}


	/// <summary>
	/// Closes the segments, rows and tables that are still open.
	/// </summary>
	public void CloseOpenTags()
	{
		// Segments and rows must be closed before tables. In single-stream mode the first call
		// closes everything and the second finds nothing open.
		SwitchSide(DiffSide.Left);
		SwitchSide(DiffSide.Right);

		if(useTables)
		{
			string tableEnd = ResourceStrings.GetString(10164);

			if(isInlineTableOpen)
			{
				inlineStream.WriteLine(tableEnd);
				isInlineTableOpen = false;
			}

			if(isOriginalTableOpen)
			{
				originalStream.WriteLine(tableEnd);
				isOriginalTableOpen = false;
			}

			if(isModifiedTableOpen)
			{
				modifiedStream.WriteLine(tableEnd);
				isModifiedTableOpen = false;
			}
		}
	}

	/// <summary>
	/// Closes the open segment and row of the given side.
	/// </summary>
	public void SwitchSide(DiffSide side)
	{
		// In single-stream mode the side argument is ignored, because there is only one set of
		// inline flags to close.
		if(isSingleStream)
		{
			if(isInlineSegmentOpen)
			{
				// Trailing line breaks go inside the segment, so they must be written before
				// segmentCloseTag. The count is then cleared for the next segment.
				WriteTrailingLines(inlineStream, inlineTrailingCount);
				inlineStream.WriteLine(segmentCloseTag);
				isInlineSegmentOpen = false;
				inlineTrailingCount = 0;
			}

			if(useTables && isInlineRowOpen)
			{
				inlineStream.WriteLine(ResourceStrings.GetString(10171));
				isInlineRowOpen = false;
			}

			// Clearing the flag lets the next segment record its own first marker index.
			isInlineMarkerRecorded = false;
			return;
		}

		if(side == DiffSide.Left)
		{
			if(isOriginalSegmentOpen)
			{
				WriteTrailingLines(originalStream, originalTrailingCount);
				originalStream.WriteLine(segmentCloseTag);
				isOriginalSegmentOpen = false;
				originalTrailingCount = 0;
			}

			if(useTables && isOriginalRowOpen)
			{
				originalStream.WriteLine(ResourceStrings.GetString(10171));
				isOriginalRowOpen = false;
			}

			isOriginalMarkerRecorded = false;
		}
		else if(side == DiffSide.Right)
		{
			if(isModifiedSegmentOpen)
			{
				WriteTrailingLines(modifiedStream, modifiedTrailingCount);
				modifiedStream.WriteLine(segmentCloseTag);
				isModifiedSegmentOpen = false;
				modifiedTrailingCount = 0;
			}

			if(useTables && isModifiedRowOpen)
			{
				modifiedStream.WriteLine(ResourceStrings.GetString(10171));
				isModifiedRowOpen = false;
			}

			isModifiedMarkerRecorded = false;
		}
	}

	/// <summary>
	/// Indexes the chosen side's table with block.OldFirst for either side and returns the owning
	/// token of that span.
	/// </summary>
	private TextToken GetFirstToken(DiffBlock block, DiffSide side)
	{
		int index = block.OldFirst;
		TextSpan span;

		if(side == DiffSide.Left)
		{
			span = originalTable[index];
		}
		else
		{
			span = modifiedTable[index];
		}

		return span.Owner;
	}

	/// <summary>
	/// Returns true when every char from Start to End inclusive is white space. A block with Start
	/// of -1 has no range and also counts as whitespace-only.
	/// </summary>
	private bool IsWhiteSpaceOnly(DiffBlock block, char[] text)
	{
		if(block.Start != -1)
		{
			for(int i = block.Start; i <= block.End; i++)
			{
				if(!char.IsWhiteSpace(text[i]))
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Writes a changed segment of a line.
	/// </summary>
	public void WriteSegment(DiffBlock block, DiffSide side)
	{
		ChangeType changeType = block.Owner;
		CellMarker marker = block.Marker;
		char[] text = (side == DiffSide.Left) ? originalText : modifiedText;
		bool isSelected = block.IsSelected;

		// The whitespace test runs only in character diff mode; otherwise the flag stays false and
		// the normal color tags are used.
		bool isWhiteSpaceOnly = false;
		if(diffMode == DiffMode.Characters)
		{
			isWhiteSpaceOnly = IsWhiteSpaceOnly(block, text);
		}

		string markerTag;
		int markerIndex;
		// Called before the stream is chosen, so marker ids may be allocated even for a block that
		// is skipped below.
		string ruleOpenTag = GetRuleDescriptionOpenTags(side,
			changeType,
			marker,
			block,
			null,
			out markerTag,
			out markerIndex,
			isWhiteSpaceOnly);

		StreamWriter stream;
		string stripeTag = null;

		if(isSingleStream)
		{
			// An aligned block on the right side is not written inline; only its left-side copy
			// appears.
			if(marker == CellMarker.Aligned && side == DiffSide.Right)
			{
				return;
			}

			stream = inlineStream;

			// Open the table, then the row, then the segment, each only once, so consecutive
			// blocks on one side share a single row and segment until SwitchSide.
			if(useTables && !isInlineTableOpen)
			{
				stream.WriteLine(ResourceStrings.GetString(10144));
				isInlineTableOpen = true;
			}

			if(useTables && !isInlineRowOpen)
			{
				stream.WriteLine(rowOpen);
				isInlineRowOpen = true;
			}

			// Only the first marker of the open segment is recorded. markerIndex is -1 when no
			// marker was produced.
			if(!isInlineMarkerRecorded && markerIndex != -1)
			{
				markerIndices.Add(markerIndex);
				isInlineMarkerRecorded = true;
			}

			if(!isInlineSegmentOpen)
			{
				isInlineSegmentOpen = true;
				inlineTrailingCount = OpenSegment(stream, block, side, text);
			}

			// Example: three selected blocks in one stream get reorderStyle1, reorderStyle2,
			// reorderStyle1.
			if(isSelected)
			{
				stripeTag = isInlineStripeFirst ? reorderStyle1 : reorderStyle2;
				isInlineStripeFirst = !isInlineStripeFirst;
			}
		}
		else if(side == DiffSide.Left)
		{
			stream = originalStream;

			if(useTables && !isOriginalTableOpen)
			{
				stream.WriteLine(ResourceStrings.GetString(10144));
				isOriginalTableOpen = true;
			}

			if(useTables && !isOriginalRowOpen)
			{
				stream.WriteLine(rowOpen);
				isOriginalRowOpen = true;
			}

			if(!isOriginalMarkerRecorded && markerIndex != -1)
			{
				markerIndices.Add(markerIndex);
				isOriginalMarkerRecorded = true;
			}

			if(!isOriginalSegmentOpen)
			{
				isOriginalSegmentOpen = true;
				originalTrailingCount = OpenSegment(stream, block, side, text);
			}

			if(isSelected)
			{
				stripeTag = isOriginalStripeFirst ? reorderStyle1 : reorderStyle2;
				isOriginalStripeFirst = !isOriginalStripeFirst;
			}
		}
		else
		{
			stream = modifiedStream;

			if(useTables && !isModifiedTableOpen)
			{
				stream.WriteLine(ResourceStrings.GetString(10144));
				isModifiedTableOpen = true;
			}

			if(useTables && !isModifiedRowOpen)
			{
				stream.WriteLine(rowOpen);
				isModifiedRowOpen = true;
			}

			if(!isModifiedMarkerRecorded && markerIndex != -1)
			{
				markerIndices.Add(markerIndex);
				isModifiedMarkerRecorded = true;
			}

			if(!isModifiedSegmentOpen)
			{
				isModifiedSegmentOpen = true;
				modifiedTrailingCount = OpenSegment(stream, block, side, text);
			}

			if(isSelected)
			{
				stripeTag = isModifiedStripeFirst ? reorderStyle1 : reorderStyle2;
				isModifiedStripeFirst = !isModifiedStripeFirst;
			}
		}

		// Spans nest as stripe, then marker, then rule, and the closing writes below mirror that
		// count: one end for the rule, one more if a marker was written, one more if a stripe was
		// written.
		if(isSelected)
		{
			stream.Write(stripeTag);
		}

		if(markerTag != string.Empty)
		{
			stream.Write(markerTag);
		}

		stream.Write(ruleOpenTag);
		// The length passed comes from block.LineCount and the text is HTML-escaped.
		AppUtilities.WriteEscapedHtml(stream, text, block.Start, block.LineCount);

		if(writeLineEnd)
		{
			stream.Write(ResourceStrings.GetString(10152));
		}

		string spanEnd = ResourceStrings.GetString(10198);
		stream.Write(spanEnd);

		if(markerTag != string.Empty)
		{
			stream.Write(spanEnd);
		}

		if(isSelected)
		{
			stream.Write(spanEnd);
		}
	}

	/// <summary>
	/// Opens a segment and writes the indentation of its first line; returns the trailing count of that line.
	/// </summary>
	private int OpenSegment(StreamWriter stream, DiffBlock block, DiffSide side, char[] text)
	{
		// The open tag is followed by the first token's indentation, so a segment's leading white
		// space is written once, before any block text.
		stream.WriteLine(segmentOpenTag);

		TextToken firstToken = GetFirstToken(block, side);
		// Returned to the caller, which keeps it as the stream's trailing count until SwitchSide
		// closes the segment.
		int trailingCount = firstToken.LineBreakCount;

		if(firstToken.IndentLength > 0)
		{
			AppUtilities.WriteIndent(stream, text, firstToken.IndentStart, firstToken.IndentLength);
		}

		return trailingCount;
	}

	private void WriteTrailingLines(StreamWriter stream, int trailingCount)
	{
		// A count of 0 or 1 writes nothing. For a count of 3, GetLineBreaks(2) is written,
		// followed by WriteLine's own newline.
		if(trailingCount > 1)
		{
			string indent = AppUtilities.GetLineBreaks(trailingCount - 1);
			stream.WriteLine(indent);
		}
	}

	private void WriteTrailingLines(StreamWriter stream, TextToken token)
	{
		WriteTrailingLines(stream, token.LineBreakCount);
	}

	/// <summary>
	/// Writes a whole changed line.
	/// </summary>
	public void WriteDiffLine(TextToken token, DiffSide side, ChangeType changeType, CellMarker marker, bool recordMarker)
	{
		char[] text = (side == DiffSide.Left) ? originalText : modifiedText;

		string markerTag;
		int markerIndex;
		string ruleOpenTag = GetRuleDescriptionOpenTags(side,
			changeType,
			marker,
			null,
			token,
			out markerTag,
			out markerIndex,
			false);

		// Recording is left to the caller through recordMarker; a line without a marker gives -1
		// and is never added.
		if(recordMarker && markerIndex != -1)
		{
			markerIndices.Add(markerIndex);
		}

		StreamWriter stream;

		if(isSingleStream)
		{
			stream = inlineStream;

			if(useTables && !isInlineTableOpen)
			{
				stream.WriteLine(ResourceStrings.GetString(10183));
				isInlineTableOpen = true;
			}

			// In single-stream mode an aligned line is written only from the left side. Its row
			// then carries both line numbers.
			bool isMoved = marker == CellMarker.Aligned;
			if(isMoved && side == DiffSide.Right)
			{
				return;
			}

			if(useTables)
			{
				string rowLabel;

				if(side == DiffSide.Left && isMoved)
				{
					int ordinal = token.LineNumber;
					int otherOrdinal = GetModifiedToken(token).LineNumber;
					rowLabel = ordinal.ToString() + ResourceStrings.GetString(10191) + otherOrdinal.ToString();
				}
				else if(side == DiffSide.Left)
				{
					rowLabel = token.LineNumber.ToString();
				}
				else
				{
					rowLabel = ResourceStrings.GetString(10191) + token.LineNumber.ToString();
				}

				stream.WriteLine(string.Format(numberedRowFormat, rowLabel));
			}
		}
		else
		{
			// In separate streams each side opens its own table on first use, and every line gets
			// its own numbered row labelled with its own line number.
			stream = (side == DiffSide.Left) ? originalStream : modifiedStream;

			if(useTables && !isOriginalTableOpen && side == DiffSide.Left)
			{
				stream.WriteLine(ResourceStrings.GetString(10183));
				isOriginalTableOpen = true;
			}

			if(useTables && !isModifiedTableOpen && side == DiffSide.Right)
			{
				stream.WriteLine(ResourceStrings.GetString(10183));
				isModifiedTableOpen = true;
			}

			if(useTables)
			{
				stream.WriteLine(string.Format(numberedRowFormat, token.LineNumber.ToString()));
			}
		}

		// Unlike WriteSegment, a whole line opens and closes its segment and row itself, so no
		// open state is left behind.
		WriteLineBody(stream, token, text, markerTag, ruleOpenTag);
	}

	/// <summary>
	/// Writes one complete line: open tag, indent, marker and rule spans, escaped text, closing
	/// spans, trailing breaks, close tag, and the row end when tables are on.
	/// </summary>
	private void WriteLineBody(StreamWriter stream, TextToken token, char[] text, string markerTag, string ruleOpenTag)
	{
		stream.WriteLine(segmentOpenTag);

		if(token.IndentLength > 0)
		{
			AppUtilities.WriteIndent(stream, text, token.IndentStart, token.IndentLength);
		}

		if(markerTag != string.Empty)
		{
			stream.Write(markerTag);
		}

		stream.Write(ruleOpenTag);

		// Text is written when the token has special characters or a non-zero trimmed length. An
		// empty line with neither gets only the surrounding tags.
		if(token.HasHtmlSpecialChars)
		{
			AppUtilities.WriteEscapedHtml(stream, text, token.ContentStart, token.TrimmedLength);
		}
		else if(token.TrimmedLength > 0)
		{
			AppUtilities.WriteEscapedHtml(stream, text, token.ContentStart, token.TrimmedLength);
		}

		stream.WriteLine();

		string spanEnd = ResourceStrings.GetString(10188);
		stream.WriteLine(spanEnd);

		if(markerTag != string.Empty)
		{
			stream.WriteLine(spanEnd);
		}

		// Extra line breaks recorded on the token are restored here, inside the segment.
		WriteTrailingLines(stream, token);
		stream.WriteLine(segmentCloseTag);

		if(useTables)
		{
			stream.WriteLine(ResourceStrings.GetString(10228));
		}
	}

	/// <summary>
	/// Left blocks look in the modified table and right blocks in the original table. Both lookups
	/// index with block.NewFirst.
	/// </summary>
	private DiffBlock GetCounterpartBlock(DiffBlock block, DiffSide side)
	{
		if(side == DiffSide.Left)
		{
			return GetModifiedBlock(block);
		}

		return GetOriginalBlock(block);
	}

	private DiffBlock GetModifiedBlock(DiffBlock block)
	{
		int index = block.NewFirst;
		TextSpan span = modifiedTable[index];
		return span.Block;
	}

	private DiffBlock GetOriginalBlock(DiffBlock block)
	{
		int index = block.NewFirst;
		TextSpan span = originalTable[index];
		return span.Block;
	}

	/// <summary>
	/// MatchIndex is the index of the paired token in the opposite side's token list.
	/// </summary>
	private TextToken GetCounterpartToken(TextToken token,
		DiffSide side)
	{
		if (side == DiffSide.Right)
		{
			return GetOriginalToken(token);
		}
		else
		{
			return GetModifiedToken(token);
		}
	}
	private TextToken GetOriginalToken(TextToken token)
	{
		int tempIndex = token.MatchIndex;
		return originalTokens[tempIndex];
	}
	private TextToken GetModifiedToken(TextToken token)
	{
		int tempIndex = token.MatchIndex;
		return modifiedTokens[tempIndex];
	}

	private DiffSide GetOppositeSide(DiffSide side)
	{
		if(side == DiffSide.Left)
		{
			return DiffSide.Right;
		}
		else
		{
			return DiffSide.Left;
		}
	}

	/// <summary>
	/// The parameter named changeType actually selects the side. Returns false when an aligned
	/// neighbour (the span just before OldFirst or just after OldLast) has a counterpart in the
	/// other table whose adjacent entry is null. Example: OldFirst 5 with an aligned span 4 whose
	/// Column leads to an entry with Order 9 returns false if otherTable[10] is null.
	/// </summary>
	private bool IsLineAdded(DiffBlock block,
		DiffSide changeType)
	{
		ChainNodeList thisTable;
		ChainNodeList otherTable;

		if(changeType == DiffSide.Left)
		{
			thisTable = originalTable;
			otherTable = modifiedTable;
		}
		else
		{
			thisTable = modifiedTable;
			otherTable = originalTable;
		}

		// Skipped for a block starting at index 0, which has no previous span.
		int lineNumber = block.OldFirst;
		if((lineNumber - 1) >= 0)
		{
			TextSpan prevSpan = thisTable[lineNumber - 1];
			DiffBlock prevBlock = prevSpan.Block;
			if(prevBlock.Marker == CellMarker.Aligned)
			{
				TextSpan prevInOtherTable = otherTable[prevSpan.Column];
				int lastIndex = otherTable.Count - 1;
				int indexToCheck = prevInOtherTable.Order + 1;
				if( (indexToCheck <= lastIndex) && (otherTable[indexToCheck] == null))
				{
					return false;
				}
			}
		}

		// Skipped for a block ending on the table's last index, which has no next span.
		lineNumber = block.OldLast;
		if((lineNumber+1) < thisTable.Count)
		{
			TextSpan nextSpan = thisTable[lineNumber + 1];
			DiffBlock nextBlock = nextSpan.Block;
			if(nextBlock.Marker == CellMarker.Aligned)
			{
				TextSpan nextInOtherTable = otherTable[nextSpan.Column];

				int prevIndexToCheck = nextInOtherTable.Order - 1;
				if((prevIndexToCheck >= 0 ) && (otherTable[prevIndexToCheck] == null))
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Returns the rule opening tag and produces the marker tag and id. Exactly one of block and
	/// token is non-null: WriteSegment passes the block, WriteDiffLine passes the token.
	/// </summary>
	private string GetRuleDescriptionOpenTags(DiffSide side,
		ChangeType changeType,
		CellMarker marker,
		DiffBlock block,
		TextToken token,
		out string markerTag,
		out int markerIndex,
		bool isWhiteSpaceOnly)
	{
		markerTag = string.Empty;
		markerIndex = -1;

		string ruleOpenTag;
		bool needsMarker;
		bool isPaired;

		if(side == DiffSide.Left)
		{
			ruleOpenTag = GetOriginalRuleTag(changeType, marker, out needsMarker, out isPaired, isWhiteSpaceOnly);
		}
		else
		{
			ruleOpenTag = GetModifiedRuleTag(changeType, marker, out needsMarker, out isPaired, isWhiteSpaceOnly);
		}

		// isWhiteSpaceOnly is false on every WriteDiffLine call, so block is dereferenced here
		// only when it is non-null. A whitespace-only SpanChanged block that IsLineAdded rejects
		// gets a fixed tag and no marker.
		if(isWhiteSpaceOnly && block.Owner == ChangeType.SpanChanged && !IsLineAdded(block, side))
		{
			needsMarker = false;
			ruleOpenTag = ResourceStrings.GetString(10233);
		}

		if(!needsMarker)
		{
			return ruleOpenTag;
		}

		string markerFormat = ResourceStrings.GetString(10210);

		// An unpaired marker takes one fresh id and records one side.
		if(!isPaired)
		{
			markerSides.Add(side);
			markerIndex = nextMarkerId;
			markerTag = string.Format(markerFormat, nextMarkerId++);
			return ruleOpenTag;
		}

		// The counterpart side stored a reserved id on this block or token when it was written
		// first. That id is reused without touching markerSides, because it was already added
		// then.
		int existingId = (block != null) ? block.Cursor : token.MarkerId;
		if(existingId != -1)
		{
			markerIndex = existingId;
			markerTag = string.Format(markerFormat, existingId);
			return ruleOpenTag;
		}

		// First side of a pair: record both sides in id order. Example: with nextMarkerId 4, this
		// side gets 4, the counterpart stores 5, and nextMarkerId becomes 6.
		markerSides.Add(side);
		markerSides.Add(GetOppositeSide(side));
		markerIndex = nextMarkerId;
		markerTag = string.Format(markerFormat, nextMarkerId++);

		if(block != null)
		{
			DiffBlock counterpartBlock = GetCounterpartBlock(block, side);
			counterpartBlock.Cursor = nextMarkerId++;
		}
		else
		{
			TextToken counterpartToken = GetCounterpartToken(token, side);
			counterpartToken.MarkerId = nextMarkerId++;
		}

		return ruleOpenTag;
	}

	/// <summary>
	/// Changed kinds get the deleted color; matched or moved kinds get no marker when aligned, and
	/// a paired marker when MovedUp or MovedDown. Any other marker throws. useBackground picks the
	/// Style variant over the Span variant.
	/// </summary>
	private string GetOriginalRuleTag(ChangeType changeType,
		CellMarker marker,
		out bool needsMarker,
		out bool isPaired,
		bool useBackground)
	{
		string ruleOpenTag = ResourceStrings.GetString(10001);
		needsMarker = true;
		isPaired = false;

		// A kind not listed keeps the resource default tag with an unpaired marker.
		switch(changeType)
		{
			case ChangeType.SpanChanged:
			case ChangeType.TokenChanged:
				ruleOpenTag = useBackground ? deletedStyle : deletedSpan;
				break;

			case ChangeType.TokenMatched:
			case ChangeType.TokenMoved:
			case ChangeType.SpanMatched:
			case ChangeType.SpanMoved:
				if(marker == CellMarker.Aligned)
				{
					ruleOpenTag = notChangedSpan;
					needsMarker = false;
				}
				else if(marker == CellMarker.MovedUp)
				{
					ruleOpenTag = useBackground ? originalChangedStyle : originalChangedSpan;
					isPaired = true;
				}
				else if(marker == CellMarker.MovedDown)
				{
					ruleOpenTag = useBackground ? originalConflictStyle : originalConflictSpan;
					isPaired = true;
				}
				else
				{
					throw new CompareException(ResourceStrings.GetString(10010));
				}
				break;

			// None is never valid input and always throws.
			case ChangeType.None:
				throw new CompareException(ResourceStrings.GetString(10016));
		}

		return ruleOpenTag;
	}

	/// <summary>
	/// Mirror of GetOriginalRuleTag for the modified side, using the added color and the
	/// modified-side moved tags.
	/// </summary>
	private string GetModifiedRuleTag(ChangeType changeType,
		CellMarker marker,
		out bool needsMarker,
		out bool isPaired,
		bool useBackground)
	{
		string ruleOpenTag = ResourceStrings.GetString(10099);
		needsMarker = true;
		isPaired = false;

		switch(changeType)
		{
			case ChangeType.SpanChanged:
			case ChangeType.TokenChanged:
				ruleOpenTag = useBackground ? addedStyle : addedSpan;
				break;

			case ChangeType.TokenMatched:
			case ChangeType.TokenMoved:
			case ChangeType.SpanMatched:
			case ChangeType.SpanMoved:
				if(marker == CellMarker.Aligned)
				{
					ruleOpenTag = notChangedSpan;
					needsMarker = false;
				}
				else if(marker == CellMarker.MovedUp)
				{
					ruleOpenTag = useBackground ? modifiedChangedStyle : modifiedChangedSpan;
					isPaired = true;
				}
				else if(marker == CellMarker.MovedDown)
				{
					ruleOpenTag = useBackground ? modifiedConflictStyle : modifiedConflictSpan;
					isPaired = true;
				}
				else
				{
					throw new CompareException(ResourceStrings.GetString(10108));
				}
				break;

			case ChangeType.None:
				throw new CompareException(ResourceStrings.GetString(9858));
		}

		return ruleOpenTag;
	}
}

/*
 * Compares two texts and writes the result as HTML files. The constructor copies both texts into
 * char arrays, with lowercased copies when case is ignored, and Compare runs the pipeline. Compare
 * splits both sides into tokens and matches them in one or more LCS passes. It can also build word
 * or character spans and match those. It then groups consecutive entries into DiffBlocks,
 * classifies matched blocks as aligned, moved up or moved down, and renders both span lists. The
 * marker-classifying passes walk only the left spans and copy each marker onto the right partner
 * reached through MatchFirst or NewFirst.
 */
using System;
using System.IO;
using System.Collections.Generic;

internal sealed class SequenceDiffer {
	private HtmlRenderOptions options;

	private char[] leftChars;
	private char[] rightChars;
	/// <summary>
	/// Arrays used for matching. When foldCase is false they refer to the same arrays as leftChars
	/// and rightChars; otherwise they hold lowercased copies, so displayed text keeps its case
	/// while matching ignores it.
	/// </summary>
	private char[] leftCompareChars;
	private char[] rightCompareChars;
	private bool foldCase;
	private bool composite;

	/// <summary>
	/// indexWriter is always opened by Compare, plus either compositeWriter alone or leftWriter and
	/// rightWriter. Compare closes whichever are open and sets all four back to null.
	/// </summary>
	private StreamWriter indexWriter;
	private StreamWriter compositeWriter;
	private StreamWriter leftWriter;
	private StreamWriter rightWriter;
	private TokenList leftTokens;
	private TokenList rightTokens;
	/// <summary>
	/// Span lists built over the token lists. Null entries act as separators that every block walk
	/// skips, and block OldFirst/OldLast values are used as indices into these lists.
	/// </summary>
	private ChainNodeList leftSpans;
	private ChainNodeList rightSpans;
	private bool looksLikeCode;
	/// <summary>
	/// renderer and pendingBlocks exist only while Render runs. pendingFlushed records whether the
	/// left buffer has already been written in the current stretch between left-side switches.
	/// </summary>
	private DiffHtmlRenderer renderer;
	private List<DiffBlock> pendingBlocks;
	private bool pendingFlushed;

	/// <summary>
	/// Copies both texts and clears each string from settings once copied. DoEvents runs between
	/// the two sides; if cancellation has been requested by then, the constructor returns with
	/// rightChars and rightCompareChars still null.
	/// </summary>
	public SequenceDiffer(HtmlRenderOptions settings) {
		options = settings;

		foldCase = settings.IgnoreCase;
		composite = settings.Composite;

		leftChars = settings.LeftText.ToCharArray();
		if (foldCase) {
			leftCompareChars = settings.LeftText.ToLower().ToCharArray();
		} else {
			leftCompareChars = leftChars;
		}

		settings.LeftText = null;

		AppContext.GetInstance().DoEvents();

		if (AppFlags.CancelRequested) {
			return;
		}

		rightChars = settings.RightText.ToCharArray();
		if (foldCase) {
			rightCompareChars = settings.RightText.ToLower().ToCharArray();
		} else {
			rightCompareChars = rightChars;
		}

		settings.RightText = null;
	}

	/// <summary>
	/// Runs the full comparison and writes its files under folder. The order of steps matters
	/// because each stage reads fields the previous one set: tokens, then ids, then spans, then
	/// blocks, then markers. Writers are closed in the finally block even when a step throws. The
	/// return value is the same resource string used as the index file's name suffix.
	/// </summary>
	public string Compare(DirectoryInfo folder, string header) {
		string basePath;

		try {
			// basePath is the folder path plus a resource suffix; each output file appends its own
			// suffix to it.
			basePath = folder.FullName + ResourceStrings.GetString(14996);
			indexWriter = AppUtilities.CreateLogWriter(basePath + ResourceStrings.GetString(14994));

			if (composite) {
				compositeWriter = AppUtilities.CreateLogWriter(basePath + ResourceStrings.GetString(14990));
			} else {
				leftWriter = AppUtilities.CreateLogWriter(basePath + ResourceStrings.GetString(15014));
				rightWriter = AppUtilities.CreateLogWriter(basePath + ResourceStrings.GetString(15071));
			}

			SplitTokens();
			AssignTokenIds();

			// Set before the header and HTML heads are written, because WriteHtmlHead chooses its
			// string from it.
			looksLikeCode = leftTokens.LooksLikeCode() || rightTokens.LooksLikeCode();
			WriteHeader(header);

			BeginHtml();

			int tokenMatches, tokenLevel, tokenLength;
			bool repeat = options.FindMovedRegions;
			// Only first-pass statistics come back. tokenMatches is the pair count, tokenLevel is
			// the sum of WordCount and tokenLength is the sum of TrimmedLength over the left
			// tokens matched in that pass.
			MatchTokens(repeat, out tokenMatches, out tokenLevel, out tokenLength);

			// Created after token matching has set each token's Kind and MatchIndex, which
			// BuildBlocks later reads through span.Owner.
			leftSpans = new ChainNodeList(leftTokens, options.Formatting);
			rightSpans = new ChainNodeList(rightTokens, options.Formatting);

			int spanMatches = 0;

			// In Tokens mode no span matching happens, so spanMatches stays 0.
			if (options.Formatting != DiffMode.Tokens) {
				if (options.Formatting == DiffMode.Words) {
					AssignSpanIndices();
				}

				MatchSpans(repeat, out spanMatches);
				// Reads the Highlight and Column values that MatchSpans set, so it must follow it.
				DropShortRuns();
			}

			BuildBlocks();

			// The limit is compared with spanMatches in ClassifyMoves. It is the first pass's
			// summed WordCount for Tokens and Words and the summed TrimmedLength otherwise. In
			// Tokens mode spanMatches is 0, so any nonnegative limit selects token-based
			// alignment.
			int limit;
			if (options.Formatting == DiffMode.Tokens) {
				limit = tokenLevel;
			} else if (options.Formatting == DiffMode.Words) {
				limit = tokenLevel;
			} else {
				limit = tokenLength;
			}
			ClassifyMoves(limit, spanMatches);

			// Reads the MovedUp and MovedDown markers set by ClassifyMoves, so it must come after
			// it.
			if (options.Formatting != DiffMode.Tokens
				&& options.FindMovedRegions == true) {
				MarkOverlaps();
			}

			// Render fills pageBreaks as it goes; the breaks are sorted before PagedIndexWriter
			// uses them.
			List<int> pageBreaks = new List<int>(100);
			List<DiffSide> sides = Render(pageBreaks);

			pageBreaks.Sort();
			PagedIndexWriter writer = new PagedIndexWriter(composite, sides, pageBreaks, basePath, options.IgnoreCase, leftTokens, rightTokens);

			writer.WritePages();

			EndHtml();
		} finally {
			if (indexWriter != null) {
				indexWriter.Flush();
				indexWriter.Close();
			}

			if (compositeWriter != null) {
				compositeWriter.Flush();
				compositeWriter.Close();
			}

			if (leftWriter != null) {
				leftWriter.Flush();
				leftWriter.Close();
			}

			if (rightWriter != null) {
				rightWriter.Flush();
				rightWriter.Close();
			}

			indexWriter = compositeWriter = leftWriter = rightWriter = null;
		}

		return ResourceStrings.GetString(14994);
	}

	/// <summary>
	/// Writes one entry per token, each followed by a separator line. Composite output puts the
	/// left tokens, a divider and then the right tokens into one file using token.Key. Separate
	/// output writes each side to its own file using GetHashCode.
	/// </summary>
	private void DumpTokens() {
		if (composite) {
			foreach (TextToken token in leftTokens) {
				compositeWriter.WriteLine(ResourceStrings.GetString(15048) + token.Key + ResourceStrings.GetString(15093) + token + ResourceStrings.GetString(15091));
				compositeWriter.WriteLine(ResourceStrings.GetString(15089));
			}
			compositeWriter.WriteLine(ResourceStrings.GetString(15098));
			foreach (TextToken token in rightTokens) {
				compositeWriter.WriteLine(ResourceStrings.GetString(15048) + token.Key + ResourceStrings.GetString(15093) + token + ResourceStrings.GetString(15091));
				compositeWriter.WriteLine(ResourceStrings.GetString(15089));
			}
		} else {
			foreach (TextToken token in leftTokens) {
				leftWriter.WriteLine(ResourceStrings.GetString(15048) + token.GetHashCode() + ResourceStrings.GetString(15093) + token + ResourceStrings.GetString(15091));
				leftWriter.WriteLine(ResourceStrings.GetString(15089));
			}

			foreach (TextToken token in rightTokens) {
				rightWriter.WriteLine(ResourceStrings.GetString(15048) + token.GetHashCode() + ResourceStrings.GetString(15093) + token + ResourceStrings.GetString(15091));
				rightWriter.WriteLine(ResourceStrings.GetString(15089));
			}
		}
	}

	/// <summary>
	/// Both lists share one dictionary and the running nextId, so the right side's ids continue
	/// after the left's and both sides use the same table. The initial capacity is a prime sized
	/// for the combined token count.
	/// </summary>
	private void AssignTokenIds() {
		int nextId = 0;
		int capacity = AppUtilities.GetPrimeCapacity(leftTokens.Count + rightTokens.Count);
		Dictionary<TextToken, int> ids = new Dictionary<TextToken, int>(capacity);
		nextId = leftTokens.AssignIds(ids, nextId);
		rightTokens.AssignIds(ids, nextId);
	}

	/// <summary>
	/// Same scheme for spans, called only in Words mode after the span lists exist. The initial
	/// capacity is capped at 20000; a Dictionary grows past its initial capacity, so the cap only
	/// limits preallocation.
	/// </summary>
	private void AssignSpanIndices() {
		int nextId = 0;
		int total = leftSpans.LinkCount + rightSpans.LinkCount;
		int size = (total < 20000) ? total : 20000;
		int capacity = AppUtilities.GetPrimeCapacity(size);
		Dictionary<TextSpan, int> ids = new Dictionary<TextSpan, int>(capacity);

		nextId = leftSpans.AssignIndices(ids, nextId);
		rightSpans.AssignIndices(ids, nextId);
	}

	/// <summary>
	/// Each splitter gets the comparison chars and the display chars; without case folding both
	/// arguments are the same array.
	/// </summary>
	private void SplitTokens() {
		TokenSplitter leftSplitter = new TokenSplitter(leftCompareChars, leftChars, false);
		leftTokens = leftSplitter.Split();

		TokenSplitter rightSplitter = new TokenSplitter(rightCompareChars, rightChars, false);
		rightTokens = rightSplitter.Split();
	}

	/// <summary>
	/// Writes one formatted line to the index file. Composite output uses a four-argument format;
	/// otherwise one of two six-argument formats is chosen by SideBySide.
	/// </summary>
	private void WriteHeader(string title) {
		string text;
		string format;

		if (composite) {
			text = string.Format(
						ResourceStrings.GetString(14874),
						ResourceStrings.GetString(14827) + title,
						ResourceStrings.GetString(14595),
						ResourceStrings.GetString(14650),
						ResourceStrings.GetString(14674));
		} else {
			format = options.SideBySide ? ResourceStrings.GetString(16258) : ResourceStrings.GetString(14680);
			text = string.Format(
						format,
						ResourceStrings.GetString(14827) + title,
						ResourceStrings.GetString(14595),
						ResourceStrings.GetString(16076),
						ResourceStrings.GetString(16101),
						ResourceStrings.GetString(16108),
						ResourceStrings.GetString(15877));
		}

		indexWriter.WriteLine(text);
	}

	/// <summary>
	/// Opens the HTML output on each writer in use; EndHtml closes the same set.
	/// </summary>
	private void BeginHtml() {
		if (composite) {
			WriteHtmlHead(compositeWriter, ResourceStrings.GetString(15884));
		} else {
			WriteHtmlHead(leftWriter, ResourceStrings.GetString(15929));
			WriteHtmlHead(rightWriter, ResourceStrings.GetString(15904));
		}
	}

	private void EndHtml() {
		if (composite) {
			WriteHtmlEnd(compositeWriter);
		} else {
			WriteHtmlEnd(leftWriter);
			WriteHtmlEnd(rightWriter);
		}
	}

	/// <summary>
	/// The second format argument switches between two strings on looksLikeCode, which must be set
	/// before this runs.
	/// </summary>
	private void WriteHtmlHead(StreamWriter writer, string name) {
		string line = string.Format(ResourceStrings.GetString(15959),
					name,
					looksLikeCode ? ResourceStrings.GetString(15637) : ResourceStrings.GetString(15812));
		writer.WriteLine(line);
	}

	private void WriteHtmlEnd(StreamWriter writer) {
		writer.WriteLine(ResourceStrings.GetString(15643));
	}

	private void MarkOverlaps() {
		MarkOverlaps(leftSpans);
		MarkOverlaps(rightSpans);
	}

	/// <summary>
	/// Scans runs of span-level blocks between null separators. A run's moved blocks are selected
	/// when its partner positions go backwards (crossed) and it has more than one block moved up or
	/// more than one moved down. Example: blocks with NewFirst 5, 9, 3 cross at 3, because 3 is
	/// below the previous position 9.
	/// </summary>
	private void MarkOverlaps(ChainNodeList spans) {
		Strings.Localize(ResourceStrings.GetString(15710));

		bool crossed = false;
		int movedUp = 0;
		int movedDown = 0;
		int lastPosition = -1;
		int runStart = -1;

		for (int i = 0, last = spans.Count - 1; i <= last; i++) {
			TextSpan span = spans[i];

			if (span != null) {
				DiffBlock block = span.Block;

				// Token-level blocks neither start a run nor reset it; they are only skipped.
				ChangeType type = block.Owner;
				if (type == ChangeType.SpanChanged || type == ChangeType.SpanMatched || type == ChangeType.SpanMoved) {
					if (runStart == -1) {
						runStart = i;
					}

					CellMarker marker = block.Marker;
					if (marker == CellMarker.MovedUp) {
						movedUp += 1;
					} else if (marker == CellMarker.MovedDown) {
						movedDown += 1;
					}

					// Changed blocks have no partner position, so only matched and moved blocks
					// feed the crossing check.
					if (type != ChangeType.SpanChanged) {
						if (block.NewFirst < lastPosition) {
							crossed = true;
						}

						lastPosition = block.NewFirst;
					}
				}

				// Jumps to the block's last span; the loop increment then moves past the block, so
				// each block is seen once.
				i = block.OldLast;
			} else {
				// A null separator ends the run: the run is judged, then every counter is reset.
				if (crossed) {
					if (movedUp > 1 || movedDown > 1) {
						if (runStart != -1) {
							SelectRange(spans, runStart, i - 1);
						}
					}
				}

				crossed = false;

				movedUp = movedDown = 0;

				lastPosition = -1;
				runStart = -1;
			}
		}
	}

	/// <summary>
	/// Walks the range block by block and sets IsSelected only on blocks marked MovedUp or
	/// MovedDown. It dereferences every span it lands on, so the range must hold no null spans.
	/// Ranges from MarkOverlaps meet this because nulls end its runs.
	/// </summary>
	private void SelectRange(ChainNodeList spans, int first, int last) {
		int i = first;
		while (i <= last) {
			TextSpan span = spans[i];
			DiffBlock block = span.Block;

			CellMarker marker = block.Marker;
			if (marker == CellMarker.MovedUp) {
				block.IsSelected = true;
			} else if (marker == CellMarker.MovedDown) {
				block.IsSelected = true;
			}

			i = block.OldLast + 1;
		}
	}

	/// <summary>
	/// Interleaves both span lists into renderer output, one block at a time, using side, step and
	/// state as a small state machine. On the left, blocks are written until an aligned block is
	/// met. Control then jumps to the right (Paired, Following), writes right blocks up to and
	/// including its aligned partner, and toggles back so the left's aligned block is written next.
	/// Once the left list is exhausted, the rest of the right list is written in state Exhausted.
	/// </summary>
	private List<DiffSide> Render(List<int> pageBreaks) {
		if (options.Comparison == ComparisonMode.Context) {
			// WriteTokens checks IsMarked in Context mode, so the marking must happen before
			// rendering.
			MarkContext();
		}

		List<DiffSide> sides = new List<DiffSide>(100);

		renderer = new DiffHtmlRenderer(options, leftChars, rightChars,
								 compositeWriter, leftWriter, rightWriter, leftSpans, rightSpans, leftTokens, rightTokens,
								 looksLikeCode, sides, pageBreaks, options.Formatting);

		pendingFlushed = false;

		pendingBlocks = new List<DiffBlock>();
		int leftIndex = 0;
		int rightIndex = 0;
		int leftLast = leftSpans.Count - 1;
		int rightLast = rightSpans.Count - 1;

		DiffSide side = DiffSide.Left;
		StepKind step = StepKind.None;
		StepState state = StepState.None;

		// toggle requests a side flip after the current index advances. resumeRight records that a
		// span-level aligned pair was just written on the right, so the left's next separator
		// first sends control back to finish the right's stretch.
		bool toggle = false;
		bool resumeRight = false;

		Strings.Localize(ResourceStrings.GetString(15722));

		while (leftIndex <= leftLast || rightIndex <= rightLast) {
			toggle = false;

			// From here on every iteration renders the right side in state Exhausted.
			if (leftIndex > leftLast) {
				side = DiffSide.Right;
				step = StepKind.Exhausted;
				state = StepState.Exhausted;
			}

			// If the right is used up while the left still has spans, control falls back to the
			// left.
			if (side == DiffSide.Right && rightIndex > rightLast) {
				side = DiffSide.Left;
			}

			TextSpan span;
			if (DiffSide.Left == side) {
				span = leftSpans[leftIndex];
			} else {
				span = rightSpans[rightIndex];
			}
			if (span == null) {
				if (side == DiffSide.Left) {
					// Resume means the right stretch has already been finished, so the left
					// separator can now be passed.
					if (step == StepKind.Resume) {
						step = StepKind.None;
						SwitchSide(side);
					} else {
						// The left separator is not consumed: control goes to the right in state
						// Returning and the left index stays put, so this separator is revisited
						// with step Resume.
						if (resumeRight) {
							side = DiffSide.Right;
							step = StepKind.Resume;
							state = StepState.Returning;
							continue;
						}

						SwitchSide(side);
					}
				} else {
					// In state None a right separator writes nothing; only the right index
					// advances.
					resumeRight = false;
					if (state == StepState.Exhausted) {
						SwitchSide(side);
					} else if (state == StepState.Following) {
						SwitchSide(side);
					} else if (state == StepState.Returning) {
						// Returning ends at the right separator: state resets and toggle hands
						// control back to the left, which is still on its separator.
						SwitchSide(side);

						state = StepState.None;
						toggle = true;
					}
				}
			} else {
				DiffBlock block = span.Block;

				CellMarker marker = block.Marker;

				if (block.Owner == ChangeType.TokenMatched
					|| block.Owner == ChangeType.TokenMoved
					|| block.Owner == ChangeType.TokenChanged) {
					// Right-side token blocks are accepted only in Exhausted or Following; any
					// other state raises CompareException.
					if (side == DiffSide.Right) {
						if (state == StepState.Exhausted) {
							WriteTokens(block, side);
						} else if (state == StepState.Following) {
							WriteTokens(block, side);
							if (marker == CellMarker.Aligned) {
								state = StepState.None;
								toggle = true;
							}
						} else if (state == StepState.Returning) {
							throw new CompareException(ResourceStrings.GetString(15526));
						} else {
							throw new CompareException(ResourceStrings.GetString(15362));
						}
					}

					if (side == DiffSide.Left) {
						if (marker == CellMarker.Aligned) {
							// Paired means the right side has already been written up to the
							// partner, so this aligned block is written now.
							if (step == StepKind.Paired) {
								WriteTokens(block, side);
								step = StepKind.None;
							} else if (step == StepKind.Resume) {
								throw new CompareException(ResourceStrings.GetString(15447));
							} else {
								// First visit to an aligned block: it is left unwritten, and
								// control returns to it after the right's partner is out.
								side = DiffSide.Right;
								step = StepKind.Paired;
								state = StepState.Following;
								continue;
							}
						} else {
							WriteTokens(block, side);
						}
					}
				} else if (block.Owner == ChangeType.SpanMatched
					|| block.Owner == ChangeType.SpanMoved
					|| block.Owner == ChangeType.SpanChanged) {
					if (side == DiffSide.Right) {
						if (state == StepState.Exhausted) {
							WriteBlock(block, side);
						} else if (state == StepState.Following) {
							WriteBlock(block, side);
							if (marker == CellMarker.Aligned) {
								resumeRight = true;
								state = StepState.None;
								toggle = true;
							}
						} else if (state == StepState.Returning) {
							// While Returning, the right writes blocks up to its next aligned
							// block and leaves that block for the next pairing, handing control to
							// the left without advancing.
							if (marker == CellMarker.Aligned) {
								state = StepState.None;
								side = DiffSide.Left;
								continue;
							} else {
								WriteBlock(block, side);
							}
						} else {
							throw new CompareException(ResourceStrings.GetString(15362));
						}
					}

					if (side == DiffSide.Left) {
						if (marker == CellMarker.Aligned) {
							if (step == StepKind.Paired) {
								WriteBlock(block, side);
								step = StepKind.None;
							} else {
								side = DiffSide.Right;
								step = StepKind.Paired;
								state = StepState.Following;
								continue;
							}
						} else {
							WriteBlock(block, side);
						}
					}
				} else {
					throw new CompareException(ResourceStrings.GetString(13230));
				}

				// OldLast is the block's last span index; the shared increment below then moves
				// past the whole block.
				if (DiffSide.Left == side) {
					leftIndex = block.OldLast;
				} else {
					rightIndex = block.OldLast;
				}
			}

			// Branches that continue skip this increment, so their span is visited again.
			if (DiffSide.Left == side) {
				leftIndex += 1;
			} else {
				rightIndex += 1;
			}

			if (toggle) {
				if (DiffSide.Left == side) {
					side = DiffSide.Right;
				} else {
					side = DiffSide.Left;
				}
			}
		}

		renderer.CloseOpenTags();

		renderer = null;

		pendingBlocks = null;

		return sides;
	}

	/// <summary>
	/// When called for the left side, the buffered left blocks are written before the renderer
	/// switches, and buffering is re-armed for the left's next stretch.
	/// </summary>
	private void SwitchSide(DiffSide side) {
		if (DiffSide.Left == side) {
			FlushPending();

			pendingFlushed = false;
		}

		renderer.SwitchSide(side);
	}

	/// <summary>
	/// Before the first aligned block of a stretch, left-side span blocks are held in
	/// pendingBlocks. The aligned block flushes them and is written after them; later left blocks
	/// in the stretch go straight out, and right-side blocks are always written at once. Example:
	/// left blocks changed A, changed B, aligned C produce nothing for A and B until C arrives,
	/// after Render has written the right's blocks up to C's partner.
	/// </summary>
	private void WriteBlock(DiffBlock block, DiffSide side) {
		if (DiffSide.Left == side && !pendingFlushed) {
			if (block.Marker == CellMarker.Aligned) {
				FlushPending();
				pendingFlushed = true;
			} else {
				pendingBlocks.Add(block);
				return;
			}
		}
		renderer.WriteSegment(block, side);
	}

	/// <summary>
	/// Writes the buffered blocks in arrival order as left-side segments, then empties the buffer.
	/// </summary>
	private void FlushPending() {
		foreach (DiffBlock block in pendingBlocks) {
			renderer.WriteSegment(block, DiffSide.Left);
		}

		pendingBlocks.Clear();
	}

	/// <summary>
	/// Writes a token-level block line by line, filtered by comparison mode. ChangesOnly drops
	/// aligned blocks, PendingOnly keeps only Pending blocks, and Context writes aligned lines only
	/// where MarkContext marked them. firstLine is true for the first line actually written, not
	/// for the block's first line.
	/// </summary>
	private void WriteTokens(DiffBlock block, DiffSide side) {
		ComparisonMode mode = options.Comparison;
		int first;
		int last;
		TokenList tokens;
		bool aligned;
		bool firstLine;
		int i;
		TextToken token;
		switch (mode) {
		case ComparisonMode.ChangesOnly:
			if (block.Marker == CellMarker.Aligned) {
				return;
			}
			break;
		case ComparisonMode.PendingOnly:
			// PendingOnly is rejected with CompareException unless FindMovedRegions is on.
			if (!options.FindMovedRegions) {
				throw new CompareException(ResourceStrings.GetString(13297));
			}
			if (block.Marker != CellMarker.Pending) {
				return;
			}
			break;
		}

		// AnchorLine to AnchorLineEnd is an inclusive range of indices into the token list of the
		// side being written.
		first = block.AnchorLine;
		last = block.AnchorLineEnd;
		if (DiffSide.Left == side) {
			tokens = leftTokens;
		} else {
			tokens = rightTokens;
		}
		aligned = block.Marker == CellMarker.Aligned;
		firstLine = true;
		for (i = first; i <= last; i++) {
			token = tokens[i];

			if (mode != ComparisonMode.Context || !aligned || token.IsMarked) {
				renderer.WriteDiffLine(token, side, block.Owner, block.Marker, firstLine);

				firstLine = false;
			}
		}
	}

	/// <summary>
	/// Marks context on both sides, lines after changes first and then lines before them. Each
	/// marked token also marks its partner in the other list, so both panes show the same context.
	/// </summary>
	private void MarkContext() {
		MarkForward(leftSpans, leftTokens, rightTokens);
		MarkBackward(leftSpans, leftTokens, rightTokens);

		MarkForward(rightSpans, rightTokens, leftTokens);
		MarkBackward(rightSpans, rightTokens, leftTokens);
	}

	/// <summary>
	/// After any block that is not an aligned token match or token move, resets the budget to
	/// ContextLines and spends it on the following aligned token blocks, starting at their first
	/// line. The budget carries across consecutive aligned blocks. Example: with ContextLines 3, a
	/// change followed by aligned blocks of 2 and 4 lines marks both lines of the first and one
	/// line of the second. Aligned blocks before the first change get nothing, because remaining
	/// starts at 0.
	/// </summary>
	private void MarkForward(ChainNodeList spans, TokenList tokens, TokenList others) {
		int i = 0;
		int last = spans.Count - 1;
		bool afterChange = false;
		int remaining = 0;
		for (; i <= last; i++) {
			TextSpan span = spans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (afterChange) {
					remaining = options.ContextLines;
				}
				afterChange = true;
				if (block.Owner == ChangeType.TokenMatched || block.Owner == ChangeType.TokenMoved) {
					if (block.Marker == CellMarker.Aligned) {
						if (remaining > 0) {
							MarkBlockForward(block, tokens, others, ref remaining);
						}
						afterChange = false;
					}
				}
				i = block.OldLast;
			}
		}
	}

	/// <summary>
	/// Marks lines from AnchorLine onward while count lasts. count is decremented before the check,
	/// so it ends at -1 when the budget runs out inside a block. others[token.MatchIndex] needs a
	/// partner for each token, which matched and moved token blocks carry from LinkTokens.
	/// </summary>
	private void MarkBlockForward(DiffBlock block, TokenList tokens, TokenList others, ref int count) {
		int first = block.AnchorLine;
		for (int last = block.AnchorLineEnd, i = first; i <= last; i++) {
			int previous;
			count = (previous = count) - 1;
			if (previous == 0) {
				return;
			}
			TextToken token = tokens[i];
			token.IsMarked = true;
			others[token.MatchIndex].IsMarked = true;
		}
	}

	/// <summary>
	/// Same budget rule, walking from AnchorLineEnd down to AnchorLine.
	/// </summary>
	private void MarkBlockBackward(DiffBlock block, TokenList tokens, TokenList others, ref int count) {
		int last = block.AnchorLineEnd;
		for (int first = block.AnchorLine, i = last; i >= first; i--) {
			int previous;
			count = (previous = count) - 1;
			if (previous == 0) {
				return;
			}
			TextToken token = tokens[i];
			token.IsMarked = true;
			others[token.MatchIndex].IsMarked = true;
		}
	}

	/// <summary>
	/// Mirror of MarkForward from the last span backwards, stepping to each block's OldFirst, so
	/// the lines just before a change are marked.
	/// </summary>
	private void MarkBackward(ChainNodeList spans, TokenList tokens, TokenList others) {
		int i = spans.Count - 1;
		bool afterChange = false;
		int remaining = 0;
		for (; i >= 0; i--) {
			TextSpan span = spans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (afterChange) {
					remaining = options.ContextLines;
				}
				afterChange = true;
				if (block.Owner == ChangeType.TokenMatched || block.Owner == ChangeType.TokenMoved) {
					if (block.Marker == CellMarker.Aligned) {
						if (remaining > 0) {
							MarkBlockBackward(block, tokens, others, ref remaining);
						}
						afterChange = false;
					}
				}
				i = block.OldFirst;
			}
		}
	}

	private void BuildBlocks() {
		BuildBlocks(leftSpans);
		BuildBlocks(rightSpans);
	}

	/// <summary>
	/// Groups consecutive non-null spans of one change type into DiffBlocks and points each span's
	/// Block at its group. Span-level entries (Kind 0) take their type from Highlight, the others
	/// from their token's Kind. Matched and moved groups extend only while both their own position
	/// and the partner position advance by one, so each group maps to one contiguous run on the
	/// other side.
	/// </summary>
	private void BuildBlocks(ChainNodeList spans) {
		Strings.Localize(ResourceStrings.GetString(13142));

		ChangeType current = ChangeType.None;
		DiffBlock block = null;
		TextToken token;
		ChangeType type;
		int order, column, line, match;

		foreach (TextSpan span in spans) {
			if (span != null) {
				token = span.Owner;
				if (span.Kind == 0) {
					type = ToChangeType(span.Highlight);
				} else {
					type = ToChangeType(token.Kind);
				}
				// A type change starts a new block. No mapped type is None, so the first non-null
				// span always creates a block before any branch below reads it.
				if (current != type) {
					current = ChangeType.None;
				} else if (type == ChangeType.SpanMatched || type == ChangeType.SpanMoved) {
					order = span.Order;
					column = span.Column;

					// Example: a block covering orders 4..5 mapped to columns 10..11 takes a span
					// with order 6 and column 12, while order 6 with column 15 starts a new block.
					if (order == block.OldLast + 1 && column == block.NewLastLine + 1) {
						block.End = span.EndIndex;
						block.OldLast = span.Order;
						block.NewLastLine = span.Column;
						span.Block = block;
					} else {
						current = ChangeType.None;
					}
				} else if (type == ChangeType.TokenMatched || type == ChangeType.TokenMoved) {
					line = token.LineIndex;
					match = token.MatchIndex;
					if (line == block.AnchorLineEnd + 1 && match == block.MatchLastLine + 1) {
						block.End = token.ContentEnd;
						block.OldLast = span.Order;
						block.AnchorLineEnd = token.LineIndex;
						block.MatchLastLine = token.MatchIndex;
						span.Block = block;
					} else {
						current = ChangeType.None;
					}
				} else if (type == ChangeType.TokenChanged) {
					// Token-changed spans join the current block with no contiguity check, even
					// across null separators.
					block.End = token.ContentEnd;
					block.OldLast = span.Order;
					block.AnchorLineEnd = token.LineIndex;
					span.Block = block;
				} else if (type == ChangeType.SpanChanged) {
					// Order is stored as OldLast and used elsewhere as a list index, so a null
					// separator between two changed spans leaves a gap here and starts a new
					// block.
					if (span.Order == block.OldLast + 1) {
						block.End = span.EndIndex;
						block.OldLast = span.Order;
						span.Block = block;
					} else {
						current = ChangeType.None;
					}
				} else {
					throw new CompareException(ResourceStrings.GetString(13129));
				}

				// Span-level blocks get line -1 and token-level blocks get the token's line;
				// matched and moved blocks also record where their partner starts.
				if (current == ChangeType.None) {
					current = type;
					if (span.Kind == 0) {
						block = new DiffBlock(type, span.StartIndex, span.EndIndex, span.Order, -1);
						if (type != ChangeType.SpanChanged) {
							block.NewFirst = span.Column;
							block.NewLastLine = span.Column;
						}
						span.Block = block;
					} else {
						block = new DiffBlock(type, token.ContentStart, token.ContentEnd, span.Order, token.LineIndex);
						if (type != ChangeType.TokenChanged) {
							block.MatchFirst = token.MatchIndex;
							block.MatchLastLine = token.MatchIndex;
						}
						span.Block = block;
					}
				}
			}
		}
	}

	/// <summary>
	/// Any value other than Unmatched or Matched maps to the moved type; the next overload does the
	/// same for tokens.
	/// </summary>
	private ChangeType ToChangeType(EditKind kind) {
		if (EditKind.Unmatched == kind) {
			return ChangeType.SpanChanged;
		} else if (kind == EditKind.Matched) {
			return ChangeType.SpanMatched;
		} else {
			return ChangeType.SpanMoved;
		}
	}

	private ChangeType ToChangeType(ChangeKind kind) {
		if (ChangeKind.Unmatched == kind) {
			return ChangeType.TokenChanged;
		} else if (kind == ChangeKind.Matched) {
			return ChangeType.TokenMatched;
		} else {
			return ChangeType.TokenMoved;
		}
	}

	/// <summary>
	/// Picks which matching anchors the alignment: token matches when limit is at least the
	/// first-pass span match count, span matches otherwise. Under FindMovedRegions it then
	/// classifies moved tokens, moved spans and reordered moves, in that order.
	/// </summary>
	private void ClassifyMoves(int limit, int matched) {
		bool preferTokens;
		if (limit >= matched) {
			preferTokens = true;
		} else {
			preferTokens = false;
		}

		string.Format(Strings.Localize(ResourceStrings.GetString(12947)), 1);
		if (preferTokens) {
			AlignByTokens();
		} else {
			AlignBySpans();
		}

		if (options.FindMovedRegions) {
			string.Format(Strings.Localize(ResourceStrings.GetString(12947)), 2);
			ClassifyMovedTokens();

			string.Format(Strings.Localize(ResourceStrings.GetString(12947)), 3);
			ClassifyMovedSpans();

			string.Format(Strings.Localize(ResourceStrings.GetString(12947)), 4);
			ClassifyReordered();
		}
	}

	/// <summary>
	/// Among moved blocks currently Aligned, keeps the largest set whose partner starts rise in
	/// left order. All of them are set to Pending, and the longest increasing subsequence of their
	/// partner starts goes back to Aligned. The rest are then classified against the aligned blocks
	/// around them. Example: partner starts 10, 40, 20, 30 keep 10, 20 and 30; the block at 40 lies
	/// between anchors 10 and 20 and becomes MovedDown.
	/// </summary>
	private void ClassifyReordered() {
		List<int> indices = new List<int>(1024);

		List<int> positions = new List<int>(1024);

		CollectCandidates(positions, indices);

		// AlignSequence uses each returned value as an index into indices, so positions and
		// indices must stay parallel.
		List<int> sequence = SubsequenceFinder.LongestIncreasingSubsequence(positions);

		AlignSequence(indices, sequence);

		BoundPendingForward();
		BoundPendingBackward();
		ClassifyPending();
	}

	/// <summary>
	/// Here any aligned matched or moved block counts as an anchor, so the moves restored by the
	/// subsequence bound the pending ones. Each pending block gets the nearest preceding anchor's
	/// partner start, or int.MinValue when there is none.
	/// </summary>
	private void BoundPendingForward() {
		int bound = int.MinValue;
		for (int i = 0, last = leftSpans.Count - 1; i <= last; i++) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Marker == CellMarker.Aligned) {
					if (block.Owner == ChangeType.TokenMatched || block.Owner == ChangeType.TokenMoved) {
						DiffBlock pairedToken = GetPairedToken(block);
						bound = pairedToken.Start;
					} else if (block.Owner == ChangeType.SpanMatched || block.Owner == ChangeType.SpanMoved) {
						DiffBlock pairedSpan = GetPairedSpan(block);
						bound = pairedSpan.Start;
					}
				} else if (CellMarker.Pending == block.Marker) {
					block.SelectionStart = bound;
				}
				i = block.OldLast;
			}
		}
	}

	/// <summary>
	/// Backward counterpart: each pending block gets the nearest following anchor's partner start
	/// as SelectionEnd, or int.MaxValue.
	/// </summary>
	private void BoundPendingBackward() {
		int bound = int.MaxValue;
		for (int i = leftSpans.Count - 1; i >= 0; i--) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Marker == CellMarker.Aligned) {
					if (block.Owner == ChangeType.TokenMatched || block.Owner == ChangeType.TokenMoved) {
						DiffBlock pairedToken = GetPairedToken(block);
						bound = pairedToken.Start;
					} else if (block.Owner == ChangeType.SpanMatched || block.Owner == ChangeType.SpanMoved) {
						DiffBlock pairedSpan = GetPairedSpan(block);
						bound = pairedSpan.Start;
					}
				} else if (CellMarker.Pending == block.Marker) {
					block.SelectionEnd = bound;
				}
				i = block.OldFirst;
			}
		}
	}

	/// <summary>
	/// Three-way test on Pending blocks only: a partner start below SelectionStart gives MovedUp,
	/// one above SelectionEnd gives MovedDown, anything else Aligned. The result is copied to the
	/// partner.
	/// </summary>
	private void ClassifyPending() {
		for (int i = 0, last = leftSpans.Count - 1; i <= last; i++) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Marker == CellMarker.Pending) {
					if (block.Owner == ChangeType.SpanMoved) {
						DiffBlock pairedSpan = GetPairedSpan(block);
						int position = pairedSpan.Start;

						if (position < block.SelectionStart) {
							block.Marker = CellMarker.MovedUp;
						} else if (position > block.SelectionEnd) {
							block.Marker = CellMarker.MovedDown;
						} else {
							block.Marker = CellMarker.Aligned;
						}

						pairedSpan.Marker = block.Marker;
					} else if (block.Owner == ChangeType.TokenMoved) {
						DiffBlock pairedToken = GetPairedToken(block);
						int position = pairedToken.Start;

						if (position < block.SelectionStart) {
							block.Marker = CellMarker.MovedUp;
						} else if (position > block.SelectionEnd) {
							block.Marker = CellMarker.MovedDown;
						} else {
							block.Marker = CellMarker.Aligned;
						}

						pairedToken.Marker = block.Marker;
					}
				}

				i = block.OldLast;
			}
		}
	}

	/// <summary>
	/// CollectCandidates adds only SpanMoved and TokenMoved blocks, so any other owner here raises
	/// CompareException.
	/// </summary>
	private void AlignSequence(List<int> indices, List<int> sequence) {
		foreach (int item in sequence) {
			int index = indices[item];
			TextSpan span = leftSpans[index];

			DiffBlock block = span.Block;

			if (block.Owner == ChangeType.SpanMoved) {
				DiffBlock pairedSpan = GetPairedSpan(block);

				block.Marker = CellMarker.Aligned;
				pairedSpan.Marker = CellMarker.Aligned;
			} else if (block.Owner == ChangeType.TokenMoved) {
				DiffBlock pairedToken = GetPairedToken(block);

				block.Marker = CellMarker.Aligned;
				pairedToken.Marker = CellMarker.Aligned;
			} else {
				throw new CompareException(ResourceStrings.GetString(12972));
			}
		}
	}

	/// <summary>
	/// Records, in left order, the partner start and left span index of each aligned moved block,
	/// and marks both sides Pending.
	/// </summary>
	private void CollectCandidates(List<int> positions, List<int> indices) {
		for (int i = 0, last = leftSpans.Count - 1; i <= last; i++) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Marker == CellMarker.Aligned) {
					if (block.Owner == ChangeType.SpanMoved) {
						DiffBlock pairedSpan = GetPairedSpan(block);
						positions.Add(pairedSpan.Start);
						indices.Add(i);

						block.Marker = CellMarker.Pending;
						pairedSpan.Marker = CellMarker.Pending;
					} else if (block.Owner == ChangeType.TokenMoved) {
						DiffBlock pairedToken = GetPairedToken(block);
						positions.Add(pairedToken.Start);
						indices.Add(i);

						block.Marker = CellMarker.Pending;
						pairedToken.Marker = CellMarker.Pending;
					}
				}
				i = block.OldLast;
			}
		}
	}

	/// <summary>
	/// Must run after ClassifyMovedTokens. By then some TokenMoved blocks may be Aligned, and these
	/// bound passes skip aligned owners other than TokenMatched and SpanMatched instead of raising,
	/// as the token passes do.
	/// </summary>
	private void ClassifyMovedSpans() {
		BoundMovedSpansForward();
		BoundMovedSpansBackward();

		ClassifyMovedSpanBlocks();
	}

	private void ClassifyMovedSpanBlocks() {
		for (int i = 0, last = leftSpans.Count - 1; i <= last; i++) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Owner == ChangeType.SpanMoved) {
					DiffBlock pairedSpan = GetPairedSpan(block);
					int position = pairedSpan.Start;

					if (position < block.SelectionStart) {
						block.Marker = CellMarker.MovedUp;
					} else if (position > block.SelectionEnd) {
						block.Marker = CellMarker.MovedDown;
					} else {
						block.Marker = CellMarker.Aligned;
					}

					pairedSpan.Marker = block.Marker;
				}

				i = block.OldLast;
			}
		}
	}

	/// <summary>
	/// Only aligned TokenMatched and SpanMatched blocks act as anchors; each SpanMoved block gets
	/// the preceding anchor's partner start.
	/// </summary>
	private void BoundMovedSpansForward() {
		int bound = int.MinValue;
		for (int i = 0, last = leftSpans.Count - 1; i <= last; i++) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Marker == CellMarker.Aligned) {
					if (block.Owner == ChangeType.TokenMatched) {
						DiffBlock pairedToken = GetPairedToken(block);
						bound = pairedToken.Start;
					} else if (block.Owner == ChangeType.SpanMatched) {
						DiffBlock pairedSpan = GetPairedSpan(block);
						bound = pairedSpan.Start;
					}
				} else if (block.Owner == ChangeType.SpanMoved) {
					block.SelectionStart = bound;
				}
				i = block.OldLast;
			}
		}
	}

	private void BoundMovedSpansBackward() {
		int bound = int.MaxValue;
		for (int i = leftSpans.Count - 1; i >= 0; i--) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Marker == CellMarker.Aligned) {
					if (block.Owner == ChangeType.TokenMatched) {
						DiffBlock pairedToken = GetPairedToken(block);
						bound = pairedToken.Start;
					} else if (block.Owner == ChangeType.SpanMatched) {
						DiffBlock pairedSpan = GetPairedSpan(block);
						bound = pairedSpan.Start;
					}
				} else if (block.Owner == ChangeType.SpanMoved) {
					block.SelectionEnd = bound;
				}
				i = block.OldFirst;
			}
		}
	}

	private void ClassifyMovedTokens() {
		BoundMovedTokensForward();
		BoundMovedTokensBackward();

		ClassifyMovedTokenBlocks();
	}

	private void ClassifyMovedTokenBlocks() {
		for (int i = 0, last = leftSpans.Count - 1; i <= last; i++) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Owner == ChangeType.TokenMoved) {
					DiffBlock pairedToken = GetPairedToken(block);
					int position = pairedToken.Start;

					if (position < block.SelectionStart) {
						block.Marker = CellMarker.MovedUp;
					} else if (position > block.SelectionEnd) {
						block.Marker = CellMarker.MovedDown;
					} else {
						block.Marker = CellMarker.Aligned;
					}

					pairedToken.Marker = block.Marker;
				}
				i = block.OldLast;
			}
		}
	}

	/// <summary>
	/// Anchors are aligned TokenMatched and SpanMatched blocks; any other aligned owner raises
	/// CompareException. Each TokenMoved block gets the nearest preceding anchor's partner start as
	/// SelectionStart, or int.MinValue.
	/// </summary>
	private void BoundMovedTokensForward() {
		int bound = int.MinValue;
		for (int i = 0, last = leftSpans.Count - 1; i <= last; i++) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Marker == CellMarker.Aligned) {
					if (block.Owner == ChangeType.TokenMatched) {
						DiffBlock pairedToken = GetPairedToken(block);
						bound = pairedToken.Start;
					} else if (block.Owner == ChangeType.SpanMatched) {
						DiffBlock pairedSpan = GetPairedSpan(block);
						bound = pairedSpan.Start;
					} else {
						throw new CompareException(ResourceStrings.GetString(12814));
					}
				} else if (block.Owner == ChangeType.TokenMoved) {
					block.SelectionStart = bound;
				}
				i = block.OldLast;
			}
		}
	}

	/// <summary>
	/// Backward counterpart, giving each TokenMoved block the next anchor's partner start as
	/// SelectionEnd, or int.MaxValue.
	/// </summary>
	private void BoundMovedTokensBackward() {
		int bound = int.MaxValue;
		for (int i = leftSpans.Count - 1; i >= 0; i--) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Marker == CellMarker.Aligned) {
					if (block.Owner == ChangeType.TokenMatched) {
						DiffBlock pairedToken = GetPairedToken(block);
						bound = pairedToken.Start;
					} else if (block.Owner == ChangeType.SpanMatched) {
						DiffBlock pairedSpan = GetPairedSpan(block);
						bound = pairedSpan.Start;
					} else {
						throw new CompareException(ResourceStrings.GetString(12909));
					}
				} else if (block.Owner == ChangeType.TokenMoved) {
					block.SelectionEnd = bound;
				}
				i = block.OldFirst;
			}
		}
	}

	/// <summary>
	/// Treats span matches as fixed: every SpanMatched block and its partner become Aligned, and
	/// each TokenMatched block is then tested against the partners of its neighbouring span
	/// matches.
	/// </summary>
	private void AlignBySpans() {
		AlignSpansForward();
		BoundSpansBackward();

		ClassifyMatchedTokens();
	}

	private void ClassifyMatchedTokens() {
		for (int i = 0, last = leftSpans.Count - 1; i <= last; i++) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Owner == ChangeType.TokenMatched) {
					DiffBlock pairedToken = GetPairedToken(block);
					int position = pairedToken.Start;

					if (position < block.SelectionStart) {
						block.Marker = CellMarker.MovedUp;
					} else if (position > block.SelectionEnd) {
						block.Marker = CellMarker.MovedDown;
					} else {
						block.Marker = CellMarker.Aligned;
					}

					pairedToken.Marker = block.Marker;
				}
				i = block.OldLast;
			}
		}
	}

	/// <summary>
	/// Before the first span match the bound is int.MinValue, so a token match with no earlier
	/// anchor can never become MovedUp.
	/// </summary>
	private void AlignSpansForward() {
		int bound = int.MinValue;
		for (int i = 0, last = leftSpans.Count - 1; i <= last; i++) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Owner == ChangeType.SpanMatched) {
					block.Marker = CellMarker.Aligned;

					DiffBlock pairedSpan = GetPairedSpan(block);
					pairedSpan.Marker = CellMarker.Aligned;

					bound = pairedSpan.Start;
				} else if (block.Owner == ChangeType.TokenMatched) {
					block.SelectionStart = bound;
				}
				i = block.OldLast;
			}
		}
	}

	/// <summary>
	/// After the last span match the bound is int.MaxValue, so such a token match can never become
	/// MovedDown.
	/// </summary>
	private void BoundSpansBackward() {
		int bound = int.MaxValue;
		for (int i = leftSpans.Count - 1; i >= 0; i--) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Owner == ChangeType.SpanMatched) {
					DiffBlock pairedSpan = GetPairedSpan(block);
					bound = pairedSpan.Start;
				} else if (block.Owner == ChangeType.TokenMatched) {
					block.SelectionEnd = bound;
				}
				i = block.OldFirst;
			}
		}
	}

	/// <summary>
	/// Mirror of AlignBySpans with token matches fixed; in Tokens mode the span classification is
	/// skipped.
	/// </summary>
	private void AlignByTokens() {
		AlignTokensForward();

		if (DiffMode.Tokens != options.Formatting) {
			BoundTokensBackward();
			ClassifyMatchedSpans();
		}
	}

	/// <summary>
	/// Example: neighbouring token anchors whose partners start at 100 and 200 make a span partner
	/// at 50 MovedUp, one at 150 Aligned, and one at 250 MovedDown.
	/// </summary>
	private void ClassifyMatchedSpans() {
		for (int i = 0, last = leftSpans.Count - 1; i <= last; i++) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Owner == ChangeType.SpanMatched) {
					DiffBlock pairedSpan = GetPairedSpan(block);
					int position = pairedSpan.Start;

					if (position < block.SelectionStart) {
						block.Marker = CellMarker.MovedUp;
					} else if (position > block.SelectionEnd) {
						block.Marker = CellMarker.MovedDown;
					} else {
						block.Marker = CellMarker.Aligned;
					}

					pairedSpan.Marker = block.Marker;
				}
				i = block.OldLast;
			}
		}
	}

	private void AlignTokensForward() {
		int bound = int.MinValue;
		for (int i = 0, last = leftSpans.Count - 1; i <= last; i++) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Owner == ChangeType.TokenMatched) {
					block.Marker = CellMarker.Aligned;

					DiffBlock pairedToken = GetPairedToken(block);
					pairedToken.Marker = CellMarker.Aligned;

					bound = pairedToken.Start;
				} else if (block.Owner == ChangeType.SpanMatched) {
					block.SelectionStart = bound;
				}
				i = block.OldLast;
			}
		}
	}

	private void BoundTokensBackward() {
		int bound = int.MaxValue;
		for (int i = leftSpans.Count - 1; i >= 0; i--) {
			TextSpan span = leftSpans[i];
			if (span != null) {
				DiffBlock block = span.Block;
				if (block.Owner == ChangeType.TokenMatched) {
					DiffBlock pairedToken = GetPairedToken(block);
					bound = pairedToken.Start;
				} else if (block.Owner == ChangeType.SpanMatched) {
					block.SelectionEnd = bound;
				}
				i = block.OldFirst;
			}
		}
	}

	/// <summary>
	/// Resolves a left token-level block to its right partner block. MatchFirst indexes
	/// rightTokens, and that token's Span leads to the block. BuildBlocks sets MatchFirst only for
	/// matched or moved token blocks.
	/// </summary>
	private DiffBlock GetPairedToken(DiffBlock block) {
		int index = block.MatchFirst;

		TextToken token = rightTokens[index];

		TextSpan span = token.Span;

		return span.Block;
	}

	/// <summary>
	/// NewFirst indexes rightSpans directly; BuildBlocks sets it only for matched or moved span
	/// blocks.
	/// </summary>
	private DiffBlock GetPairedSpan(DiffBlock block) {
		int index = block.NewFirst;

		TextSpan span = rightSpans[index];

		return span.Block;
	}

	/// <summary>
	/// Runs LCS passes over the still-unmatched tokens. The first pass marks its pairs Matched and
	/// later passes mark theirs Moved. Another pass runs only when repeat is set, the last pass
	/// found pairs and both sides still have linked tokens. Returns the total pair count, and
	/// returns 0 with zero statistics when either side has no linked tokens.
	/// </summary>
	private int MatchTokens(bool repeat, out int firstCount, out int firstLevel, out int firstLength) {
		firstCount = 0;
		firstLevel = 0;
		firstLength = 0;
		int total = 0;
		int leftRemaining = leftTokens.LinkedCount;
		int rightRemaining = rightTokens.LinkedCount;
		if (leftRemaining == 0 || rightRemaining == 0) {
			return 0;
		}

		int matched = 0;
		bool again = false;
		bool first = true;
		MatchFinder finder = new MatchFinder(leftTokens, rightTokens);
		LcsMatcher matcher = new LcsMatcher(leftTokens.Count, rightTokens.Count, finder);
		ChangeKind kind = ChangeKind.Matched;
		int pass = 1;
		do {
			if (again) {
				// Between passes the finder positions and the matcher are reset, so the next pass
				// starts from a clean state.
				finder.ClearPositions();
				matcher.Reset();
			}

			int level, length;
			matched = MatchTokenPass(matcher, finder, kind, first, out level, out length, pass++);
			if (first) {
				firstCount = matched;
				firstLevel = level;
				firstLength = length;
			}

			total += matched;
			leftRemaining = leftTokens.LinkedCount;
			rightRemaining = rightTokens.LinkedCount;
			again = true;
			first = false;
			kind = ChangeKind.Moved;
		} while (matched > 0 && leftRemaining > 0 && rightRemaining > 0 && repeat);

		return total;
	}

	/// <summary>
	/// One pass: index the lines, add matches for this pass number, then trace the pairs. The
	/// result is the number of rows in pairs, or 0 when none are traced.
	/// </summary>
	private int MatchTokenPass(LcsMatcher matcher, MatchFinder finder, ChangeKind kind, bool measure, out int level, out int length, int pass) {
		level = 0;
		length = 0;
		int count = 0;
		int traced;
		int[,] pairs = null;

		finder.IndexLines();
		matcher.AddMatches(pass);
		pairs = matcher.TraceMatches(out traced);
		if (pairs != null) {
			count = pairs.GetLength(0);
			if (count > 0) {
				LinkTokens(pairs, kind, measure, out level, out length);
			}
		}

		return count;
	}

	/// <summary>
	/// Each pair row holds a left and a right token index. Both tokens get the pass's kind and
	/// point at each other through MatchIndex before leaving their lists' linked set. The measure
	/// sums are read after RemoveAt through the same index, so the indexer must still reach removed
	/// tokens.
	/// </summary>
	private void LinkTokens(int[,] pairs, ChangeKind kind, bool measure, out int level, out int length) {
		level = 0;
		length = 0;
		int lower = pairs.GetLowerBound(0);
		for (int upper = pairs.GetUpperBound(0), i = lower; i <= upper; i++) {
			int left = pairs[i, 0];
			int right = pairs[i, 1];

			leftTokens[left].Kind = kind;
			leftTokens[left].MatchIndex = right;
			rightTokens[right].Kind = kind;
			rightTokens[right].MatchIndex = left;

			leftTokens.RemoveAt(left);
			rightTokens.RemoveAt(right);

			if (measure) {
				level = level + leftTokens[left].WordCount;
				length = length + leftTokens[left].TrimmedLength;
			}
		}
	}

	/// <summary>
	/// Same repeating scheme as MatchTokens, applied to spans. Words and Characters each use their
	/// own index type, and any other mode raises CompareException. A further pass also needs the
	/// last traced run length to reach MinimumMoveLength.
	/// </summary>
	private int MatchSpans(bool repeat, out int firstCount) {
		firstCount = 0;
		int total = 0;
		int leftRemaining = leftSpans.LinkCount;
		int rightRemaining = rightSpans.LinkCount;
		if (leftRemaining == 0 || rightRemaining == 0) {
			return 0;
		}

		int runLength;
		int matched = 0;
		bool again = false;
		bool first = true;
		IndexBase index;
		if (options.Formatting == DiffMode.Words) {
			index = new MatchIndex(leftSpans, rightSpans);
		} else if (options.Formatting == DiffMode.Characters) {
			index = new CharPositionIndex(leftSpans, rightSpans);
		} else {
			throw new CompareException(ResourceStrings.GetString(12748));
		}

		LcsMatcher matcher = new LcsMatcher(leftSpans.Count, rightSpans.Count, index);
		EditKind kind = EditKind.Matched;
		int pass = 1;
		do {
			if (again) {
				index.ClearPositions();
				matcher.Reset();
			}

			matched = MatchSpanPass(matcher, index, kind, out runLength, pass++);
			if (first) {
				firstCount = matched;
			}

			total += matched;
			leftRemaining = leftSpans.LinkCount;
			rightRemaining = rightSpans.LinkCount;
			again = true;
			first = false;
			kind = EditKind.Moved;
		} while (matched > 0 && leftRemaining > 0 && rightRemaining > 0 && repeat && runLength >= options.MinimumMoveLength);

		return total;
	}

	private int MatchSpanPass(LcsMatcher matcher, IndexBase index, EditKind kind, out int runLength, int pass) {
		int count = 0;
		int[,] pairs = null;

		index.BuildIndex();
		matcher.AddMatches(pass);
		pairs = matcher.TraceMatches(out runLength);
		if (pairs != null) {
			count = pairs.GetLength(0);
			if (count > 0) {
				LinkSpans(pairs, kind);
			}
		}

		return count;
	}

	/// <summary>
	/// Column stores the partner's index on the other side; BuildBlocks and DropShortRuns read it.
	/// </summary>
	private void LinkSpans(int[,] pairs, EditKind kind) {
		int lower = pairs.GetLowerBound(0);
		for (int upper = pairs.GetUpperBound(0), i = lower; i <= upper; i++) {
			int left = pairs[i, 0];
			int right = pairs[i, 1];

			leftSpans[left].Highlight = kind;
			leftSpans[left].Column = right;
			rightSpans[right].Highlight = kind;
			rightSpans[right].Column = left;

			leftSpans.Unlink(left);
			rightSpans.Unlink(right);
		}
	}

	/// <summary>
	/// Finds runs of moved left spans that are contiguous on both sides and resets runs shorter
	/// than MinimumMoveLength to Unmatched on both sides. Spans in between that are not moved are
	/// skipped, so only a gap in Order or Column ends a run. Example: with MinimumMoveLength 3,
	/// moved spans at orders 7 and 8 with columns 20 and 21, followed by order 12, form a run of 2,
	/// so 7..8 and 20..21 are reset.
	/// </summary>
	private void DropShortRuns() {
		bool inRun = false;
		int leftStart = -2;
		int leftEnd = -2;
		int rightStart = -2;
		int rightEnd = -2;

		foreach (TextSpan span in leftSpans) {
			if (span != null
				&& span.Kind == 0
				&& span.Highlight == EditKind.Moved) {
				int order = span.Order;
				int column = span.Column;

				if (!inRun) {
					leftStart = leftEnd = order;
					rightStart = rightEnd = column;
					inRun = true;
				} else {
					if (order == leftEnd + 1 && column == rightEnd + 1) {
						leftEnd = order;
						rightEnd = column;
					} else {
						int runLength = leftEnd - leftStart + 1;
						if (runLength < options.MinimumMoveLength) {
							Unsync(leftStart, leftEnd, rightStart, rightEnd);
						}

						leftStart = leftEnd = order;
						rightStart = rightEnd = column;
					}
				}
			}
		}

		// The last open run has no following span to close it, so it is judged here.
		if (inRun) {
			int lastRunLength = leftEnd - leftStart + 1;
			if (lastRunLength < options.MinimumMoveLength) {
				Unsync(leftStart, leftEnd, rightStart, rightEnd);
			}
		}
	}

	/// <summary>
	/// Only Highlight is reset; Column keeps its old partner index.
	/// </summary>
	private void Unsync(int leftStart, int leftEnd, int rightStart, int rightEnd) {
		for (int i = leftStart; i <= leftEnd; i++) {
			leftSpans[i].Highlight = EditKind.Unmatched;
		}
		for (int j = rightStart; j <= rightEnd; j++) {
			rightSpans[j].Highlight = EditKind.Unmatched;
		}
	}
}

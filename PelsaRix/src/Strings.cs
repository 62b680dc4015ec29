/// <summary>
/// Holds the program's user-interface text as compile-time string constants: window titles, button
/// and menu labels, status lines, questions and result messages. A private constructor means no
/// instance can be created, so members are read through the class name. Localize hands back exactly
/// what it is given. Several constants contain composite-format items such as {0} and {1}, and
/// these need matching arguments when they are passed to string.Format or a similar call.
/// </summary>
internal sealed class Strings
{
  /// <summary>
  /// Every member is a const, so its value is fixed at compile time and can be used wherever C#
  /// requires a constant, such as a switch case label or an attribute argument.
  /// </summary>
  public const string OkButton = @"OK";
  public const string CancelButton = @"Cancel";
  public const string SummaryTitle = @"Summary";
  /// <summary>
  /// The @ prefix makes these verbatim literals, so a backslash in any of them would be kept as
  /// written rather than read as an escape.
  /// </summary>
  public const string WordRequiredMessage = @"Microsoft Word needs to be installed so that Word documents can be compared.";
  public const string InvalidPathMessage = @"That was not a valid path.";
  public const string Directory1InvalidPath = @"The path for Directory #1 is invalid.";
  public const string Directory2InvalidPath = @"The path for Directory #2 is invalid.";
  public const string ClearBeforePasteTitle = @"Clear Text Box Before Paste";
  public const string ClearBeforePasteQuestion = @"Do you want the text box cleared before your text is pasted in?";
  public const string ErrorTitle = @"Error";
  public const string AppTitle = @"Melrofen TextDiff";
  /// <summary>
  /// The ampersand is stored as part of the text, and Directory1Label and Directory1Caption differ
  /// only by it, so pick whichever form the displaying control expects.
  /// </summary>
  public const string Directory1Label = @"Directory #&1";
  public const string Directory2Label = @"Directory #&2";
  public const string BrowseButton = @"&Browse";
  /// <summary>
  /// BrowseAltButton uses the same word as BrowseButton, and the two values differ only in which
  /// letter follows the ampersand.
  /// </summary>
  public const string BrowseAltButton = @"B&rowse";
  public const string CompareDirectoriesButton = @"&Compare Directories";
  public const string Directory1Caption = @"Directory #1";
  public const string Directory2Caption = @"Directory #2";
  /// <summary>
  /// These result words are all distinct strings, so any code that matches on them must use the
  /// exact text, including the exclamation mark in ErrorStatus.
  /// </summary>
  public const string IdenticalStatus = @"Identical";
  public const string DifferentStatus = @"Different";
  public const string ErrorStatus = @"Error!";
  public const string OnlyIn1Status = @"Only in #1";
  public const string OnlyIn2Status = @"Only in #2";
  public const string ShowAllFilesOption = @"Show All Files";
  public const string ShowDifferentFilesOption = @"Show Only Different Files";
  public const string IncludeSubdirectoriesOption = @"&Include Subdirectories";
  public const string ExpandFoldersButton = @"&Expand Folders";
  public const string CollapseFoldersButton = @"C&ollapse Folders";
  public const string FileNameColumn = @"Filename";
  public const string ResultColumn = @"Result";
  public const string LastModified1Column = @"Last Mod #1";
  public const string LastModified2Column = @"Last Mod #2";
  public const string Size1Column = @"Size #1";
  public const string Size2Column = @"Size #2";
  public const string OpenOriginalFileMenu = @"Open Original File #1";
  public const string OpenModifiedFileMenu = @"Open Modified File #2";
  /// <summary>
  /// Titles here have no ampersand, unlike the option labels that follow, such as "&amp;Deleted
  /// Text", where one letter is marked.
  /// </summary>
  public const string ColorsTitle = @"Colors";
  public const string SetColorButton = @"Set Color";
  public const string StrikeThroughOption = @"Use &strike-through to aid identification of original text";
  public const string UnderlineOption = @"Use und&erline to aid identification of modified text";
  public const string DeletedTextOption = @"&Deleted Text";
  public const string AddedTextOption = @"&Added Text";
  public const string MovedUpOption = @"Moved &Up";
  public const string MovedDownOption = @"Moved &Down";
  public const string NotChangedOption = @"&Not Changed";
  public const string LocalReordering1Label = @"Local Reordering #&1";
  public const string LocalReordering2Label = @"Local Reordering #&2";
  public const string LineNumberLabel = @"Line Number";
  public const string ProgressTitle = @"Progress";
  public const string DeletingOldResultsStatus = @"Deleting old comparison results...";
  public const string ReadingTextStatus = @"Reading text...";
  /// <summary>
  /// This takes one format argument in place of {0}; for example, formatting it with 2 gives
  /// "Finding matches: Stage 2".
  /// </summary>
  public const string FindingMatchesStatus = @"Finding matches: Stage {0}";
  public const string CreatingLookupStatus = @"Creating lookup for matches...";
  public const string GroupingChangesStatus = @"Grouping adjacent changes...";
  public const string FindingMovedRegionsStatus = @"Looking for moved up and moved down regions: Stage {0}";
  public const string FindingMultipleMovesStatus = @"Looking for multiple moves per paragraph or line...";
  public const string WritingReportStatus = @"Writing difference report to local HTML/web page...";
  public const string InitializingNavigationStatus = @"Initializing navigation for difference report...";
  /// <summary>
  /// Each of these two takes a single format argument, which is placed where {0} sits in the text.
  /// </summary>
  public const string ReadingFilesStatus = @"Reading files from {0}...";
  public const string ComparingFilesStatus = @"Comparing pair of files {0}...";
  public const string SortingFilesStatus = @"Sorting list of files...";
  public const string FindingDuplicatesStatus = @"Finding duplicates...";
  public const string CreatingDuplicatesReportStatus = @"Creating duplicates report...";
  public const string RemovingDuplicatesStatus = @"Removing duplicates...";
  public const string DuplicatesOriginalTitle = @"Report and Remove Duplicate Lines in Original Text #1";
  public const string DuplicatesModifiedTitle = @"Report and Remove Duplicate Lines in Modified Text #2";

  /// <summary>
  /// This is not a verbatim literal, so each \n becomes a real newline character, and the value
  /// ends with two of them.
  /// </summary>
  public const string DuplicatesHelpText = "A duplicate line occurs twice or more in the same body of text. A line is any section of text terminated by a newline, carriage return, form feed etc. or the end of text.\n\nIf a line occurs more than once, the first instance will be kept and subsequent ones deleted.\n\nThis functionality is intended for rows of data, rather than paragraphs of written text.\n\n";
  public const string ReportDuplicatesOriginalButton = @"&Report on Duplicates in Original Text #1";
  public const string ReportDuplicatesModifiedButton = @"&Report on Duplicates in Modified Text #2";
  public const string RemoveDuplicatesOriginalButton = @"R&emove Duplicates in Original Text #1";
  public const string RemoveDuplicatesModifiedButton = @"R&emove Duplicates in Modified Text #2";
  public const string IgnoreCaseOption = @"&Ignore Case";
  public const string IgnoreSpaceNotTabsOption = @"Ignore Space Characters but Not &Tabs (Recommened for tab-separated data)";
  /// <summary>
  /// This is the counted counterpart of DuplicateLinesTwiceMessage, so formatting it with 3 gives
  /// "...occur 3 times:"; the choice between the two for a count of two is left to the caller.
  /// </summary>
  public const string DuplicateLinesCountMessage = @"The following lines were each found to occur {0} times:";
  public const string DuplicateLinesTwiceMessage = @"The following lines were each found to occur twice:";
  public const string NoDuplicatesMessage = @"No duplicates were found.";
  /// <summary>
  /// There are two format items, {0} for the unique lines and {1} for the total; for example,
  /// formatting it with 4 and 9 gives "4 unique lines were duplicated to make a total of 9 lines."
  /// </summary>
  public const string DuplicatedLinesSummary = @"{0} unique lines were duplicated to make a total of {1} lines.";
  public const string LinesRemovedSummary = @"{0} lines were removed.";
  public const string UniqueLinesSummary = @"{0} unique lines found.";
  public const string TextsIdenticalMessage = @"The texts are identical.";
  public const string TextsDifferCaseMessage = @"The texts differ only in capitalisation.";
  /// <summary>
  /// This value and the next differ only by the word "only", so they are not interchangeable.
  /// </summary>
  public const string TextsDifferWhitespaceMessage = @"The texts differ in white space.";
  public const string TextsDifferOnlyWhitespaceMessage = @"The texts differ only in white space.";
  /// <summary>
  /// This and the next constant are the plural and singular forms; both put the count first through
  /// {0}, so 5 gives "5 differences found."
  /// </summary>
  public const string DifferencesFoundMessage = @"{0} differences found.";
  public const string DifferenceFoundMessage = @"{0} difference found.";
  public const string FileMenu = @"&File";
  public const string CompareMenu = @"&Compare";
  public const string ToolsMenu = @"&Tools";
  public const string DuplicatesMenu = @"&Duplicates";
  public const string HelpMenu = @"&Help";
  public const string OpenOriginalMenuItem = @"Open &Original File #1";
  public const string OpenModifiedMenuItem = @"Open &Modified File #2";
  public const string CompareDirectoriesMenuItem = @"&Compare Directories...";
  public const string ExitMenuItem = @"E&xit";
  public const string CompareTextMenuItem = @"&Compare Text #1 and #2";
  public const string DirectoriesMenuItem = @"&Directories...";

  public const string DeleteTempFilesMenuItem = @"&Delete Temporary Files";
  public const string PasteTextTo1MenuItem = @"Paste Text to #1";
  public const string PasteTextTo2MenuItem = @"Paste Text to #2";
  public const string DuplicatesInOriginalMenuItem = @"Report and Remove Duplicate Lines in #1";
  public const string DuplicatesInModifiedMenuItem = @"Report and Remove Duplicate Lines in #2";
  public const string AboutMenuItem = @"&About";
  public const string OriginalTextLabel = @"Original Text #1";
  public const string ModifiedTextLabel = @"Modified Text #2";
  public const string OutputTitle = @"Output";
  public const string HideIdenticalParagraphsOption = @"Hide Identical Paragraphs";
  public const string OpenFile1Button = @"Open File #1";
  public const string OpenFile2Button = @"Open File #2";
  public const string PasteText1Button = @"Paste Text to #&1";
  public const string PasteText2Button = @"Paste Text to #&2";
  public const string CompareButton = @"Co&mpare";
  public const string OptionsButton = @"&Options";
  public const string ColorsButton = @"Co&lors";
  public const string SameFrameOption = @"Show deleted and added text in &same frame";
  public const string DifferentFramesOption = @"Show deleted and added text in different f&rames";
  public const string ShowAllIdenticalOption = @"Show all &identical paragraphs / lines";
  public const string ShowIdenticalNearDifferencesOption = @"Show only identical paragraphs &near differences";

  public const string HideUnmovedIdenticalOption = @"Don't show identical, &unmoved paragraphs";

  public const string HideAllIdenticalOption = @"Don't show &any identical paragraphs";
  public const string UnsupportedPasteFormatMessage = @"The data format that you attempted to paste is not supported.";
  public const string UnknownThreadingErrorMessage = @"Unknown threading error.";
  public const string UserCancelledMessage = @"User cancelled the operation.";
  public const string NoWorkSelectedMessage = @"User selected no work.";

  /// <summary>
  /// The newlines are escaped as in DuplicatesHelpText, and {0} is a number of days, so 7 gives
  /// "...older than 7 days?"
  /// </summary>
  public const string DeleteOldResultsQuestion = "Every comparison creates temporary files which are not automatically deleted after viewing.\n\nWould you like to delete all comparison results that are older than {0} days?";
  public const string DeleteTempFilesTitle = @"Delete Temporary Files?";

  /// <summary>
  /// Unlike DeleteOldResultsQuestion, this holds no format item and no braces, so it can be shown
  /// as it is.
  /// </summary>
  public const string DeleteAllTempFilesQuestion = "Every comparison or duplicates report creates temporary files which are not automatically deleted after viewing.\n\nWould you like to delete all the temporary files?";
  public const string OptionsTitle = @"Options";
  public const string AlgorithmLabel = @"Algorithm";
  public const string DifferenceLevelLabel = @"Differences should be found at the level of:";
  public const string WholeParagraphOption = @"Whole &Paragraph/Line";
  public const string WholeWordOption = @"Whole &Word";
  public const string IndividualCharacterOption = @"Individual &Character";

  public const string MovedRegionsHelpText = @"If the below is not selected, moved regions will appear as added and deleted text. You should unselect this if the algorithm is performing poorly.";
  public const string DetectMovedRegionsOption = @"Actively look for &moved regions";

  /// <summary>
  /// The declaration is split across two source lines, but the value is a single line of text with
  /// no newline in it.
  /// </summary>
  public const string MovedRegionsSensitivityHelpText =
      @"Lowering the below setting will detect more moved regions, but they may be lower quality ones.";
  public const string MinimumAdjacentWordsLabel = @"Minimum adjacent words (or characters) for each move";
  public const string CaseInsensitiveOption = @"Case &Insensitive Comparisons";
  public const string DeleteTempFilesOnExitOption = @"Delete temporary files on exit";
  public const string OutputGroupTitle = @"Output";
  public const string SpacingLabel = @"Spacing";
  public const string SeparateWithBlankLineOption = @"Separate each paragraph/line with a blank line";
  public const string NoBlankLinesOption = @"No blank lines";
  /// <summary>
  /// SpacingAutoOption and LineNumberingAutoOption hold identical text, as do OutputTitle and
  /// OutputGroupTitle; because they are separate constants, either one can be reworded on its own.
  /// </summary>
  public const string SpacingAutoOption = @"Determined by software";
  public const string LineNumberingLabel = @"Line Numbering";
  public const string AlwaysOption = @"Always";
  public const string NeverOption = @"Never";
  public const string LineNumberingAutoOption = @"Determined by software";
  public const string OrientationLabel = @"Orientation";
  public const string VerticalFramesOption = @"Use vertical frames when output uses different frames";
  public const string HorizontalFramesOption = @"Use horizontal frames";
  public const string ContextLabel = @"Context";

  public const string ContextLinesHelpText =
      @"When only showing identical paragraphs/lines near differences, how many should be shown on each side?";

  private Strings()
  {
  }

  /// <summary>
  /// It returns the very reference it receives, so null comes back as null, and wrapping any
  /// constant in it does not change what is shown.
  /// </summary>
  public static string Localize(string s)
  {
    return s;
  }
}

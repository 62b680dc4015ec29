/*
 * Holds the fixed text and numbers used to build HTML comparison pages: page skeletons and
 * frameset layouts with composite-format placeholders, JavaScript that steps through highlighted
 * difference spans in sibling frames, temporary page and image names, HTML escape strings,
 * file-type filter strings, size and width limits, and a table of looked-up labels. The pieces fit
 * together by name. A frameset names its frames, and the scripts reach those frames through
 * window.parent. The scripts load the TEMPORARY pages by literal file name, and the navigation
 * links call functions that the difference scripts define. The difference scripts use doubled
 * braces, so they have to go through composite formatting before they are written out.
 */
using System;

/// <summary>
/// Holds only constants and one static array, and the private constructor keeps it from being
/// instantiated.
/// </summary>
internal sealed class HtmlTemplates
{
    /// <summary>
    /// 51200 is 50 × KilobyteSize; the unit is left to the code that reads it.
    /// </summary>
    public const int LargeBufferSize = 51200;
    public const int SmallBufferSize = 5000;
    /// <summary>
    /// KilobyteSize, KilobyteBuffer and KilobyteBlock each hold 1024, and HalfKilobyteSize and
    /// SegmentSize each hold 512. They are separate names, so changing one leaves the others at
    /// their old value.
    /// </summary>
    public const int KilobyteSize = 1024;
    public const int MaxDifferenceCount = 20000;
    public const int MaxTokenCount = 2500;
    public const int TagRetryCount = 10;
    public const int HalfKilobyteSize = 512;
    public const int LineWidthLimit = 52;
    public const int SegmentSize = 512;
    public const int KilobyteBuffer = 1024;
    /// <summary>
    /// PercentScale and ProgressStepCount both hold 100 but are independent, so a change to one
    /// does not follow into the other.
    /// </summary>
    public const int PercentScale = 100;
    public const int ProgressStepCount = 100;
    public const int ContextLineCount = 5;
    public const int TruncateLength = 7;
    public const int PreviewLength = 30;
    public const int KilobyteBlock = 1024;
    /// <summary>
    /// 512000 is 500 × 1024, which is ten times LargeBufferSize.
    /// </summary>
    public const int MaxDocumentSize = 512000;
    /// <summary>
    /// BackslashChar is one backslash. BackslashText is a verbatim string, so @"\" is one character
    /// and DoubleBackslashText @"\\" is two; in regular string syntax they would be written "\\"
    /// and "\\\\".
    /// </summary>
    public const char BackslashChar = '\\';
    public const string BackslashText = @"\";
    public const string DoubleBackslashText = @"\\";
    
    public const int DefaultIndentWidth = 35;
    public const int ShortColumnWidth = 12;
    public const int MediumColumnWidth = 20;
    public const int NarrowColumnWidth = 18;

    /// <summary>
    /// NewLineChar and LineFeedChar are both U+000A, and CarriageReturnChar and ReturnChar are both
    /// U+000D. U+0085, U+2028 and U+2029 below are further characters Unicode treats as line or
    /// paragraph breaks, so a splitter that checks only \r and \n keeps them inside a line.
    /// </summary>
    public const char NewLineChar = '\n';
    public const char CarriageReturnChar = '\r';
    public const char LineFeedChar = '\n';
    public const char ReturnChar = '\r';

    // Another form of carriage return character.
    public const char NextLineChar = '\u0085';

    // Another form of carriage return character.
    public const char LineSeparatorChar = '\u2028';
    
    // Another form of carriage return character.
    public const char ParagraphSeparatorChar = '\u2029';

    /// <summary>
    /// These pair with the escaped forms below. When replacing, ampersands have to go first:
    /// escaping &lt; first turns a&lt;b into a&amp;lt;b, and a later &amp; pass makes it
    /// a&amp;amp;lt;b, which the browser then shows literally as &amp;lt;.
    /// </summary>
    public const char LessThanChar = '<';
    public const char GreaterThanChar = '>';
    public const char AmpersandChar = '&';

    /// <summary>
    /// Each entity is the text a browser turns back into the matching character above, so replaced
    /// text is displayed instead of being parsed as markup.
    /// </summary>
    public const string EscapedLessThan = "&lt;";
    
    public const string EscapedGreaterThan = "&gt;";
    
    public const string EscapedAmpersand = "&amp;";
    
    /// <summary>
    /// HTML collapses a run of ordinary spaces into one, so these entities keep leading spaces and
    /// indentation visible. FourNonBreakingSpaces is the entity repeated four times, the same run
    /// the navigation script puts between its links.
    /// </summary>
    public const string NonBreakingSpace = "&nbsp;";
    
    public const string FourNonBreakingSpaces = "&nbsp;&nbsp;&nbsp;&nbsp;";

    /// <summary>
    /// Each filter alternates a display name and a semicolon-separated list of wildcard patterns,
    /// all divided by '|', so one filter string always has an odd number of separators.
    /// AllFilesFilter has seven name/pattern pairs and thirteen separators; removing one '|' shifts
    /// every later name into a pattern slot.
    /// </summary>
    public const string AllFilesFilter = "All Files (*.*)|*.*|Plain Text (*.txt)|*.txt|Rich Text Format (*.rtf)|*.rtf|XML Files|*.xml|All Word Documents|*.docx;*.docm;*.dotx;*.dotm;*.doc;*.dot;*.wps|Comma Separated Values Files|*.csv|Log Files|*.log";
    
    /// <summary>
    /// *.php, *.pl and *.js appear in both WebFilesFilter and SourceCodeFilesFilter, so a list
    /// combining the two shows those patterns under each name.
    /// </summary>
    public const string WebFilesFilter = @"Web Files|*.htm;*.html;*.xhtml;*.css;*.js;*.jsp;*.php;*.pl;*.asp";
    
    public const string SourceCodeFilesFilter = @"Source Code Files|*.cs;*.vb;*.c;*.cpp;*.h;*.sql;*.php;*.pl;*.java;*.js";
    
    /// <summary>
    /// Joining two complete filter strings with this separator keeps the name/pattern alternation
    /// intact, because each part already has an even number of items.
    /// </summary>
    public const string FilterSeparator = @"|";
    
    /// <summary>
    /// The value includes the leading dot, so it only matches an extension that was taken with its
    /// dot kept.
    /// </summary>
    public const string RtfExtension = ".rtf"; 

    /// <summary>
    /// Every temporary name begins with the same text as TempFilePrefix, but each literal spells it
    /// out instead of building it from the prefix. Changing TempFilePrefix alone therefore leaves
    /// these names unchanged.
    /// </summary>
    public const string ConvertedTextTempFileName = @"TEMPORARYconvertedtext.txt";

    public const string TempFilePrefix = @"TEMPORARY";

    /// <summary>
    /// The frameset templates take page names as arguments, so these names reach the frames only
    /// through the values passed for their {1}, {2} and {4} slots.
    /// </summary>
    public const string IndexTempFileName = @"TEMPORARYindex.html";

    public const string NavigationTempFileName = @"TEMPORARYnavigation.html";

    /// <summary>
    /// {0} is filled by composite formatting, giving one page per value; for example 3 yields
    /// TEMPORARYnavigation3.html. Formatting it with no argument throws FormatException.
    /// </summary>
    public const string NavigationTempFileFormat = @"TEMPORARYnavigation{0}.html";

    /// <summary>
    /// ScriptTemplateFull and ScriptTemplateComposite type these page names in as literals.
    /// Renaming CompositeTempFileName, OriginalTempFileName or ModifiedTempFileName therefore also
    /// needs the script text changed, or the frame jumps load a page that is not there.
    /// </summary>
    public const string CompositeTempFileName = @"TEMPORARYcomposite.html";

    public const string OriginalTempFileName = @"TEMPORARYoriginal.html";

    public const string ModifiedTempFileName = @"TEMPORARYmodified.html";

    public const string DuplicatesTempFileName = @"TEMPORARYduplicates.html";

    /// <summary>
    /// These match the frame names the scripts look up as window.parent.composite,
    /// window.parent.original and window.parent.modified. A frameset built from the templates below
    /// has to pass these values as its frame-name arguments for the scripts to find their frames.
    /// </summary>
    public const string CompositeName = "composite";

    public const string OriginalName = "original";

    public const string ModifiedName = "modified";

    /// <summary>
    /// The plain names are the source images. The TEMPORARY names below are the copies that the
    /// navigation script's img tags point at.
    /// </summary>
    public const string LeftArrowImageName = @"leftarrow.gif";

    public const string RightArrowImageName = @"rightarrow.gif";

    /// <summary>
    /// These two are the exact src values written into NavigationScriptTemplate, so the arrows
    /// appear only when the images exist under these names beside the pages.
    /// </summary>
    public const string TempLeftArrowImageName = @"TEMPORARYleftarrow.gif";

    public const string TempRightArrowImageName = @"TEMPORARYrightarrow.gif";

    /// <summary>
    /// {0} becomes the title and {1} the CSS font-family list, such as MonospaceFontFamily or
    /// DefaultFontFamily. Both go in as given, with no escaping here. The body is left open for
    /// content, and HtmlFooter closes it. The meta tag declares UTF-8, so the page bytes need to be
    /// written in that encoding to display correctly.
    /// </summary>
    public const string HtmlHeaderTemplate = "<html>\r\n" +
                                           "<head>\r\n" +
                                           "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n" +
                                           "<title>{0}</title>\r\n" +
                                           "</head>\r\n" +
                                           "<body style=\"font-family: {1}\">";

    /// <summary>
    /// Closes the body and html elements opened by either header template, and ends every page that
    /// uses it with the HTML comment.
    /// </summary>
    public const string HtmlFooter = @"<!-- Produced by Melrofen PelsaRix --> " +
                                           "</body></html>";

    /// <summary>
    /// Same as HtmlHeaderTemplate plus an extra {1} slot on its own line inside head, for style or
    /// script markup; the font family moves to {2}. Swapping the two header templates without
    /// renumbering the arguments would put the font list into the head and the head markup into the
    /// style attribute.
    /// </summary>
    public const string HtmlHeaderWithStyleTemplate = "<html>\r\n" +
                                           "<head>\r\n" +
                                           "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n" +
                                           "<title>{0}</title>\r\n" +
                                           "{1}\r\n" +
                                           "</head>\r\n" +
                                           "<body style=\"font-family: {2}\">";

    /// <summary>
    /// Splits the window into a top frame taking 15% of the height, loaded from {1}, and a frame
    /// filling the rest, loaded from {2} and named {3}. The top frame has no name. For
    /// ScriptTemplateComposite to reach the lower frame from a sibling, {3} has to be
    /// CompositeName.
    /// </summary>
    public const string FramesetTemplate = "<html>\r\n" +
                                           "<head>\r\n" +
                                           "\t" + "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n" +
                                           "\t" + "<title>{0}</title>\r\n" +
                                           "</head>\r\n" +
                                           "\r\n" +
                                           "<frameset rows=\"15%, *\"  frameborder=1>\r\n" +
                                           "\t" + "\r\n" +
                                           "\t" + "<frame src=\"{1}\">\r\n" +
                                           "\t" + "<frame src=\"{2}\" name=\"{3}\">\r\n" +
                                           "\r\n" +
                                           "</frameset>\r\n" +
                                           "\r\n" +
                                           "</html>";

    /// <summary>
    /// Has the same top 15% frame from {1}, then splits the remainder into two equal columns: {2}
    /// named {3} on the left and {4} named {5} on the right. ScriptTemplateFull looks these frames
    /// up as original and modified, so {3} and {5} need exactly those names.
    /// </summary>
    public const string FramesetNestedColsTemplate = "<html>\r\n" +
                                           "<head>\r\n" +
                                           "\t" + "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n" +
                                           "\t" + "<title>{0}</title>\r\n" +
                                           "</head>\r\n" +
                                           "\r\n" +
                                           "<frameset rows=\"15%, *\"  frameborder=1>\r\n" +
                                           "\t" + "\r\n" +
                                           "\t" + "<frame src=\"{1}\">\r\n" +
                                           "\r\n" +
                                           "\t" + "<frameset cols=\"*, *\"  frameborder=1>\r\n" +
                                           "\t" + "<frame src=\"{2}\" name=\"{3}\">\r\n" +
                                           "\t" + "<frame src=\"{4}\" name=\"{5}\">\r\n" +
                                           "\t" + "</frameset>\r\n" +
                                           "\r\n" +
                                           "</frameset>\r\n" +
                                           "\r\n" +
                                           "</html>";

    /// <summary>
    /// Identical to FramesetNestedColsTemplate except that the lower pair is stacked as two equal
    /// rows, with {2}/{3} above {4}/{5}; argument order and naming rules are the same.
    /// </summary>
    public const string FramesetNestedRowsTemplate = "<html>\r\n" +
                                           "<head>\r\n" +
                                           "\t" + "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n" +
                                           "\t" + "<title>{0}</title>\r\n" +
                                           "</head>\r\n" +
                                           "\r\n" +
                                           "<frameset rows=\"15%, *\"  frameborder=1>\r\n" +
                                           "\t" + "\r\n" +
                                           "\t" + "<frame src=\"{1}\">\r\n" +
                                           "\r\n" +
                                           "\t" + "<frameset rows=\"*, *\"  frameborder=1>\r\n" +
                                           "\t" + "<frame src=\"{2}\" name=\"{3}\">\r\n" +
                                           "\t" + "<frame src=\"{4}\" name=\"{5}\">\r\n" +
                                           "\t" + "</frameset>\r\n" +
                                           "\r\n" +
                                           "</frameset>\r\n" +
                                           "\r\n" +
                                           "</html>";
    
    /// <summary>
    /// {0} has one character per difference: 'o' sends span n to the original frame, and any other
    /// character sends it to modified. {1} is an ascending comma-separated list of group-start span
    /// IDs, and {2} is the difference count, so spans need IDs i0 to i{2}-1. tagPointer starts at
    /// -1, before the first difference. Next moves from -1 to 0 and stops once tagPointer+1 equals
    /// the count; Previous stops when tagPointer is 0 or -1. Each move clears the old highlight,
    /// replaces the frame location with #iN without adding a history entry, then makes the target
    /// italic and bold.
    /// </summary>
    public const string ScriptTemplateFull = "\r\n" + 
                                           "<script language=\"JavaScript\">\r\n" +
                                           "\r\n" +
                                           "var strTags = new String(\"{0}\");\r\n" +
                                           "var strGroupSpanIDs = new String(\"{1}\");\r\n" +
                                           "var numberOfDifferences = {2};\r\n" +
                                           "var tagPointer = -1;\r\n" +
                                           "var arrayGroupSpanIDs = null;\r\n" +
                                           "\r\n" +
                                           "function SwitchHighlightOnAndShow(intSpanID)\r\n" +
                                           "{{\r\n" +
                                           "\tvar originalOrModified = strTags.charAt(intSpanID);\r\n" +
                                           "\tvar strID = \"i\" + intSpanID;\r\n" +
                                           "\r\n" +
                                           "\tif (originalOrModified == \"o\")\r\n" +
                                           "\t{{\r\n" +
                                           "\t\tvar loco = \"TEMPORARYoriginal.html\" + \"#\" + strID;\r\n" +
                                           "\t\twindow.parent.original.location.replace(loco);\r\n" +
                                           "\r\n" +
                                           "\t\twindow.parent.original.document.getElementById(strID).style.fontStyle = \"italic\";\r\n" +
                                           "\t\twindow.parent.original.document.getElementById(strID).style.fontWeight = \"bold\";" +
                                           "\r\n" +
                                           "\t}}\r\n" +
                                           "\telse\r\n" +
                                           "\t{{\r\n" +
                                           "\t\tvar locm = \"TEMPORARYmodified.html\" + \"#\" + strID;\r\n" +
                                           "\t\twindow.parent.modified.location.replace(locm);\r\n" +
                                           "\r\n" +
                                           "\t\twindow.parent.modified.document.getElementById(strID).style.fontStyle = \"italic\";\r\n" +
                                           "\t\twindow.parent.modified.document.getElementById(strID).style.fontWeight = \"bold\";\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "}}\r\n" +
                                           "\r\n" +
                                           "function SwitchHighlightOff(intSpanID)\r\n" +
                                           "{{\r\n" +
                                           "\t\tvar strID = \"i\" + intSpanID;\r\n" +
                                           "\t\tvar wasOrigOrMod = strTags.charAt(intSpanID);\r\n" +
                                           "\r\n" +
                                           "\t\tif (wasOrigOrMod == \"o\")\r\n" +
                                           "\t\t{{\r\n" +
                                           "\t\t\twindow.parent.original.document.getElementById(strID).style.fontStyle = \"normal\";\r\n" +
                                           "\t\t\twindow.parent.original.document.getElementById(strID).style.fontWeight = \"normal\";\r\n" +
                                           "\t\t}}\r\n" +
                                           "\t\telse\r\n" +
                                           "\t\t{{\r\n" +
                                           "\t\t\twindow.parent.modified.document.getElementById(strID).style.fontStyle = \"normal\";\r\n" +
                                           "\t\t\twindow.parent.modified.document.getElementById(strID).style.fontWeight = \"normal\";\r\n" +
                                           "\t\t}}\r\n" +
                                           "}}\r\n" +
                                           "\r\n" +
                                           "function goToNext()\r\n" +
                                           "{{\r\n" +
                                           "\tif (numberOfDifferences == 0)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\talert (\"No differences.\");\r\n" +
                                           "\t\treturn;\r\n" +
                                           "\t}}\r\n" +
                                           "\t\r\n" +
                                           "\tif ((tagPointer + 1) == numberOfDifferences)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\talert(\"No more differences.\");\r\n" +
                                           "\t\treturn;\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "\tif (tagPointer != -1)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\tSwitchHighlightOff(tagPointer);\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "\ttagPointer++;\r\n" +
                                           "\tSwitchHighlightOnAndShow(tagPointer);\r\n" +
                                           "}}\r\n" +
                                           "\r\n" +
                                           "function goToNextGroup()\r\n" +
                                           "{{\r\n" +
                                           "\tif (numberOfDifferences == 0)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\talert (\"No differences.\");\r\n" +
                                           "\t\treturn;\r\n" +
                                           "\t}}\r\n" +
                                           "\t\r\n" +
                                           "\tvar spanIDForNextGroup = GetSpanIDOfNextGroup(tagPointer);\r\n" +
                                           "\r\n" +
                                           "\tif (spanIDForNextGroup == -1)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\talert(\"No more groups.\");\r\n" +
                                           "\t\treturn;\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "\tif (tagPointer != -1)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\tSwitchHighlightOff(tagPointer);\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "\tSwitchHighlightOnAndShow(spanIDForNextGroup);\r\n" +
                                           "\r\n" +
                                           "\ttagPointer = spanIDForNextGroup;\r\n" +
                                           "\r\n" +
                                           "}}\r\n" +
                                           "\r\n" +
                                           "function goToPreviousGroup()\r\n" +
                                           "{{\r\n" +
                                           "\tif (numberOfDifferences == 0)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\talert(\"No differences.\");\r\n" +
                                           "\t\treturn;\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "\tvar spanIDForPreviousGroup = GetSpanIDOfPreviousGroup(tagPointer);\r\n" +
                                           "\r\n" +
                                           "\tif (spanIDForPreviousGroup == -1)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\talert(\"No previous groups.\");\r\n" +
                                           "\t\treturn;\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "\tif (tagPointer != -1)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\tSwitchHighlightOff(tagPointer);\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "\tSwitchHighlightOnAndShow(spanIDForPreviousGroup);\r\n" +
                                           "\r\n" +
                                           "\ttagPointer = spanIDForPreviousGroup;\r\n" +
                                           "}}\r\n" +
                                           "\r\n" +
                                           "function goToPrevious()\r\n" +
                                           "{{\r\n" +
                                           "\tif (numberOfDifferences == 0)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\talert(\"No differences.\");\r\n" +
                                           "\t\treturn;\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "\tif ((tagPointer - 1) < 0)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\talert(\"No previous differences.\");\r\n" +
                                           "\t\treturn;\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "\tif (tagPointer != -1)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\tSwitchHighlightOff(tagPointer);\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "\ttagPointer--;\r\n" +
                                           "\tSwitchHighlightOnAndShow(tagPointer);\r\n" +
                                           "}}\r\n" +
                                           "\r\n" +
                                           "function GetSpanIDOfNextGroup(x)\r\n" +
                                           "{{\r\n" +
                                           "\tif (arrayGroupSpanIDs == null)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\tif (strGroupSpanIDs.length != 0)\r\n" +
                                           "\t\t{{\r\n" +
                                           "\t\t\tarrayGroupSpanIDs = strGroupSpanIDs.split(',');\r\n" +
                                           "\t\t}}\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "\tif (arrayGroupSpanIDs != null)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\treturn SearchSmallestIntGreaterThan(x, arrayGroupSpanIDs);\r\n" +
                                           "\t}}\r\n" +
                                           "\telse\r\n" +
                                           "\t{{\r\n" +
                                           "\t\treturn -1;\r\n" +
                                           "\t}}\r\n" +
                                           "}}\r\n" +
                                           "\r\n" +
                                           "function GetSpanIDOfPreviousGroup(x)\r\n" +
                                           "{{\r\n" +
                                           "\tif (arrayGroupSpanIDs == null)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\tif (strGroupSpanIDs.length != 0)\r\n" +
                                           "\t\t{{\r\n" +
                                           "\t\t\tarrayGroupSpanIDs = strGroupSpanIDs.split(',');\r\n" +
                                           "\t\t}}\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "\tif (arrayGroupSpanIDs != null)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\treturn SearchLargestIntSmallerThan(x, arrayGroupSpanIDs);\r\n" +
                                           "\t}}\r\n" +
                                           "\telse\r\n" +
                                           "\t{{\r\n" +
                                           "\t\treturn -1;\r\n" +
                                           "\t}}\r\n" +
                                           "}}\r\n" +
                                           "\r\n" +
                                           "function SearchSmallestIntGreaterThan(x, theArray)\r\n" +
                                           "{{\r\n" +
                                           "\tvar high = theArray.length - 1;\r\n" +
                                           "\tvar low = 0;\r\n" +
                                           "\tvar mid = 0;\r\n" +
                                           "\r\n" +
                                           "\twhile (low <= high)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\tmid = Math.floor ((low + high) / 2);\r\n" +
                                           "\t\tvar lowerPair = parseInt(theArray[mid]);\r\n" +
                                           "\r\n" +
                                           "\t\tif ( (mid + 1) > (theArray.length - 1) )\r\n" +
                                           "\t\t{{\r\n" +
                                           "\t\t\tif (lowerPair > x)\r\n" +
                                           "\t\t\t{{\r\n" +
                                           "\t\t\t\treturn lowerPair;\r\n" +
                                           "\t\t\t}}\r\n" +
                                           "\t\t\telse\r\n" +
                                           "\t\t\t{{\r\n" +
                                           "\t\t\t\treturn -1;\r\n" +
                                           "\t\t\t}}\r\n" +
                                           "\t\t}}\r\n" +
                                           "\r\n" +
                                           "\t\t\r\n" +
                                           "\t\tvar upperPair = parseInt(theArray[mid + 1]);\r\n" +
                                           "\r\n" +
                                           "\t\tif (upperPair <= x)\r\n" +
                                           "\t\t{{\r\n" +
                                           "\t\t\tlow = mid + 1;\r\n" +
                                           "\t\t}}\t\t\r\n" +
                                           "\t\telse if (lowerPair > x)\r\n" +
                                           "\t\t{{\r\n" +
                                           "\t\t\thigh = mid - 1;\r\n" +
                                           "\t\t\tif (mid == 0)\r\n" +
                                           "\t\t\t{{\r\n" +
                                           "\t\t\t\treturn lowerPair;\t\r\n" +
                                           "\t\t\t}}\r\n" +
                                           "\r\n" +
                                           "\t\t}}\r\n" +
                                           "\t\telse if ((lowerPair <= x) && (upperPair > x))\r\n" +
                                           "\t\t{{\r\n" +
                                           "\t\t\treturn upperPair;\r\n" +
                                           "\t\t}}\r\n" +
                                           "\t\telse\r\n" +
                                           "\t\t{{\r\n" +
                                           "\t\t\talert(\"Failure in binary search logic.\");\r\n" +
                                           "\t\t\treturn -1;\r\n" +
                                           "\t\t}}\r\n" +
                                           "\t\t\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "\treturn -1;\r\n" +
                                           "}}\r\n" +
                                           "\r\n" +
                                           "function SearchLargestIntSmallerThan(x, theArray)\r\n" +
                                           "{{\r\n" +
                                           "\r\n" +
                                           "\tvar high = theArray.length - 1;\r\n" +
                                           "\tvar low = 0;\r\n" +
                                           "\tvar mid = 0;\r\n" +
                                           "\r\n" +
                                           "\twhile (low <= high)\r\n" +
                                           "\t{{\r\n" +
                                           "\t\tmid = Math.floor ((low + high) / 2);\r\n" +
                                           "\t\tvar lowerPair = parseInt(theArray[mid]);\r\n" +
                                           "\r\n" +
                                           "\t\t// Either array only has 1 element or at end.\r\n" +
                                           "\t\tif ( (mid + 1) > (theArray.length - 1) )\r\n" +
                                           "\t\t{{\r\n" +
                                           "\t\t\tif (lowerPair < x)\r\n" +
                                           "\t\t\t{{\r\n" +
                                           "\t\t\t\treturn lowerPair;\r\n" +
                                           "\t\t\t}}\r\n" +
                                           "\t\t\telse\r\n" +
                                           "\t\t\t{{\r\n" +
                                           "\t\t\t\treturn -1;\r\n" +
                                           "\t\t\t}}\r\n" +
                                           "\t\t}}\r\n" +
                                           "\r\n" +
                                           "\t\t\r\n" +
                                           "\t\tvar upperPair = parseInt(theArray[mid + 1]);\r\n" +
                                           "\r\n" +
                                           "\t\tif (upperPair < x)\r\n" +
                                           "\t\t{{\r\n" +
                                           "\t\t\tlow = mid + 1;\r\n" +
                                           "\r\n" +
                                           "\t\t}}\t\t\r\n" +
                                           "\t\telse if (lowerPair >= x)\r\n" +
                                           "\t\t{{\r\n" +
                                           "\t\t\thigh = mid - 1;\t\r\n" +
                                           "\r\n" +
                                           "\t\t}}\r\n" +
                                           "\t\telse if ((lowerPair < x) && (upperPair >= x))\r\n" +
                                           "\t\t{{\r\n" +
                                           "\t\t\treturn lowerPair;\r\n" +
                                           "\t\t}}\r\n" +
                                           "\t\telse\r\n" +
                                           "\t\t{{\r\n" +
                                           "\t\t\talert(\"Failure in binary search logic.\");\r\n" +
                                           "\t\t\treturn -1;\r\n" +
                                           "\t\t}}\r\n" +
                                           "\t\t\t\r\n" +
                                           "\t}}\r\n" +
                                           "\r\n" +
                                           "\treturn -1;\r\n" +
                                           "}}\r\n" +
                                           "\r\n" +
                                           "\r\n" +
                                           "</script>\r\n";

    /// <summary>
    /// Uses the same navigation as ScriptTemplateFull with a single composite frame and no per-span
    /// tag string: {0} is the group list and {1} the count. In both templates the group lookup
    /// splits the list once, on first use, then binary-searches adjacent pairs after parseInt. With
    /// groups 3,7,12: next from -1 gives 3, next from 7 gives 12, and next from 12 gives -1, which
    /// shows "No more groups". Previous from 7 gives 3, and previous from -1 gives -1. An empty
    /// list leaves the array null, so both lookups return -1. The pair comparisons rely on the list
    /// being ascending.
    /// </summary>
    public const string ScriptTemplateComposite = "\r\n" +
                                          "<script language=\"JavaScript\">\r\n" +
                                          "\r\n" +
                                          "var strGroupSpanIDs = new String(\"{0}\");\r\n" +
                                          "var numberOfDifferences = {1};\r\n" +
                                          "var tagPointer = -1;\r\n" +
                                          "var arrayGroupSpanIDs = null;\r\n" +
                                          "\r\n" +
                                          "function SwitchHighlightOnAndShow(intSpanID)\r\n" +
                                          "{{\r\n" +
                                          "\tvar strID = \"i\" + intSpanID;\r\n" +
                                          "\tvar loc = \"TEMPORARYcomposite.html\" + \"#\" + strID;\r\n" +
                                          "\t\r\n" +
                                          "\twindow.parent.composite.location.replace(loc);" +
                                          "\r\n" +
                                          "\twindow.parent.composite.document.getElementById(strID).style.fontStyle = \"italic\";\r\n" +
                                          "\twindow.parent.composite.document.getElementById(strID).style.fontWeight = \"bold\";\r\n" +
                                          "}}\r\n" +
                                          "\r\n" +
                                          "function SwitchHighlightOff(intSpanID)\r\n" +
                                          "{{\r\n" +
                                          "\tvar strID = \"i\" + intSpanID;\r\n" +
                                          "\twindow.parent.composite.document.getElementById(strID).style.fontStyle = \"normal\";\r\n" +
                                          "\twindow.parent.composite.document.getElementById(strID).style.fontWeight = \"normal\";\r\n" +
                                          "}}\r\n" +
                                          "\r\n" +
                                          "function goToNextGroup()\r\n" +
                                          "{{\r\n" +
                                          "\tif (numberOfDifferences == 0)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\talert (\"No differences.\");\r\n" +
                                          "\t\treturn;\r\n" +
                                          "\t}}\r\n" +
                                          "\t\r\n" +
                                          "\tvar spanIDForNextGroup = GetSpanIDOfNextGroup(tagPointer);\r\n" +
                                          "\r\n" +
                                          "\tif (spanIDForNextGroup == -1)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\talert(\"No more groups.\");\r\n" +
                                          "\t\treturn;\r\n" +
                                          "\t}}\r\n" +
                                          "\r\n" +
                                          "\tif (tagPointer != -1)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\tSwitchHighlightOff(tagPointer);\r\n" +
                                          "\t}}\r\n" +
                                          "\r\n" +
                                          "\tSwitchHighlightOnAndShow(spanIDForNextGroup);\r\n" +
                                          "\r\n" +
                                          "\ttagPointer = spanIDForNextGroup;\r\n" +
                                          "}}\r\n" +
                                          "\r\n" +
                                          "function goToPreviousGroup()\r\n" +
                                          "{{\r\n" +
                                          "\tif (numberOfDifferences == 0)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\talert(\"No differences.\");\r\n" +
                                          "\t\treturn;\r\n" +
                                          "\t}}\r\n" +
                                          "\r\n" +
                                          "\tvar spanIDForPreviousGroup = GetSpanIDOfPreviousGroup(tagPointer);\r\n" +
                                          "\r\n" +
                                          "\tif (spanIDForPreviousGroup == -1)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\talert(\"No previous groups.\");\r\n" +
                                          "\t\treturn;\r\n" +
                                          "\t}}\r\n" +
                                          "\r\n" +
                                          "\tif (tagPointer != -1)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\tSwitchHighlightOff(tagPointer);\r\n" +
                                          "\t}}\r\n" +
                                          "\r\n" +
                                          "\tSwitchHighlightOnAndShow(spanIDForPreviousGroup);\r\n" +
                                          "\r\n" +
                                          "\ttagPointer = spanIDForPreviousGroup;\r\n" +
                                          "}}\r\n" +
                                          "\r\n" +
                                          "function goToNext()\r\n" +
                                          "{{\r\n" +
                                          "\tif (numberOfDifferences == 0)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\talert (\"No differences.\");\r\n" +
                                          "\t\treturn;\r\n" +
                                          "\t}}\r\n" +
                                          "\t\r\n" +
                                          "\tif ((tagPointer + 1) == numberOfDifferences)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\talert(\"No more differences.\");\r\n" +
                                          "\t\treturn;\r\n" +
                                          "\t}}\r\n" +
                                          "\r\n" +
                                          "\tif (tagPointer != -1)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\tSwitchHighlightOff(tagPointer);\r\n" +
                                          "\t}}\r\n" +
                                          "\r\n" +
                                          "\ttagPointer++;\r\n" +
                                          "\tSwitchHighlightOnAndShow(tagPointer);\r\n" +
                                          "}}\r\n" +
                                          "\r\n" +
                                          "function goToPrevious()\r\n" +
                                          "{{\r\n" +
                                          "\tif (numberOfDifferences == 0)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\talert (\"No differences.\");\r\n" +
                                          "\t\treturn;\r\n" +
                                          "\t}}\t\r\n" +
                                          "\r\n" +
                                          "\tif ((tagPointer - 1) < 0)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\talert(\"No previous differences.\");\r\n" +
                                          "\t\treturn;\r\n" +
                                          "\t}}\r\n" +
                                          "\r\n" +
                                          "\tif (tagPointer != -1)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\tSwitchHighlightOff(tagPointer);\r\n" +
                                          "\t}}\r\n" +
                                          "\r\n" +
                                          "\ttagPointer--;\r\n" +
                                          "\tSwitchHighlightOnAndShow(tagPointer);\r\n" +
                                          "\t\t\t\r\n" +
                                          "}}\r\n" +
                                          "\r\n" +
                                          "function GetSpanIDOfNextGroup(x)\r\n" +
                                          "{{\r\n" +
                                          "\tif (arrayGroupSpanIDs == null)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\tif (strGroupSpanIDs.length != 0)\r\n" +
                                          "\t\t{{\r\n" +
                                          "\t\t\tarrayGroupSpanIDs = strGroupSpanIDs.split(',');\r\n" +
                                          "\t\t}}\r\n" +
                                          "\t}}\r\n" +
                                          "\r\n" +
                                          "\tif (arrayGroupSpanIDs != null)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\treturn SearchSmallestIntGreaterThan(x, arrayGroupSpanIDs);\r\n" +
                                          "\t}}\r\n" +
                                          "\telse\r\n" +
                                          "\t{{\r\n" +
                                          "\t\treturn -1;\r\n" +
                                          "\t}}\r\n" +
                                          "}}\r\n" +
                                          "\r\n" +
                                          "function GetSpanIDOfPreviousGroup(x)\r\n" +
                                          "{{\r\n" +
                                          "\tif (arrayGroupSpanIDs == null)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\tif (strGroupSpanIDs.length != 0)\r\n" +
                                          "\t\t{{\r\n" +
                                          "\t\t\tarrayGroupSpanIDs = strGroupSpanIDs.split(',');\r\n" +
                                          "\t\t}}\r\n" +
                                          "\t}}\r\n" +
                                          "\r\n" +
                                          "\tif (arrayGroupSpanIDs != null)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\treturn SearchLargestIntSmallerThan(x, arrayGroupSpanIDs);\r\n" +
                                          "\t}}\r\n" +
                                          "\telse\r\n" +
                                          "\t{{\r\n" +
                                          "\t\treturn -1;\r\n" +
                                          "\t}}\r\n" +
                                          "}}\r\n" +
                                          "\r\n" +
                                          "function SearchSmallestIntGreaterThan(x, theArray)\r\n" +
                                          "{{\r\n" +
                                          "\tvar high = theArray.length - 1;\r\n" +
                                          "\tvar low = 0;\r\n" +
                                          "\tvar mid = 0;\r\n" +
                                          "\r\n" +
                                          "\twhile (low <= high)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\tmid = Math.floor ((low + high) / 2);\r\n" +
                                          "\t\tvar lowerPair = parseInt(theArray[mid]);\r\n" +
                                          "\r\n" +
                                          "\t\tif ( (mid + 1) > (theArray.length - 1) )\r\n" +
                                          "\t\t{{\r\n" +
                                          "\t\t\tif (lowerPair > x)\r\n" +
                                          "\t\t\t{{\r\n" +
                                          "\t\t\t\treturn lowerPair;\r\n" +
                                          "\t\t\t}}\r\n" +
                                          "\t\t\telse\r\n" +
                                          "\t\t\t{{\r\n" +
                                          "\t\t\t\treturn -1;\r\n" +
                                          "\t\t\t}}\r\n" +
                                          "\t\t}}\r\n" +
                                          "\r\n" +
                                          "\t\t\r\n" +
                                          "\t\tvar upperPair = parseInt(theArray[mid + 1]);\r\n" +
                                          "\r\n" +
                                          "\t\tif (upperPair <= x)\r\n" +
                                          "\t\t{{\r\n" +
                                          "\t\t\tlow = mid + 1;\r\n" +
                                          "\t\t}}\t\t\r\n" +
                                          "\t\telse if (lowerPair > x)\r\n" +
                                          "\t\t{{\r\n" +
                                          "\t\t\thigh = mid - 1;\r\n" +
                                          "\t\t\tif (mid == 0)\r\n" +
                                          "\t\t\t{{\r\n" +
                                          "\t\t\t\treturn lowerPair;\t\r\n" +
                                          "\t\t\t}}\r\n" +
                                          "\r\n" +
                                          "\t\t}}\r\n" +
                                          "\t\telse if ((lowerPair <= x) && (upperPair > x))\r\n" +
                                          "\t\t{{\r\n" +
                                          "\t\t\treturn upperPair;\r\n" +
                                          "\t\t}}\r\n" +
                                          "\t\telse\r\n" +
                                          "\t\t{{\r\n" +
                                          "\t\t\talert(\"Failure in binary search logic.\");\r\n" +
                                          "\t\t\treturn -1;\r\n" +
                                          "\t\t}}\r\n" +
                                          "\t\t\r\n" +
                                          "\t}}\r\n" +
                                          "\r\n" +
                                          "\treturn -1;\r\n" +
                                          "}}\r\n" +
                                          "\r\n" +
                                          "function SearchLargestIntSmallerThan(x, theArray)\r\n" +
                                          "{{\r\n" +
                                          "\r\n" +
                                          "\tvar high = theArray.length - 1;\r\n" +
                                          "\tvar low = 0;\r\n" +
                                          "\tvar mid = 0;\r\n" +
                                          "\r\n" +
                                          "\twhile (low <= high)\r\n" +
                                          "\t{{\r\n" +
                                          "\t\tmid = Math.floor ((low + high) / 2);\r\n" +
                                          "\t\tvar lowerPair = parseInt(theArray[mid]);\r\n" +
                                          "\r\n" +
                                          "\t\t// Either array only has 1 element or at end.\r\n" +
                                          "\t\tif ( (mid + 1) > (theArray.length - 1) )\r\n" +
                                          "\t\t{{\r\n" +
                                          "\t\t\tif (lowerPair < x)\r\n" +
                                          "\t\t\t{{\r\n" +
                                          "\t\t\t\treturn lowerPair;\r\n" +
                                          "\t\t\t}}\r\n" +
                                          "\t\t\telse\r\n" +
                                          "\t\t\t{{\r\n" +
                                          "\t\t\t\treturn -1;\r\n" +
                                          "\t\t\t}}\r\n" +
                                          "\t\t}}\r\n" +
                                          "\r\n" +
                                          "\t\t\r\n" +
                                          "\t\tvar upperPair = parseInt(theArray[mid + 1]);\r\n" +
                                          "\r\n" +
                                          "\t\tif (upperPair < x)\r\n" +
                                          "\t\t{{\r\n" +
                                          "\t\t\tlow = mid + 1;\r\n" +
                                          "\r\n" +
                                          "\t\t}}\t\t\r\n" +
                                          "\t\telse if (lowerPair >= x)\r\n" +
                                          "\t\t{{\r\n" +
                                          "\t\t\thigh = mid - 1;\t\r\n" +
                                          "\r\n" +
                                          "\t\t}}\r\n" +
                                          "\t\telse if ((lowerPair < x) && (upperPair >= x))\r\n" +
                                          "\t\t{{\r\n" +
                                          "\t\t\treturn lowerPair;\r\n" +
                                          "\t\t}}\r\n" +
                                          "\t\telse\r\n" +
                                          "\t\t{{\r\n" +
                                          "\t\t\talert(\"Failure in binary search logic.\");\r\n" +
                                          "\t\t\treturn -1;\r\n" +
                                          "\t\t}}\r\n" +
                                          "\t\t\t\r\n" +
                                          "\t}}\r\n" +
                                          "\r\n" +
                                          "\treturn -1;\r\n" +
                                          "}}\r\n" +
                                          "\r\n" +
                                          "\r\n" +
                                          "</script>\r\n";

    /// <summary>
    /// Has no placeholders and no doubled braces, so it gives the same text whether written raw or
    /// through composite formatting. The C# sequence \\\" becomes \" in the JavaScript and a plain
    /// quote in the written HTML. Its links call goToPrevious, goToNext, goToPreviousGroup and
    /// goToNextGroup, so the page also needs one of the difference scripts above.
    /// </summary>
    public const string NavigationScriptTemplate = "\r\n" +
                "<script language=\"JavaScript\">\r\n" +
                "document.writeln(\"<div style=\\\"text-align: center\\\">\");\r\n" +
                "document.writeln(\"<a href=\\\"JavaScript:goToPrevious()\\\"><img src=\\\"TEMPORARYleftarrow.gif\\\" border=\\\"0\\\" align=\\\"middle\\\" style=\\\"margin-right: 6px\\\">Previous</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\\\"JavaScript:goToNext()\\\">Next<img src=\\\"TEMPORARYrightarrow.gif\\\" border=\\\"0\\\" align=\\\"middle\\\" style=\\\"margin-left: 6px\\\"></a>\");\r\n" +
                "document.writeln(\"<br /><a href=\\\"JavaScript:goToPreviousGroup()\\\"><img src=\\\"TEMPORARYleftarrow.gif\\\" border=\\\"0\\\" align=\\\"middle\\\" style=\\\"margin-right: 6px\\\">Previous Group</a>&nbsp;&nbsp;&nbsp;&nbsp;<a href=\\\"JavaScript:goToNextGroup()\\\">Next Group<img src=\\\"TEMPORARYrightarrow.gif\\\" border=\\\"0\\\" align=\\\"middle\\\" style=\\\"margin-left: 6px\\\"></a>\");\r\n" +
                "document.writeln(\"</div>\");\r\n" +
                "</script>\r\n";

    /// <summary>
    /// {0} lands inside a double-quoted JavaScript string, so it has to arrive with quotes,
    /// backslashes and line breaks already escaped for JavaScript. ScriptingDisabledMessage, for
    /// example, contains plain double quotes that would end the string early if passed unchanged.
    /// Because the slot is filled as an argument, braces in the value need no doubling.
    /// </summary>
    public const string WriteScriptTemplate = "\r\n" +
                "<script language=\"JavaScript\">\r\n" +
                    "document.writeln(\"{0}\");\r\n" +
                "</script>\r\n";

    /// <summary>
    /// The inline style renders the text red and bold without depending on any stylesheet in the
    /// head.
    /// </summary>
    public const string ScriptingDisabledMessage = "<span style=\"color: red; font-weight: bold\">Enable scripting (JavaScript) in your web browser for better navigation of differences.</span>";

    /// <summary>
    /// Matches the "i" the scripts put before span numbers, so a difference span needs an id such
    /// as i4 for both getElementById and the #i4 anchor to find it.
    /// </summary>
    public const string SpanIdPrefix = "i";
    
    /// <summary>
    /// Either value fills the font-family slot of the header templates. DefaultFontFamily lists
    /// fallbacks in order, and the browser uses the first one installed, ending with the generic
    /// sans-serif.
    /// </summary>
    public const string MonospaceFontFamily = "monospace";
    
    public const string DefaultFontFamily = "Calibri, Verdana, Arial, Helvetica, sans-serif";
    
    public const string NavigationTitle = "Navigation";
    
    /// <summary>
    /// ComparisonResultsTitle and ComparisonResultsHeading hold the same text but are separate
    /// constants, so one can change without the other.
    /// </summary>
    public const string ComparisonResultsTitle = "Comparison Results";
    
    public const string ComparisonResultsHeading = "Comparison Results";
    
    public const string OriginalLabel = "Original";
    
    public const string ModifiedLabel = "Modified";
    
    public const string DuplicatesOriginalLabel = "Duplicates in Original #1";
    
    public const string DuplicatesModifiedLabel = "Duplicates in Modified #2";

    /// <summary>
    /// A browser renders content between these tags only when it runs no script, the opposite case
    /// from the output of WriteScriptTemplate and NavigationScriptTemplate.
    /// </summary>
    public const string NoScriptOpenTag = "<noscript>";
    
    public const string NoScriptCloseTag = "</noscript>";
    
    /// <summary>
    /// Uses the same centering style the navigation script writes into its own div, and DivCloseTag
    /// closes either one.
    /// </summary>
    public const string CenteredDivOpenTag = "<div style=\"text-align: center\">";
   
    public const string DivCloseTag = "</div>";
        
    /// <summary>
    /// Self-closing form; the double and triple versions are this tag repeated two and three times.
    /// </summary>
    public const string LineBreakTag = "<br />";
    
    public const string DoubleLineBreakTag = "<br /><br />";
    
    public const string TripleLineBreakTag = "<br /><br /><br />";
    
    public const string H3OpenTag = "<h3>";
    
    public const string H3CloseTag = "</h3>";
    
    public const string ParagraphOpenTag = "<p>";
    
    public const string ParagraphCloseTag = "</p>";

    /// <summary>
    /// Blocks instances; every other member is const or static, so an instance would have nothing
    /// of its own.
    /// </summary>
    private HtmlTemplates()
    {
    }

    /// <summary>
    /// The type's static initializer fills this array with seven strings looked up by numeric key,
    /// so the lookups run once, before the field is first read. Const members are copied into
    /// calling code at compile time and never trigger that initializer. The array is public and its
    /// elements can be assigned, so a change made anywhere is seen by every later reader.
    /// </summary>
    public static string[] DecodedLabels = {ResourceStrings.GetString(65023),
                                    ResourceStrings.GetString(65017),
                                    ResourceStrings.GetString(64995),
                                    ResourceStrings.GetString(65005),
                                    ResourceStrings.GetString(64791),
                                    ResourceStrings.GetString(64786),
                                    ResourceStrings.GetString(64797)
                                 };
}

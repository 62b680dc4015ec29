using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

#region class ComparisonRun
/// <summary>
/// The folder comparison: pairs the workbooks of the two folders by file name,
/// compares each pair in Excel and posts one result line per workbook to the folder window.
/// </summary>
class ComparisonRun : ComparisonJob
{
	//---------------------------------------------------------------------
	private static readonly string[] WorkbookExtensions =
		{ ".xls", ".xlsx", ".xlsm", ".xlsb", ".csv", ".tsv" };
	private CompareForm form;
	private ComparisonRequest request;

	//---------------------------------------------------------------------
	public ComparisonRun(CompareForm form, ComparisonRequest request)
	{
		this.form = form;
		this.request = request;
	}

	//---------------------------------------------------------------------
	protected override void Run(ProgressForm2 pf)
	{
		List<string> messages = new List<string>();
		List<FilePair> pairs = new List<FilePair>();
		List<RowHighlight> highlights = new List<RowHighlight>();

		if (!LicenseChecker.IsLicensed())
		{
			if (TrialManager.IsTrialValid() || UsageCounter.IsLimitReached() || TrialTracker.IsTrialExpired())
			{
				Result.Warnings = "Cannot allow any output.  Please refer to the registration page.";
				return;
			}
			UsageCounter.IncrementUsage();
		}

		if (request.OptionLines != null)
		{
			// the current options, as one sentence
			Add(messages, pairs, string.Concat(request.OptionLines.ToArray()).Trim(), null);
		}

		int[] keyColumns = null;
		int[] keyRows = null;
		if (request.KeyColumnText != null && request.KeyColumnText.Length > 0)
		{
			keyColumns = CacheFolders.ParseKeyList(CacheFolders.SplitTrimmedNames(request.KeyColumnText));
		}
		if (request.KeyRowText != null && request.KeyRowText.Length > 0)
		{
			keyRows = CacheFolders.ParseKeyList(CacheFolders.ParseIntegerList(request.KeyRowText));
		}

		SortedDictionary<string, string> left = ListWorkbooks(request.LeftFolder);
		SortedDictionary<string, string> right = ListWorkbooks(request.RightFolder);
		int total = 0;
		foreach (string name in left.Keys)
		{
			if (right.ContainsKey(name))
			{
				total++;
			}
		}

		int compared = 0, different = 0, failed = 0;
		foreach (KeyValuePair<string, string> entry in left)
		{
			string rightPath;
			if (!right.TryGetValue(entry.Key, out rightPath))
			{
				Add(messages, pairs, entry.Key + ": only in " + request.LeftFolder, null);
				continue;
			}
			if (CancelRequested)
			{
				break;
			}
			pf.UpdateProgress("Comparing " + entry.Key + " (" + (compared + 1) + " of " + total + ")",
				compared * 100 / total);

			int code = form.ComparePair(entry.Value, rightPath, keyColumns, keyRows);
			compared++;
			if (code != 0)
			{
				bool differs = code > 0 || code == -2 || code == -4 || code == -101 || code == -102;
				if (differs)
				{
					different++;
				}
				else
				{
					failed++;
				}
				highlights.Add(new RowHighlight(messages.Count, differs ? Color.Red : Color.DarkOrange));
			}
			Add(messages, pairs, entry.Key + ": " + CacheFolders.DescribeExitCode(code), new FilePair(entry.Value, rightPath));
		}
		foreach (string name in right.Keys)
		{
			if (!left.ContainsKey(name))
			{
				Add(messages, pairs, name + ": only in " + request.RightFolder, null);
			}
		}
		Add(messages, pairs, compared + " of " + total + " workbook pairs compared, " + different +
			" with differences, " + failed + " could not be compared.", null);
		if (failed > 0)
		{
			Result.Warnings = failed + " workbook pair(s) could not be compared; they are marked in the list.";
		}
		pf.UpdateProgress("Done", 100);
		form.PostResults(messages, pairs, highlights);
	}

	//---------------------------------------------------------------------
	private static void Add(List<string> messages, List<FilePair> pairs, string message, FilePair pair)
	{
		messages.Add(message);
		pairs.Add(pair);
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// The workbooks of a folder (not its subfolders), by file name.
	/// </summary>
	private static SortedDictionary<string, string> ListWorkbooks(string folder)
	{
		SortedDictionary<string, string> files =
			new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		foreach (string path in Directory.GetFiles(folder))
		{
			string name = Path.GetFileName(path);
			string extension = Path.GetExtension(path).ToLowerInvariant();
			if (!name.StartsWith("~$") && Array.IndexOf(WorkbookExtensions, extension) >= 0)
			{
				files[name] = path;
			}
		}
		return files;
	}
}
#endregion

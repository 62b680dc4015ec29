using System;
using System.Collections.Generic;
using System.IO;
using CyraRen.ExcelInteropLayerInterfaces;

/// <summary>
/// Compares the VBA components of the two compared workbooks by name and writes, for each changed
/// module, an HTML difference report (SequenceDiffer) into a folder of session.Location named after it.
/// </summary>
internal sealed class VbaDiffReport
{
    private readonly WorkbookSession session;
    private readonly WorkbookComparer comparer;

    public VbaDiffReport(WorkbookSession session, WorkbookComparer comparer)
    {
        this.session = session;
        this.comparer = comparer;
    }

    /// <summary>
    /// firstUnreadable / secondUnreadable are set when the VBA project of that workbook cannot be read
    /// (e.g. access to the VBA project is not trusted); then nothing is compared.
    /// </summary>
    public void Run(ref bool firstUnreadable, ref bool secondUnreadable, ref int added, ref int removed, ref int changed)
    {
        Dictionary<string, string> firstModules = ReadModules(session.SourceWorkbook);
        Dictionary<string, string> secondModules = ReadModules(session.TargetWorkbook);
        firstUnreadable = firstModules == null;
        secondUnreadable = secondModules == null;
        if (firstUnreadable || secondUnreadable)
        {
            return;
        }

        int current = 0;
        foreach (KeyValuePair<string, string> module in firstModules)
        {
            comparer.ReportModuleProgress(module.Key, ++current, firstModules.Count);
            string secondText;
            if (!secondModules.TryGetValue(module.Key, out secondText))
            {
                removed++;
            }
            else if (string.Compare(module.Value, secondText, session.IgnoreCase) != 0)
            {
                changed++;
                WriteReport(module.Key, module.Value, secondText);
            }
        }

        foreach (string name in secondModules.Keys)
        {
            if (!firstModules.ContainsKey(name))
            {
                added++;
            }
        }
    }

    // component name -> code, or null when the project cannot be read
    private static Dictionary<string, string> ReadModules(Workbook workbook)
    {
        Dictionary<string, string> modules = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        try
        {
            VBProject project = workbook.VBProject;
            if (project == null)
            {
                return modules;
            }

            foreach (VBComponent component in project.VBComponents)
            {
                CodeModule code = component.CodeModule;
                int lines = code == null ? 0 : code.CountOfLines;
                modules[component.Name] = lines > 0 ? code.Lines(1, lines) : "";
            }
        }
        catch (Exception)
        {
            return null;
        }

        return modules;
    }

    private void WriteReport(string name, string firstText, string secondText)
    {
        DirectoryInfo folder = new DirectoryInfo(session.VbaReportFolder).CreateSubdirectory(name);
        HtmlRenderOptions options = new HtmlRenderOptions();
        options.LeftText = firstText;
        options.RightText = secondText;
        options.IgnoreCase = session.IgnoreCase;
        options.SideBySide = true;
        options.FindMovedRegions = true;
        options.Formatting = DiffMode.Words;
        options.Comparison = ComparisonMode.All;
        options.ContextLines = 4;
        options.MinimumMoveLength = 5;
        options.Spacing = AlgorithmLevel.Disabled;
        options.LineNumbers = DisplayMode.Always;
        options.StrikeThroughOriginal = true;
        options.UnderlineModified = true;
        // the text-diff defaults: deleted, added, moved up, moved down, not changed, reorder stripes, line numbers
        options.DeletedColor = 0x000080;
        options.AddedColor = 0x408000;
        options.MovedUpColor = 0x804000;
        options.MovedDownColor = 0x808080;
        options.NotChangedColor = 0x000000;
        options.ReorderColor1 = 0xdcf8ff;
        options.ReorderColor2 = 0xfff8f0;
        options.LineNumberColor = 0xcdfaff;
        new SequenceDiffer(options).Compare(folder, name);
    }
}

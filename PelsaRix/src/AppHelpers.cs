using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Excel = CyraRen.ExcelInteropLayerInterfaces;

/// <summary>
/// Program-wide helpers: messages, folders, cell addresses, value comparison, downloads and the licence's machine code.
/// </summary>
internal static class AppHelpers
{
    public delegate void ProgressHandler(long received, long total);

    // messages

    public static void ShowWarning(string text)
    {
        MessageBox.Show(text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    public static void ShowInfoDialog(string text)
    {
        MessageBox.Show(text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    /// <summary>A Yes/No question.</summary>
    public static DialogResult ShowFormDialog(string text)
    {
        using (ConfirmationDialog dialog = new ConfirmationDialog(text))
        {
            return dialog.ShowDialog() == DialogResult.Yes ? DialogResult.Yes : DialogResult.No;
        }
    }

    // folders and files

    /// <summary>Opens an address in the browser; where starting it through the shell fails (Mono on Unix), through xdg-open.</summary>
    public static void OpenAddress(string address)
    {
        try
        {
            System.Diagnostics.Process.Start(address);
        }
        catch (System.ComponentModel.Win32Exception) when (Environment.OSVersion.Platform == PlatformID.Unix)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdg-open", "\"" + address + "\"") { UseShellExecute = false });
        }
    }

    /// <summary>The program's folder, with the last separator.</summary>
    public static string GetAssemblyDirectory()
    {
        return AppUtilities.GetExecutingDirectory();
    }

    /// <summary>The data folder, without the last separator.</summary>
    public static string GetDataFolderPath()
    {
        return AppUtilities.GetAppDataPath();
    }

    /// <summary>The data folder, with the last separator.</summary>
    public static string BuildDataFolderPath()
    {
        return AppUtilities.GetAppDataPath() + Path.DirectorySeparatorChar;
    }

    public static StreamWriter CreateFileWriter(string path)
    {
        return new StreamWriter(path, false, Encoding.UTF8);
    }

    /// <summary>The help file's path, or "" when there is none.</summary>
    public static string GetHelpFilePath()
    {
        string path = GetAssemblyDirectory() + AppConstants.HelpFileName;
        return File.Exists(path) ? path : "";
    }

    /// <summary>True for a delimited text file (.csv, .tsv, .txt).</summary>
    public static bool IsDelimitedTextFile(string path)
    {
        string extension = Path.GetExtension(path ?? "").ToLowerInvariant();
        return extension == ".csv" || extension == ".tsv" || extension == ".txt";
    }

    // lists and text

    public static bool ContainsIgnoreCase(List<string> list, string text)
    {
        foreach (string item in list)
        {
            if (string.Equals(item, text, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    public static Excel.Worksheet[] ToWorksheetArray(List<Excel.Worksheet> list)
    {
        return list.ToArray();
    }

    public static bool IsAlphabetic(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }
        foreach (char c in text)
        {
            if (!(c >= 'A' && c <= 'Z') && !(c >= 'a' && c <= 'z'))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>"A" = 1, "AA" = 27.</summary>
    public static int ToColumnNumber(string column)
    {
        int number = 0;
        foreach (char c in column.ToUpperInvariant())
        {
            number = number * 26 + (c - 'A' + 1);
        }
        return number;
    }

    /// <summary>1 = "A", 27 = "AA".</summary>
    public static string GetColumnName(int column)
    {
        string name = "";
        for (; column > 0; column = (column - 1) / 26)
        {
            name = (char)('A' + (column - 1) % 26) + name;
        }
        return name;
    }

    public static string FormatCellAddress(int row, int column)
    {
        return GetColumnName(column) + row.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatCellReference(int row, int column)
    {
        return "$" + GetColumnName(column) + "$" + row.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatR1C1Reference(int row, int column)
    {
        return "R" + row.ToString(CultureInfo.InvariantCulture) + "C" + column.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>Text written into a report cell: a leading '=' is quoted so that it stays text.</summary>
    public static string QuoteLeadingEquals(string text)
    {
        return text != null && text.StartsWith("=") ? "'" + text : text;
    }

    /// <summary>Typographic quotes and dashes as their plain forms.</summary>
    public static char NormalizeQuoteChar(char c)
    {
        switch (c)
        {
            case '\u2018': case '\u2019': case '\u201A': case '\u2032': return '\'';
            case '\u201C': case '\u201D': case '\u201E': case '\u2033': return '"';
            case '\u2013': case '\u2014': case '\u2212': return '-';
            default: return c;
        }
    }

    /// <summary>0 when equal under the options (null counts as ""); whitespace: Default trims, KeepWhitespace keeps, removeRule drops all.</summary>
    public static int CompareWithOptions(string a, string b, bool ignoreCase, WorkbookSession.EncodingKind whitespace, bool normalizeQuotes)
    {
        return string.CompareOrdinal(Normalize(a, ignoreCase, whitespace, normalizeQuotes), Normalize(b, ignoreCase, whitespace, normalizeQuotes));
    }

    private static string Normalize(string text, bool ignoreCase, WorkbookSession.EncodingKind whitespace, bool normalizeQuotes)
    {
        text = text ?? "";
        if (whitespace == WorkbookSession.EncodingKind.TrimWhitespace)
        {
            text = text.Trim();
        }
        StringBuilder sb = new StringBuilder(text.Length);
        foreach (char c in text)
        {
            if (whitespace == WorkbookSession.EncodingKind.RemoveWhitespace && char.IsWhiteSpace(c))
            {
                continue;
            }
            char n = ignoreCase ? char.ToUpperInvariant(c) : c;
            sb.Append(normalizeQuotes ? NormalizeQuoteChar(n) : n);
        }
        return sb.ToString();
    }

    // numbers

    private static bool TryParseBoth(string a, string b, out double x, out double y)
    {
        y = 0;
        return double.TryParse(a, NumberStyles.Float, CultureInfo.CurrentCulture, out x) &&
               double.TryParse(b, NumberStyles.Float, CultureInfo.CurrentCulture, out y);
    }

    public static bool NumbersEqualRounded(string a, string b, int decimals, bool awayFromZero, out bool bothNumeric)
    {
        double x, y;
        bothNumeric = TryParseBoth(a, b, out x, out y);
        MidpointRounding mode = awayFromZero ? MidpointRounding.AwayFromZero : MidpointRounding.ToEven;
        int digits = Math.Max(0, Math.Min(15, decimals));
        return bothNumeric && Math.Round(x, digits, mode) == Math.Round(y, digits, mode);
    }

    public static bool IsWithinAbsolute(string a, string b, double tolerance, out bool bothNumeric)
    {
        double x, y;
        bothNumeric = TryParseBoth(a, b, out x, out y);
        return bothNumeric && Math.Abs(x - y) <= tolerance;
    }

    /// <summary>True when other differs from base by at most percent % of base.</summary>
    public static bool IsWithinPercent(string baseText, string otherText, double percent, out bool bothNumeric)
    {
        double x, y;
        bothNumeric = TryParseBoth(baseText, otherText, out x, out y);
        return bothNumeric && Math.Abs(y - x) <= Math.Abs(x) * percent / 100.0;
    }

    public static double ClampPrecision(double value)
    {
        return Math.Max(value, double.Epsilon);
    }

    // worksheets

    /// <summary>The last used row and column.</summary>
    public static void GetUsedExtent(Excel.Worksheet sheet, out int rows, out int columns)
    {
        Excel.Range last = sheet.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell, Missing.Value);
        rows = last.Row;
        columns = last.Column;
    }

    public static Excel.Range GetFormulaCells(Excel.Range range)
    {
        try
        {
            return range.SpecialCells(Excel.XlCellType.xlCellTypeFormulas, Missing.Value);
        }
        catch (COMException)
        {
            return null;
        }
    }

    public static Excel.Range GetConstantCells(Excel.Range range)
    {
        try
        {
            return range.SpecialCells(Excel.XlCellType.xlCellTypeConstants, Missing.Value);
        }
        catch (COMException)
        {
            return null;
        }
    }

    /// <summary>Gives the sheets temporary unique names, so that naming them after the report's sheets cannot collide.</summary>
    public static void RenameSheetsSequentially(Excel.Sheets sheets, string[] names)
    {
        for (int index = 1; index <= sheets.Count; index++)
        {
            Excel.Worksheet sheet = sheets.get_Item(index) as Excel.Worksheet;
            if (sheet != null)
            {
                sheet.Name = "~" + index.ToString(CultureInfo.InvariantCulture);
            }
        }
    }

    // downloads

    private static WebClient CreateClient(string proxyHostPort, string proxyUser, string proxyPassword)
    {
        WebClient client = new WebClient();
        if (!string.IsNullOrEmpty(proxyHostPort))
        {
            WebProxy proxy = new WebProxy(EnsureScheme(proxyHostPort));
            if (!string.IsNullOrEmpty(proxyUser))
            {
                proxy.Credentials = new NetworkCredential(proxyUser, proxyPassword);
            }
            client.Proxy = proxy;
        }
        return client;
    }

    private static string EnsureScheme(string address)
    {
        return address.Contains("://") ? address : "http://" + address;
    }

    /// <summary>Downloads url to path through the proxy (when given), reporting progress; false on failure.</summary>
    public static bool DownloadFileWithProxy(string url, string path, ProgressHandler progress, string userAgent, string proxyHostPort, string proxyUser, string proxyPassword)
    {
        try
        {
            using (WebClient client = CreateClient(proxyHostPort, proxyUser, proxyPassword))
            {
                if (!string.IsNullOrEmpty(userAgent))
                {
                    client.Headers[HttpRequestHeader.UserAgent] = userAgent;
                }
                using (Stream input = client.OpenRead(EnsureScheme(url)))
                using (Stream output = File.Create(path))
                {
                    long total = -1;
                    long.TryParse(client.ResponseHeaders[HttpResponseHeader.ContentLength], out total);
                    byte[] buffer = new byte[8192];
                    long received = 0;
                    int count;
                    while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, count);
                        received += count;
                        progress(received, total);
                    }
                }
            }
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>The text at url, or null.</summary>
    public static string FetchTextFromUrl(string url, int timeoutMs, string proxyHostPort)
    {
        return FetchTextWithProxy(url, timeoutMs, proxyHostPort, null, null, null);
    }

    /// <summary>The text at url through the proxy (when given), or null.</summary>
    public static string FetchTextWithProxy(string url, int timeoutMs, string proxyHostPort, string proxyUser, string proxyPassword, string licenseKey)
    {
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(EnsureScheme(url));
            request.Timeout = timeoutMs;
            if (!string.IsNullOrEmpty(proxyHostPort))
            {
                request.Proxy = CreateClient(proxyHostPort, proxyUser, proxyPassword).Proxy;
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    // licence and trial

    /// <summary>Registry subkey of the licence.</summary>
    public static string GetAppIdentity()
    {
        return AppUtilities.GetAppTitle();
    }

    /// <summary>Registry subkey of the trial stamp and the usage count.</summary>
    public static string GetUserAgent()
    {
        return AppUtilities.GetAppTitle();
    }

    /// <summary>True while the trial started at start is within its days.</summary>
    public static bool IsRecentDate(DateTime start)
    {
        return DateTime.Now < start.AddDays(TrialManager.TrialDays);
    }

    public static bool IsWindowsVistaOrLater()
    {
        return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6;
    }

    /// <summary>The answer the licence server must give to the challenge i1..i4.</summary>
    public static int ComputeSequence(int i1, int i2, int i3, int i4)
    {
        return i1 * i2 + i3 * i4;
    }

    /// <summary>
    /// The activation code of this machine: its identity (base 36) plus what the online key check left in SessionInfo,
    /// in the key alphabet (base AppConstants.GetDefaultPadding()). LicenseChecker.ValidateKey decides whether it holds.
    /// </summary>
    public static string ComputeCheckCode(string identity)
    {
        string value = BaseConverter.ConvertBase(identity, AppConstants.GetDefaultColumnWidth(), 10);
        value = DigitStringAdder.AddDigitStrings(value, SessionInfo.Value ?? "");
        return BaseConverter.ConvertBase(value, 10, AppConstants.GetDefaultPadding());
    }
}

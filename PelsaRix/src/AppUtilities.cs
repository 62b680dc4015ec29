using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Program-wide helpers: application folders and names, the Excel type, and the text-diff writers' character work.
/// </summary>
internal static class AppUtilities
{
    private const string DateStampFormat = "yyyyMMdd";

    /// <summary>
    /// The type of the ProgID; where COM cannot resolve it (Mono), the .NET type named by the
    /// PELSARIX_EXCEL_TYPE setting (environment variable or appSettings): "Type, Assembly" or "Type, path.dll".
    /// </summary>
    public static Type GetTypeFromProgID(string progId)
    {
        Type type = null;
        try
        {
            type = Type.GetTypeFromProgID(progId);
        }
        catch (Exception)
        {
        }
        if (type != null)
        {
            return type;
        }
        string setting = Environment.GetEnvironmentVariable("PELSARIX_EXCEL_TYPE");
        if (string.IsNullOrEmpty(setting))
        {
            setting = System.Configuration.ConfigurationManager.AppSettings["PELSARIX_EXCEL_TYPE"];
        }
        if (string.IsNullOrEmpty(setting))
        {
            return null;
        }
        int comma = setting.IndexOf(',');
        string assembly = comma < 0 ? "" : setting.Substring(comma + 1).Trim();
        if (assembly.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
        {
            return Assembly.LoadFrom(assembly).GetType(setting.Substring(0, comma).Trim(), true);
        }
        return Type.GetType(setting, true);
    }

    /// <summary>HKCU subkey of the program's settings.</summary>
    public static string GetAppTitle()
    {
        return @"Software\" + Application.CompanyName + @"\" + Application.ProductName;
    }

    /// <summary>The program's data folder, without the last separator.</summary>
    public static string GetAppDataPath()
    {
        return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.CompanyName), Application.ProductName);
    }

    /// <summary>Today's UTC date in the form of the temp folders' names.</summary>
    public static string GetDateStamp()
    {
        return DateTime.UtcNow.ToString(DateStampFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>The date of a temp folder's name; MinValue for other names.</summary>
    public static DateTime ParseCompactDate(string text)
    {
        DateTime date;
        return DateTime.TryParseExact(text, DateStampFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date) ? date : DateTime.MinValue;
    }

    /// <summary>The folder of the program, with the last separator.</summary>
    public static string GetExecutingDirectory()
    {
        return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
    }

    public static StreamWriter CreateLogWriter(string path)
    {
        return new StreamWriter(path, false, Encoding.UTF8);
    }

    /// <summary>The smallest prime at least n: a hash table capacity.</summary>
    public static int GetPrimeCapacity(int n)
    {
        for (int candidate = Math.Max(n, 2); ; candidate++)
        {
            bool prime = true;
            for (int divisor = 2; divisor * divisor <= candidate; divisor++)
            {
                if (candidate % divisor == 0)
                {
                    prime = false;
                    break;
                }
            }
            if (prime)
            {
                return candidate;
            }
        }
    }

    public static int CountNewLines(char[] text, int start, int count)
    {
        int lines = 0;
        for (int i = start; i < start + count && i < text.Length; i++)
        {
            if (text[i] == '\n')
            {
                lines++;
            }
        }
        return lines;
    }

    public static bool IsLineBreakChar(char c)
    {
        return c == '\n' || c == '\r';
    }

    public static bool IsHtmlSpecialChar(char c)
    {
        return c == '<' || c == '>' || c == '&' || c == '"';
    }

    public static void WriteEscapedHtml(StreamWriter stream, char[] text, int start, int length)
    {
        for (int i = start; i < start + length && i < text.Length; i++)
        {
            char c = text[i];
            switch (c)
            {
                case '<': stream.Write("&lt;"); break;
                case '>': stream.Write("&gt;"); break;
                case '&': stream.Write("&amp;"); break;
                case '"': stream.Write("&quot;"); break;
                case '\r': break;
                case '\n': stream.Write("<br>"); break;
                default: stream.Write(c); break;
            }
        }
    }

    /// <summary>Writes a line's leading blanks so that the browser keeps them.</summary>
    public static void WriteIndent(StreamWriter stream, char[] text, int start, int length)
    {
        for (int i = start; i < start + length && i < text.Length; i++)
        {
            if (text[i] == '\t')
            {
                stream.Write("&nbsp;&nbsp;&nbsp;&nbsp;");
            }
            else if (text[i] == ' ')
            {
                stream.Write("&nbsp;");
            }
        }
    }

    /// <summary>n blank lines.</summary>
    public static string GetLineBreaks(int n)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < n; i++)
        {
            sb.Append("<br>");
        }
        return sb.ToString();
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// The program's string table: Resources/Strings.txt, embedded, one "id<TAB>text" line per entry
/// (escapes \n, \r, \t and \\ in the text).
/// </summary>
internal static class ResourceStrings
{
    private static readonly Dictionary<int, string> table = Load();

    public static string GetString(int id)
    {
        string text;
        if (!table.TryGetValue(id, out text))
        {
            throw new ArgumentOutOfRangeException("id", id, "No such string");
        }
        return text;
    }

    private static Dictionary<int, string> Load()
    {
        Dictionary<int, string> result = new Dictionary<int, string>();
        using (Stream stream = typeof(ResourceStrings).Assembly.GetManifestResourceStream("PelsaRix.Strings.txt"))
        using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                int tab = line.IndexOf('\t');
                if (tab > 0)
                {
                    result[int.Parse(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                }
            }
        }
        return result;
    }

    private static string Unescape(string text)
    {
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '\\' && i + 1 < text.Length)
            {
                char n = text[++i];
                sb.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n == 't' ? '\t' : n);
            }
            else
            {
                sb.Append(c);
            }
        }
        return sb.ToString();
    }
}
